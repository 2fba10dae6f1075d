/*
 * Dialogue telling the player that a newer build exists. Showing and hiding it play a click sound,
 * and its button opens a store page through Application.OpenURL.
 */
using UnityEngine;

public class UpdateChecker : Dialogue
{
    public void Show()
    {
        AudioController.instance.PlayButtonClick();
        base.Show();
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
        AudioController.instance.PlayButtonClick();
        Application.OpenURL("market://details?id=com.example.adventureracing");
    }
}
