/*
 * Runs the tutorial scene. The first click hides the start text, and its release unlocks the
 * control buttons. ChangeTimeScale toggles slow motion by tweening Time.timeScale and scaling the
 * physics step, and it shows a rotation hint and an indicator circle for the turn direction.
 * Reward handlers build a fixed chest, credit coins and tickets, reset time and load the main
 * menu. Static fields carry the run flag, the attempt count and the session flag across scene
 * reloads, and Instance is cleared before each load.
 */
using DG.Tweening;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DemoLevelManager : MonoBehaviour
{
    /// <summary>
    /// Statics outlive scene reloads. HasRunOnce is reset in Start, and Attempts keeps counting
    /// every ResetLevel until GoToMenu reports it.
    /// </summary>
    public static bool HasRunOnce;
    public static bool DemoRanThisSession;
    public static int Attempts;
    public bool InitialButtonPressedOnce;
    [HideInInspector]public bool IsSloMo;
    public static DemoLevelManager Instance;

    public Button[] ControlButtons;
    public GameObject IndicatorCircleRight;
    public GameObject IndicatorCircleLeft;
    public GameObject RotationImage;
    public GameObject TipInfoPanel;
    public GameObject SuccessPanel;
    public GameObject GameLogo;
    public GameObject DriverLicenseDialog;
    public Chest.CustomizationReward[] CustomizationRewards;
    public PlayerCostumeSetting PlayerCostumeForChest; 

    [SerializeField] private Animator _parentAnimator;
    [SerializeField] private GameplayHudController _hudController;
    [SerializeField] private GameObject _startText;
    [SerializeField] private ChestRevealScreen _chestRevealScreen;

    [HideInInspector]public bool ShowingCircles = true;

    private VehicleController _vehicleController;
    private Camera _cam;

    /// <summary>
    /// Holds 0.02 s, the physics step to return to whenever slow motion ends.
    /// </summary>
    private static float _initialFixedDelta;

    [Header("Slo-Mo Settings")]
    [SerializeField] private float _timeScale = 1f;
    [SerializeField] private float _slomoChangeDuration;

    private bool _stateChanging;
    private Tween _timeTween;
    private Tween _fadeTween;
    private GameObject _currentActiveCircle;

    private void Awake()
    {
        // Only the first instance registers. A later one removes just this component, not its
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        IndicatorCircleRight.SetActive(true);
        IndicatorCircleRight.GetComponent<Animator>().Play("IndicatorCircle");
        _parentAnimator.Play("IndicatorCircle");
    }

    void Start()
    {
        HasRunOnce = false;
        _vehicleController = GameStateManager.Instance.CurrentVehicleController;
        _cam = Camera.main;
        _initialFixedDelta = 0.02f;
        Time.fixedDeltaTime = _initialFixedDelta;
        Time.timeScale = 1f;

        // The callback ignores its argument, so every invocation starts a device login.
        GS.GameSparksAvailable = (action) =>
        {
            LogInDevice();
        };

        FacebookManager.instance.LogFacebookEvent("Tutorial Started", null);
        DemoRanThisSession = true;
    }

    private void LogInDevice()
    {
        // SetDurable(true) is the GameSparks request option for a durable request, and the
        // response only updates the shared Authenticated flag.
        new GameSparks.Api.Requests.DeviceAuthenticationRequest().SetDurable(true).Send((response) => {

            if (response.HasErrors)
            {
                GameSparksAuthenticationController.Authenticated = false;
                Debug.LogError(response.Errors.JSON);
            }
            else
            {
                Debug.Log("Game Sparks - Authentication Successful");
                if (!GameSparksAuthenticationController.Authenticated)
                    GameSparksAuthenticationController.Authenticated = true;
            }
        });
    }

    void Update()
    {
        // Press and release are split. Press starts the HUD and hides the intro, and release sets
        // HasRunOnce so neither block runs again in this scene.
        if (Input.GetMouseButtonDown(0) && !HasRunOnce)
        {
            _hudController.OnGameStarted();
            _startText.SetActive(false);
            GameLogo.GetComponent<Animator>().Play("TipZoomOut");
        }

        if (Input.GetMouseButtonUp(0) && !HasRunOnce)
        {
            HasRunOnce = true;
            ControlButtons[0].interactable = true;
            ControlButtons[1].interactable = true;
            FacebookManager.instance.LogFacebookEvent("Gas Pedal Pressed(Downhill)", null);
        }

    }

    private void FixedUpdate()
    {
        if (RotationImage.activeInHierarchy)
        {
            // Moved in FixedUpdate so the rotation hint stays on the vehicle at the physics rate,
            // which slow motion changes.
            RotationImage.transform.position = _vehicleController.transform.position;
        }
    }

    public void ResetLevel()
    {
        AudioController.instance.PlayButtonClick();
        // Cleared so the reloaded scene's manager registers itself in Awake. Attempts survives
        // because it is static.
        Instance = null;
        Attempts++;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void EnableTip()
    {
        TipInfoPanel.SetActive(true);
    }

    public void ShowChest()
    {
        Chest chest = new Chest();
        chest.maxCoinReward = 10000;
        chest.minCoinReward = 10000;
        chest.chestOpened = _chestRevealScreen.chestIcon.sprite;
        chest.customizationsReward = CustomizationRewards;
        chest.maxGemReward = 15;
        chest.minGemReward = 15;
        _chestRevealScreen.ShowScreen(chest, 99);
    }

    public void EnableSuccess()
    {
        SuccessPanel.SetActive(true);
        DriverLicenseDialog.GetComponent<DriversLicenseDialogue>().Show();
    }

    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine. Calling it directly runs none of its
    /// body.
    /// </summary>
    public IEnumerator GoToMenu()
    {
        // Log Event
        FacebookManager.instance.LogFacebookEvent("Rewards Claimed", null);
        SecPlayerPrefs.SecurePlayerPrefs.SetString("DemoPlayed", "notnull");

        // The 10000 added here is the same fixed coin amount ShowChest puts in the demo chest.
        GamePreferences.Instance.SetCoins(CoinCollector.collectedCoins + CoinCollector.trickCoins + 10000);
        GamePreferences.Instance.SetTickets(TicketCollector.collectedTickets);

        Instance = null;

        // Reset Time Scale
        Time.timeScale = 1f;
        Time.fixedDeltaTime = _initialFixedDelta;
        TransitionEffect.instance.HideScreen(null);

        Dictionary<string, object> parms = new Dictionary<string, object>();
        parms.Add("Total Attempts", Attempts);
        FacebookManager.instance.LogFacebookEvent("Demo Played", parms);

        // Real-time wait, so the delay is one second whatever the time scale.
        yield return new WaitForSecondsRealtime(1f);
        AudioController.instance.PlayMainMenuMusic();
        SceneManager.LoadScene("MainMenu");
    }

    public void CheckRightCircle()
    {
        if (IndicatorCircleRight.activeInHierarchy)
        {
            IndicatorCircleRight.SetActive(false);
        }
    }

    public void ChangeTimeScale(float angularVelocity)
    {
        // Calls are ignored while a slow-motion transition is still being tweened, and OnComplete
        // clears the flag.
        if (_stateChanging)
        {
            return;
        }

        if (!IsSloMo)
        {
            _stateChanging = true;
            RotationImage.SetActive(true);
            if (_fadeTween != null)
                _fadeTween.Kill();
            _fadeTween = RotationImage.GetComponentInChildren<SpriteRenderer>().DOFade(1f, _slomoChangeDuration);
            if (_timeTween != null)
                _timeTween.Kill();
            _timeTween = DOVirtual.Float(Time.timeScale, _timeScale, _slomoChangeDuration, (float x) =>
            {
                Time.timeScale = x;
            }).OnComplete(() =>
            {
                _stateChanging = false;
            });

            // The physics step shrinks with the time scale. For example, with _timeScale 0.5 the
            // step goes from 0.02 to 0.01 s. Entering only happens when IsSloMo is false, so the
            // step is not scaled twice.
            Time.fixedDeltaTime *= _timeScale;
            IsSloMo = true;

            // A positive angular velocity shows the left circle with an unflipped hint. Zero or
            // negative shows the right circle with the hint flipped.
            if (angularVelocity > 0)
            {
                RotationImage.GetComponentInChildren<SpriteRenderer>().flipX = false;
                IndicatorCircleLeft.SetActive(true);
                _currentActiveCircle = IndicatorCircleLeft;
            }
            else
            {
                RotationImage.GetComponentInChildren<SpriteRenderer>().flipX = true;
                IndicatorCircleRight.SetActive(true);
                _currentActiveCircle = IndicatorCircleRight;
            }
        }
        else
        {
            _stateChanging = true;
            if (_fadeTween != null)
                _fadeTween.Kill();
            _fadeTween = RotationImage.GetComponentInChildren<SpriteRenderer>().DOFade(0f, 1f).OnComplete(() =>
            {
                RotationImage.SetActive(false);
            });
            if (_timeTween != null)
                _timeTween.Kill();
            _timeTween = DOVirtual.Float(Time.timeScale, 1f, _slomoChangeDuration, (float x) =>
            {
                Time.timeScale = x;
                // IsSloMo turns false on the tween's first update rather than at once.
                // _stateChanging still blocks new calls until the tween completes.
                IsSloMo = false;
            }).OnComplete(() =>
            {
                _stateChanging = false;
            });

            Time.fixedDeltaTime = _initialFixedDelta;

            // Hides whichever circle the entering branch recorded.
            _currentActiveCircle.SetActive(false);
        }
    }

    public void ResetTimeScale()
    {
        // Eases out of slow motion the same way as the exit branch of ChangeTimeScale, but through
        // separate tweens, and it leaves IsSloMo and _stateChanging unchanged.
        DOTweenModuleSprite.DOFade(RotationImage.GetComponentInChildren<SpriteRenderer>(), 0f, 1f).OnComplete(() =>
        {
            RotationImage.SetActive(false);
        });
        DOVirtual.Float(Time.timeScale, 1f, _slomoChangeDuration, (float x) =>
        {
            Time.timeScale = x;
        });
        Time.fixedDeltaTime = _initialFixedDelta;
    }
}
