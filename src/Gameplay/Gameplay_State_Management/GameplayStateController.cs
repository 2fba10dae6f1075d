/*
 * Tracks the run's GameState and turns each gameplay event (start, head flip, driver down, out of
 * fuel, pause exit, game over) into calls on the HUD, start screen, driver-down HUD, game-over
 * screen and audio. When a DemoLevelManager instance exists, the failure handlers log a "Tutorial
 * Attempt Failed" event with distance and attempt number instead of capturing a screenshot, and
 * OnGameOver shows a tip or success prompt rather than the game-over screen. In normal play
 * OnPreGameOver captures a camera image, layers the configured overlays on a second capture and
 * writes the result to screenshot.png in persistent data, the file GameoverController shares.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameplayStateController : MonoBehaviour
{
    /// <summary>
    /// Overlays drawn on top of the first capture; CaptureFinalScreenshot puts them after that
    /// capture, at indices 1 and up.
    /// </summary>
    [SerializeField]
    private ScreenCaptureHandler.TextureOverlayData[] _overlayTextureData;

    [SerializeField]
    public RawImage _shareScreenshotRawImageField;

    /// <summary>
    /// Assigned in Awake with no check, so the controller that awoke most recently is the one other
    /// code reaches.
    /// </summary>
    public static GameplayStateController Instance;

    public GameObject UICanvas;
    public GameState gameState;

    public GameplayHudController gameplayHud;
    public GameplayStartScreenController startScreen;
    public DriverDownHUDController driverDown;
    public GameoverController gameOver;

    public enum GameState { WAITING_START, PLAYING, PAUSED, DRIVER_DOWN, HEAD_FLIP, OUT_OF_FUEL, GAME_OVER, IN_POND}

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Found once in Start by the "Vehicle" tag and readable by other code afterwards.
    /// </summary>
    public Transform VehicleTransform_
    {
        get;
        private set;
    }

    // Use this for initialization
    void Start()
    {
        gameState = GameState.WAITING_START;
        // The preface loop plays while waiting for the start; OnGameStarted stops it.
        AudioController.instance.PlayLevelPreloop(LevelSoundEffects.instance.prefaceLoop);
        VehicleTransform_ = GameObject.FindGameObjectWithTag("Vehicle").transform;
    }

    public void OnGameStarted()
    {
        // The preface loop is stopped before the main loop starts, so the two never overlap.
        gameState = GameState.PLAYING;
        startScreen.HideScreen();
        gameplayHud.OnGameStarted();

        AudioController.instance.PlayGo();
        AudioController.instance.StopLevelPreloop();
        AudioController.instance.PlayLevelMusic(LevelSoundEffects.instance.mainLoop);
    }


    /// <summary>
    /// In normal play this sets HEAD_FLIP and starts the screenshot flow; the demo branch never
    /// changes gameState, so it stays at its previous value.
    /// </summary>
    public void OnHeadFlip()
    {
        if (DemoLevelManager.Instance == null)
        {
            driverDown.OnHeadFlip();
            gameplayHud.OnGameOver();
            gameState = GameState.HEAD_FLIP;
            AudioController.instance.PlayHeadFlip();
            AudioController.instance.PlayNeckCrack();
            OnPreGameOver();
        }
        else
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("Reason", "Head Flip");
            dict.Add("Distance", DistanceTracker.DistanceReached);
            dict.Add("Attempt Number", DemoLevelManager.Attempts);
            FacebookManager.instance.LogFacebookEvent("Tutorial Attempt Failed", dict);

            AudioController.instance.PlayHeadFlip();
            AudioController.instance.PlayNeckCrack();
            driverDown.OnHeadFlip();
            // Slow motion is ended before the HUD hides, so the rest of the failure sequence runs
            // at normal time scale.
            if (DemoLevelManager.Instance.IsSloMo)
            {
                DemoLevelManager.Instance.ResetTimeScale();
            }
            gameplayHud.OnGameOver();
        }

    }
    public void OnDriverDown()
    {
        if(DemoLevelManager.Instance == null)
        {
            gameplayHud.OnGameOver();
            driverDown.OnDriverDown();
            gameState = GameState.DRIVER_DOWN;
            AudioController.instance.PlayDriverDown();
            AudioController.instance.PlayNeckCrack();
            OnPreGameOver();
        }
        else
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("Reason", "Driver Down");
            dict.Add("Distance", DistanceTracker.DistanceReached);
            dict.Add("Attempt Number", DemoLevelManager.Attempts);
            FacebookManager.instance.LogFacebookEvent("Tutorial Attempt Failed", dict);

            AudioController.instance.PlayDriverDown();
            AudioController.instance.PlayNeckCrack();
            driverDown.OnDriverDown();
            if (DemoLevelManager.Instance.IsSloMo)
            {
                DemoLevelManager.Instance.ResetTimeScale();
            }
            gameplayHud.OnGameOver();
        }
    }
    /// <summary>
    /// A vehicle already in the pond takes the pond path, which keeps IN_POND and does not call
    /// OnPreGameOver, so no screenshot is taken.
    /// </summary>
    public void OnVehicleOutOfFuel()
    {
        if (gameState == GameState.IN_POND)
        {
            VehicleFuelDrainPond();
        }
        else
        {
            if (DemoLevelManager.Instance == null)
            {
                gameplayHud.OnGameOver();
                driverDown.OnOutOfFuel();
                gameState = GameState.OUT_OF_FUEL;
                AudioController.instance.PlayOutOfFuel();
                OnPreGameOver();
            }
            else
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("Reason", "Out Of Fuel");
                dict.Add("Distance", DistanceTracker.DistanceReached);
                dict.Add("Attempt Number", DemoLevelManager.Attempts);
                FacebookManager.instance.LogFacebookEvent("Tutorial Attempt Failed", dict);

                // Unlike the other demo failures, this branch does set the state, so OnGameOver
                // then sees OUT_OF_FUEL and shows the tip.
                gameState = GameState.OUT_OF_FUEL;
                AudioController.instance.PlayOutOfFuel();
                driverDown.OnOutOfFuel();
                gameplayHud.OnGameOver();
            }
        }
    }

    /// <summary>
    /// Sets IN_POND, the state OnGameOver checks on a demo level to show success instead of a tip.
    /// </summary>
    public void VehicleFuelDrainPond()
    {
        gameState = GameState.IN_POND;
        AudioController.instance.PlayOutOfFuel();
        driverDown.OnOutOfFuel();
        gameplayHud.OnGameOver();
        AudioController.instance.PlayGameOverLoop();
    }

    /// <summary>
    /// Only records the state; nothing in this class moves it out of PAUSED.
    /// </summary>
    public void OnPaused()
    {
        gameState = GameState.PAUSED;
    }

    /// <summary>
    /// Does nothing on a demo level; otherwise it ends the run like a failure, with the driver-down
    /// HUD's pause-exit view and the screenshot flow.
    /// </summary>
    public void OnPauseExit()
    {
        if(DemoLevelManager.Instance == null)
        {
            gameState = GameState.GAME_OVER;
            gameplayHud.OnGameOver();
            driverDown.OnPauseExit();
            AudioController.instance.OnLevelGameOver();
            OnPreGameOver();
        }
    }

    /// <summary>
    /// Demo example: after VehicleFuelDrainPond the state is IN_POND, so EnableSuccess runs; after
    /// an out-of-fuel failure it is OUT_OF_FUEL, so EnableTip runs.
    /// </summary>
    public void OnGameOver()
    {
        if(DemoLevelManager.Instance == null)
        {
            gameState = GameState.GAME_OVER;
            gameOver.ShowGameOverScreen();
            AudioController.instance.OnLevelGameOver();
        }
        else
        { 
            if(gameState != GameState.IN_POND)
            {
                DemoLevelManager.Instance.EnableTip();
            }
            else
            {
                DemoLevelManager.Instance.EnableSuccess();
            }
        }
    }

    /// <summary>
    /// Last step of the capture chain: the finished image goes to the share RawImage and to
    /// screenshot.png.
    /// </summary>
    private void ApplyGameOverScreenShot(Texture2D texture)
    {
        texture.name = "Death-share-screenshot";
        _shareScreenshotRawImageField.texture = texture;
        SaveTextureAsImage(texture, "screenshot.png");
    }
    
    private void SaveTextureAsImage(Texture2D texture, string fileName) {
        byte[] bytes = texture.EncodeToPNG();
        // FileMode.Create replaces any earlier file, so only the latest run's screenshot is kept.
        FileStream fileStream = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Create);
        BinaryWriter binary = new BinaryWriter(fileStream);
        binary.Write(bytes);
        fileStream.Close();
    }

    /// <summary>
    /// Second capture step, using the ParallaxCamera's camera. With two overlays the array holds
    /// three entries: the first capture at offset (0, 0), then the overlays in their configured
    /// order.
    /// </summary>
    private void CaptureFinalScreenshot(Texture2D texture)
    {
        ScreenCaptureHandler.TextureOverlayData[] textureData = new ScreenCaptureHandler.TextureOverlayData[_overlayTextureData.Length + 1];
        textureData[0] = new ScreenCaptureHandler.TextureOverlayData(texture, new Vector2(0.0f, 0.0f));
        for (int i = 1; i < textureData.Length; i++)
        {
            textureData[i] = _overlayTextureData[i - 1];
        }
        MonoSingleton<ScreenCaptureHandler>.Instance.CameraCaptureOverlayedScreenshotAsTexture(MonoSingletonDestructable<ParallaxCamera>.Instance.GetComponent<Camera>(), MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotWidth, MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotHeight, textureData, ApplyGameOverScreenShot, true);
    }

    public void OnPreGameOver()
    {
        // Starts the chain: this capture's texture goes to CaptureFinalScreenshot, which captures
        // again and ends in ApplyGameOverScreenShot.
        MonoSingleton<ScreenCaptureHandler>.Instance.CameraCaptureOverlayedScreenshotAsTexture(MonoSingleton<ScreenshotCameraController>.Instance.ControlledCamera_, MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotWidth, MonoSingleton<ScreenshotCameraController>.Instance._ScreenshotHeight, CaptureFinalScreenshot, true);
        // Shows the screenshot display with the selected level and the formatted distance, without
        // waiting for the capture to finish.
        MonoSingleton<ScreenshotDisplay>.Instance.Display(new ScreenshotDisplay.ScreenshotDisplayData(GameStateManager.Instance.SelectedLevel,  DistanceTracker.FormatDistanceText(DistanceTracker.DistanceReached)));
    }
}
