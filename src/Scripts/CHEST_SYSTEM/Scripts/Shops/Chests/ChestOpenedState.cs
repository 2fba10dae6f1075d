/*
 * Shows an opened chest in a purchased slot and reports presses to the owning PurchasedChest
 * before playing the Hide animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestOpenedState : MonoBehaviour
{
    public Image icon, glow;
    public Animator animator;
    private Chest chest;
    private PurchasedChest callback;
    /// <summary>
    /// Needs a parent that is a RectTransform with a CanvasGroup. The parent's scale and alpha are
    /// reset to full before it is activated.
    /// </summary>
    public void Initialize(PurchasedChest callback, Chest chest)
    {
        (transform.parent as RectTransform).localScale = Vector3.one;
        transform.parent.GetComponent<CanvasGroup>().alpha = 1;

        this.callback = callback;
        transform.parent.gameObject.SetActive(true);
        this.chest = chest;
        icon.sprite = chest.chestClosed;
        GetComponent<Image>().sprite = chest.GetComponent<Image>().sprite;
    }

    public void OnButtonPressed()
    {
        callback.OnOpenedChestPressed();
        animator.Play("Hide");
    }
}
