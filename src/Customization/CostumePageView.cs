/*
 * Switches between two views of the same wardrobe, the selector page and the list page, and keeps
 * their choices in step. Start sets up the list, then the selector, and shows whichever page
 * isSelectorShown names. Each press copies the five current choices from the page being left to
 * the page being shown, then flips the flag.
 */
using UnityEngine;

public class CostumePageView : MonoBehaviour {

    // the gameObjects to activate/deactivate.
    public GameObject costumePageSelector;
    public GameObject costumePageList;

    // the script holding data for the costume page selector menu.
    public CostumeManager selectorManager;
    public CostumeListManager listManager;

    public bool isSelectorShown;

	// Use this for initialization
	void Start () {
        listManager.Initialize();
        selectorManager.Initialize();
        // The inspector value of isSelectorShown picks the first page. Exactly one of the two
        // objects is active afterwards.
        if (isSelectorShown)
        {
            costumePageSelector.SetActive(true);
            costumePageList.SetActive(false);
        }
        else
        {
            costumePageList.SetActive(true);
            costumePageSelector.SetActive(false);
        }
     }

    public void OnButtonPressed()
    {
        // Both sounds play on every press, whichever way the page turns.
        AudioController.instance.PlayButtonClick();
        AudioController.instance.PlayPageSwoosh();
        if (isSelectorShown)
        {
            costumePageList.SetActive(true);
            // The list page is activated before it receives the choices, and the selector is
            // hidden only afterwards.
            listManager.UpdateSelection(selectorManager.selectedHat,
                                        selectorManager.selectedHead,
                                        selectorManager.selectedTop,
                                        selectorManager.selectedBottom,
                                        selectorManager.selectedProp);
            costumePageSelector.SetActive(false);
            isSelectorShown = false;
        }
        else
        {
            costumePageSelector.SetActive(true);
            // Mirror of the branch above: the selector takes the list's choices, then the list is
            // hidden.
            selectorManager.UpdateSelection(listManager.selectedHat,
                                            listManager.selectedHead,
                                            listManager.selectedTop,
                                            listManager.selectedBottom,
                                            listManager.selectedProp);
            costumePageList.SetActive(false);
            isSelectorShown = true;
        }
    }
}
