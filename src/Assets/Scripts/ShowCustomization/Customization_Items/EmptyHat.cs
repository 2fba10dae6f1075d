/*
 * Selects "no hat". It reports index 0 to the hat selector and tells the costume manager that the
 * hat is deselected, passing null because no hat tile is involved.
 */
using UnityEngine;

// The "no hat" tile at index 0 of the hat carousel.
public class EmptyHat : MonoBehaviour
{
    // shown while "no hat" is selected.
    public GameObject selectedHighlight;

    private HatSelector hatSelector;

    /// <summary>
    /// The selector must be stored first, because SetSelected reads it.
    /// </summary>
    public void Initialize(HatSelector hatSelector, bool isSelected)
    {
        this.hatSelector = hatSelector;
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
        hatSelector.OnItemPressed(0);
        hatSelector.costumeManager.OnCostumeHatDeselected(null);
        selectedHighlight.SetActive(true);
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        SetSelected();
    }

    public void OnDeselected()
    {
        selectedHighlight.SetActive(false);
    }
}
