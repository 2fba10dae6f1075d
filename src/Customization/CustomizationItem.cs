using UnityEngine;
using UnityEngine.UI;

// Base of the customization tiles: the rarity background, the lock and the selected highlight.
public class CustomizationItem : MonoBehaviour
{
    // the background showing the rarity.
    public Image background;
    // shown while the item is locked.
    public GameObject lockIcon;
    // shown while the item is selected.
    public GameObject selectedHighlight;

    protected void Initialize(Sprite back)
    {
        background.sprite = back;
    }

    protected void SetItemUnlocked()
    {
        lockIcon.SetActive(false);
    }

    protected void SetItemLocked()
    {
        lockIcon.SetActive(true);
    }

    protected void OnItemSelected()
    {
        selectedHighlight.SetActive(true);
    }

    protected void OnItemDeselected()
    {
        selectedHighlight.SetActive(false);
    }
}
