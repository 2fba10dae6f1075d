using UnityEngine;

// The garage's "rate the game" prompt: its rating button opens the store page and remembers that the game was rated.
public class RateDialogue : Dialogue
{
    #region Dialogue callbacks
    protected override void OnDialogueShown() { }
    protected override void OnDialogueHidden() { }
    #endregion

    public void OnRateButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        GamePreferences.Instance.SetGameRated();
        Application.OpenURL("market://details?id=com.example.adventureracing");
        Hide();
    }
}
