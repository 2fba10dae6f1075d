/*
 * Keeps one scene router that survives scene loads and moves between the main menu, garage,
 * tuning, customization and level scenes. The navigation methods store the target scene name in
 * currentScene, play the matching audio, and ask TransitionEffect to hide the screen. When the
 * transition calls OnScreenHidden, the stored name is loaded, so currentScene must be set before
 * HideScreen is called. Other scripts reach the router through the static Instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class GameStateManager : MonoBehaviour, TransitionEffect.TransitionListener {
    public static GameStateManager Instance;
    public string currentScene, SelectedLevel = "Battlefield";
    public bool shouldShowGemShop;
    public int timesPlayed;
    public VehicleController CurrentVehicleController;

    void Awake () {
		// The first instance becomes the shared Instance and is kept across scene loads; any later
		// copy, such as one in a reloaded scene, destroys its own GameObject.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}

        LoadPreferences();
    }
	// Use this for initialization
	void Start () {
    }

    private void LoadPreferences()
    {
    }

    public void OnShowGarage()
    {
        OnShowGarage(SelectedLevel);
    }
    public void OnShowGarage(string levelTag)
    {
        AudioController.instance.PlaySceneTransition();
        // Remembers the tag so that OnShowLevel can later build the level scene name from it.
        SelectedLevel = levelTag;
        currentScene = "Garage";
        TransitionEffect.instance.HideScreen(this);
    }
    public void OnShowCustomization()
    {
        AudioController.instance.PlaySceneTransition();
        currentScene = "Customizations";
        TransitionEffect.instance.HideScreen(this);
    }
    public void OnShowTuning()
    {
        AudioController.instance.PlaySceneTransition();
        currentScene = "Tuning";
        TransitionEffect.instance.HideScreen(this);
    }
    public void OnExitToGarage()
    {
        AudioController.instance.StopLevelMusic();
        AudioController.instance.PlayMainMenuMusic();
        currentScene = "Garage";
        TransitionEffect.instance.HideScreen(this);
    }
    public void OnShowMainMenu()
    {
        AudioController.instance.PlaySceneTransition();
        currentScene = "MainMenu";
        TransitionEffect.instance.HideScreen(this);
    }
    public void OnShowGemShop()
    {
        // The flag lives on this persistent object, so it is still set after the main menu scene
        // loads.
        shouldShowGemShop = true;
        OnShowMainMenu();
    }
    public void OnShowLevel()
    {
        timesPlayed += 1;
        AudioController.instance.PlayLevelStart();
        AudioController.instance.StopMainMenuMusic();
        // The scene name is "Level" plus the tag, so SelectedLevel "Battlefield" gives
        // "LevelBattlefield". A null or empty tag falls back to that same scene.
        if ( !string.IsNullOrEmpty(SelectedLevel) ) {
            currentScene = "Level" + SelectedLevel;
        } else 
        {
            currentScene = "LevelBattlefield";
        }

        TransitionEffect.instance.HideScreen(this);
        
    }
    public void RestartLevel()
    {
        AudioController.instance.StopLevelMusic();
        // Reloads the active scene at once by build index, without the screen transition the other
        // routes use.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    /// <summary>
    /// TransitionEffect calls this once the screen is covered; it loads whatever name the last
    /// navigation call stored.
    /// </summary>
    public void OnScreenHidden(){  
        SceneManager.LoadScene(currentScene);
    }
    public bool IsMainMenu()
    {
        return SceneManager.GetActiveScene().name.Equals("MainMenu");
    }
    public bool IsGarageScreen()
    {
        return SceneManager.GetActiveScene().name.Equals("Garage");
    }
    public bool IsTuningScreen()
    {
        return SceneManager.GetActiveScene().name.Equals("Tuning");
    }
    public bool IsCustomizationScreen()
    {
        return SceneManager.GetActiveScene().name.Equals("Customizations");
    }
}
