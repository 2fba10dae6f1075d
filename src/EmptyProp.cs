/*
 * Selecting this tile reports index 0 to the prop selector and tells the costume manager that no
 * prop is worn; Initialize does this at once when the tile starts selected.
 */
using UnityEngine;

// The "no prop" tile at index 0 of the prop carousel.
public class EmptyProp : MonoBehaviour
{
    // shown while "no prop" is selected.
    public GameObject selectedHighlight;

    private PropSelector propSelector;

    public void Initialize(PropSelector propSelector, bool isSelected)
    {
        this.propSelector = propSelector;
        if (isSelected)
        {
            SetSelected();
        }
        else
        {
            OnDeselected();
        }
    }

    private void SetSelected()
    {
        propSelector.OnItemPressed(0);
        propSelector.costumeManager.OnCostumePropDeselected(null);
        selectedHighlight.SetActive(true);
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        // There is no already-selected check, so pressing it again repeats both notifications.
        SetSelected();
    }

    public void OnDeselected()
    {
        selectedHighlight.SetActive(false);
    }
}
