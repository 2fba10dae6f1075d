/*
 * Plays the chest-opening reveal. ShowScreen stores the chest and slot index, and the Show
 * animation coroutine then hands the chest to the reward slot manager once the animation finishes.
 * Closing clears tooltips, resets the saved state behind the index and plays the Hide animation.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChestRevealScreen : MonoBehaviour
{
    public Image chestIcon;
    public RewardSlotManager slotManager;

    protected Animator animator;
    public bool isAnimating;
    public int index;

    private Chest chest;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    #region Dialogue controls
    public void Show()
    {
        AudioController.instance.PlayButtonClick();
        gameObject.SetActive(true);
        StartCoroutine(ShowDialogueAnimation());
    }

    public void Hide()
    {
        AudioController.instance.PlayButtonClick();
        AudioController.instance.PlayDialogueClosed();
        StartCoroutine(HideDialogueAnimation());
    }

    /// <summary>
    /// isAnimating stays true from the next fixed update until about 0.5 s of real time later, so
    /// the flag also works while the game is paused.
    /// </summary>
    private IEnumerator ShowDialogueAnimation()
    {
        this.animator.Play("Show");

        isAnimating = true;
        yield return new WaitForFixedUpdate();
        yield return new WaitForSecondsRealtime(0.5f);
        isAnimating = false;

        this.OnDialogueShown();
    }

    private IEnumerator HideDialogueAnimation()
    {
        this.animator.Play("Hide");

        isAnimating = true;
        yield return new WaitForFixedUpdate();
        yield return new WaitForSecondsRealtime(0.5f);
        isAnimating = false;
        this.gameObject.SetActive(false);

        this.OnDialogueHidden();
    }
    #endregion

    #region Dialogue callbacks
    private void OnDialogueShown()
    {
        slotManager.Initialize(this, chest);
    }

    private void OnDialogueHidden()
    {
    }
    #endregion

    public void ShowScreen(Chest chest, int index)
    {
        AudioController.instance.PlayChestOpen();
        Show();
        // chest is assigned after Show, but the coroutine yields before OnDialogueShown, so
        // slotManager still receives the new chest.
        this.chest = chest;
        this.index = index;
        Initialize();
    }

    private void Initialize()
    {
        chestIcon.sprite = chest.chestOpened;
    }

    public void OnButtonPressed()
    {
        slotManager.ResetAdToolTips();
        ResetChestMeta();
        Hide();
    }

    /// <summary>
    /// A positive index empties that saved slot; -2 restarts the free chest timer and -3 the VIP
    /// chest timer; 0, -1 or any other value changes nothing.
    /// </summary>
    private void ResetChestMeta()
    {
        if (index > 0)
        {
            var meta = GamePreferences.Instance.GetChestSlotMeta(index);
            meta.state = Chest.ChestMeta.State.EMPTY;
            GamePreferences.Instance.SetChestSlot(index, meta);
        }

        if (index == -2)
        {
            GamePreferences.Instance.SetFreeChestTimeStamp(DateTime.Now.ToString());
        }

        if (index == -3)
        {
            GamePreferences.Instance.SetVipChestTimeStamp(DateTime.Now.ToString());
        }
    }
}
