/*
 * Dialog shell whose Show and Hide play a click and call the base Dialogue. Every other handler is
 * empty.
 */
using UnityEngine;

public class PartDetailsDialogue : Dialogue
{
    public void Show()
    {
        AudioController.instance.PlayButtonClick();
        Initialize();
        base.Show();
    }

    private void Initialize()
    {

    }

    public void Hide()
    {
        AudioController.instance.PlayButtonClick();
        base.Hide();
    }

    protected override void OnDialogueShown()
    {

    }

    protected override void OnDialogueHidden()
    {

    }

    public void OnButtonPressed()
    {

    }

    public void OnGemsPurchased()
    {

    }

    public void OnMissingGemsShowingShop()
    {

    }
}
