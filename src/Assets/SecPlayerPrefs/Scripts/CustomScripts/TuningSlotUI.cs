/*
 * Displays one tuning part as a slot: icon, level, pieces against the next upgrade's requirement,
 * and a mask while the part is locked at level 0. Set fills the slot, marks it non-empty and adds
 * the given click listener. Clear hides the content, marks the slot empty and removes the last
 * stored listener.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TuningSlotUI : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private GameObject upgradeArrow;
    [SerializeField] private TMP_Text countText;
    [SerializeField] private TMP_Text levelText;
    [SerializeField] private Image progressBar;
    [SerializeField] private GameObject progressBarFilled;
    [SerializeField] public GameObject EquipText;
    [SerializeField] public GameObject UpequipText;

    [SerializeField] public GameObject inactiveMask;
    [SerializeField] private GameObject wrapper;

    /// <summary>
    /// if this slot is acttive
    /// </summary>
    [HideInInspector] public bool isActive;

    /// <summary>
    /// if this slot is empty
    /// </summary>
    [HideInInspector] public bool isEmpty;
    UnityEngine.Events.UnityAction clickHandler;

    /// <summary>
    /// type of this slot's part (for equipment)
    /// </summary>
    public TuningPartType Type
    {
        get;
        private set;
    }   

    public Button SlotButton;
    public void Set(TuningPart part, TuningPartSettingsElement next, TuningPartDescription description, UnityEngine.Events.UnityAction clickHandler)
    {
        wrapper.SetActive(true);
        isEmpty = false;
        Type = part.Type;

        icon.sprite = description.Image;

        // A part counts as active only from level 1, and a locked slot shows no counts and no
        // progress bar.
        isActive = part.Level > 0;

        if (isActive)
        {
            countText.text = string.Format("{0}/{1}", part.Pieces, next.Pieces);
            levelText.text = part.Level.ToString();

            // Fraction of the required pieces collected; e.g. 3 of 6 gives 0.5, and a step needing
            // 0 pieces gives 0. The bar clamps values over 1, and the filled marker shows at 1 or
            // more.
            float progress = next.Pieces > 0 ? (float)part.Pieces / next.Pieces : 0;

            progressBar.fillAmount = Mathf.Clamp01(progress);
            progressBarFilled.SetActive(progress >= 1);
        }
        else
        {
            countText.text = string.Empty;
            levelText.text = string.Empty;
            progressBarFilled.SetActive(false);
        }

        progressBar.gameObject.SetActive(isActive);

        inactiveMask.SetActive(!isActive);
        // The arrow needs strictly more pieces than required, while the filled marker already
        // shows when the two are equal.
        upgradeArrow.SetActive(isActive && (part.Pieces > next.Pieces));

        this.clickHandler = clickHandler;

        SlotButton.onClick.AddListener(clickHandler);
    }

    public void Clear()
    {
        wrapper.SetActive(false);
        isEmpty = true;
        if (clickHandler != null)
        {
            SlotButton.onClick.RemoveListener(clickHandler);
        }
    }

    public void Animate()
    {
        GetComponent<Animator>().Play("Pressed");
    }
}
