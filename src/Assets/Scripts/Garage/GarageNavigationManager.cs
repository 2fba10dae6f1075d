/*
 * Passes garage button presses to GameStateManager after a click sound: start, back, customization
 * and tuning each lead to a scene change.
 */
using UnityEngine;

public class GarageNavigationManager : MonoBehaviour {
    public RateDialogue rateDialogue;
    private static bool hasAsked;

    void Start()
    {
        // hasAsked is static, so the rating prompt shows at most once per run, only when
        // timesPlayed is exactly 3 and the game is unrated.
        if ( GameStateManager.Instance.timesPlayed == 3 && !hasAsked && !GamePreferences.Instance.IsGameRated()) {
            rateDialogue.Show();
            hasAsked = true;
        }
    }

    public void OnStartButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        //Start race here
        GameStateManager.Instance.OnShowLevel();
    }
    public void OnBackButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        GameStateManager.Instance.OnShowMainMenu();
    }
    public void OnCustomizationPressed()
    {
        AudioController.instance.PlayButtonClick();
        GameStateManager.Instance.OnShowCustomization();
    }
    public void OnTuningPressed()
    {
        AudioController.instance.PlayButtonClick();
        GameStateManager.Instance.OnShowTuning();
    }

}
