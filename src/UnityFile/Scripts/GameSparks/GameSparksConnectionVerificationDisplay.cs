/*
 * Connection screen that waits for device authentication, then loads the player's saved data from
 * the server into local preferences and refreshes currencies, cosmetics, the chest screen and the
 * adventure levels. Start sends an UpdatePlayerRank event after one second, then runs a coroutine
 * that keeps calling SendDeviceAuthentication while polling the static Authenticated flag.
 * OnAuthenticated fetches GetPlayerGameData only while the static HasRunOnce is false, and fires
 * the success-verified event in both branches.
 */
using System;
using System.Collections;
using UnityEngine;
using GameSparks.Core;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using SecPlayerPrefs;
using System.Collections.Generic;
using SimpleJson2;
using Security;

public partial class GameSparksConnectionVerificationDisplay : DisplaySingleton<GameSparksConnectionVerificationDisplay, GameSparksConnectionVerificationDisplay.GameSparksConnectionVerificationDisplayData>
{
    /// <summary>
    /// Seconds between authentication attempts. Awake reads it once to build
    /// _connectionVerificationDelay, so changes made after Awake have no effect.
    /// </summary>
    [SerializeField] private float _connectionVerificationDelayIntervalValue = 2.1f;
    [Range(0, 10)]
    [SerializeField] private int _maxConnectionAttempts = 3;
    [SerializeField] private TextMeshProUGUI _processMessageTextField = null;
    [SerializeField] private TextMeshProUGUI _connectingDotsTextField = null;
    [SerializeField] private Image _processAnimationImageField = null;

    [SerializeField] private UnityEvent _onConnectionSuccessVerified = null;
    [SerializeField] private UnityEvent _onConnectionFailureVerified = null;

    WaitForSeconds _connectionVerificationDelay = null;

    /// <summary>
    /// Static, so it keeps its value across scene loads for the life of the process. It becomes
    /// true only after a fetch with no errors.
    /// </summary>
    static bool HasRunOnce = false;


    public Animator LogoAnimator;

    [SerializeField] private TextMeshProUGUI _coinText, _gemText, _ticketText;
    [SerializeField] private AdventureLevel[] _levelScripts;

    /// <summary>
    /// Once set it stays set, so VerifyAuthentication starts at most one run per instance.
    /// </summary>
    Coroutine _verificationProcess = null;

    private IEnumerator VerifyAuthenticationProcess()
    {
        // When already authenticated, no request is sent and data loading starts at once.
        if (GameSparksAuthenticationController.Authenticated == true)
        {
            OnAuthenticated();
            yield break;
        }

        int connectionAttempts = 0;

        _processMessageTextField.text = "connecting";

        while (GameSparksAuthenticationController.Authenticated == false)
        {
            if (_connectingDotsTextField.text == "...")
            {
                _connectingDotsTextField.text = string.Empty;
            }

            _connectingDotsTextField.text += ".";

            // With the default limit of 3, passes with attempts 0 to 3 each send a request. Four
            // requests go out about 2.1 seconds apart before this branch ends the loop on the
            // fifth pass.
            if (connectionAttempts > _maxConnectionAttempts)
            {
                _processMessageTextField.text = "connecting";
                yield return new WaitForSeconds(2.0f);
                // Hides the panel visually but leaves its GameObject active, then hands control to
                // the listeners of the failure event.
                canvasGroup.alpha = 0;
                _onConnectionFailureVerified.Invoke();

                break;
            }

            connectionAttempts++;
            GameSparksAuthenticationController.Instance.SendDeviceAuthentication();            
            yield return _connectionVerificationDelay;

        }
    }

    public void LogoFadeIn()
    {
        LogoAnimator.Play("ButtonFadeIn");
    }

    public void LogoFadeOut()
    {
        LogoAnimator.Play("ButtonFadeOut");

    }
    #region Public Methods

    /// <summary>
    /// Activates the object first, because a coroutine cannot start on an inactive GameObject.
    /// </summary>
    public void VerifyAuthentication()
    {
        if (_verificationProcess == null)
        {
            this.ActivateGameObject();
            _verificationProcess = StartCoroutine(VerifyAuthenticationProcess());
        }
    }

    #endregion // Public Methods

    #region Display<GameSparksConnectionVerificationDisplayData>

    public override void DisplayData(GameSparksConnectionVerificationDisplay.GameSparksConnectionVerificationDisplayData displayData)
    {
    }

    public void ClearAfterAuthentication()
    {
        OnAuthenticated();
    }
    public void OnAuthenticated()
    {
        if (HasRunOnce == false)
        {
            new LogEventRequest()
            .SetEventKey("GetPlayerGameData")
            .Send(response =>
            {
                if (response.HasErrors)
                {
                    Debug.LogError(response.Errors.JSON);
                }
                else if (response.ScriptData.GetGSData("Data") != null)
                {
                    // After a demo session, local secure prefs are wiped if authentication is
                    // already done. Otherwise a handler is registered that re-runs OnAuthenticated
                    // when GS reports authentication. In both cases the in-memory preferences are
                    // then cleared, so the server values below fill them.
                    if (DemoLevelManager.DemoRanThisSession)
                    {
                        if (GameSparksAuthenticationController.Authenticated)
                        {
                            SecPlayerPrefs.SecurePlayerPrefs.DeleteAll();
                        }
                        else
                        {
                            GS.GameSparksAuthenticated = (resp) =>
                            {
                                ClearAfterAuthentication();
                            };
                        }


                        // The marker is written after DeleteAll, so the wipe does not erase it.
                        SecurePlayerPrefs.SetString("DemoPlayed", "notnull");
                        SecurePlayerPrefs.Save();

                        GamePreferences.Instance.CurrentPreferenceObj.Clear();
                    }

                    // Server data arrives as JSON under Data.Details, and the cast requires the
                    // top level of that JSON to be an object.
                    IDictionary<string, object> json = (IDictionary<string, object>)SimpleJson2.SimpleJson2.DeserializeObject(response.ScriptData.GetGSData("Data").GetGSData("Details").JSON);
                    foreach (KeyValuePair<string, object> entry in json)
                    {

                        // Keys already held locally keep their local values, but coins, gems and
                        // tickets are always overwritten from the server. A value of 250 under
                        // GamePreferences.COINS runs SetCoins(250); a value that is not an integer
                        // makes int.Parse throw.
                        if (!GamePreferences.Instance.CurrentPreferenceObj.ContainsKey(entry.Key))
                        {
                            GamePreferences.Instance.CurrentPreferenceObj.Add(entry.Key, entry.Value);
                        }

                        if (entry.Key == GamePreferences.COINS)
                        {
                            GamePreferences.Instance.SetCoins(int.Parse(entry.Value.ToString()));
                        }

                        if (entry.Key == GamePreferences.GEMS)
                        {
                            GamePreferences.Instance.SetGems(int.Parse(entry.Value.ToString()));
                        }

                        if (entry.Key == GamePreferences.TICKETS)
                        {
                            GamePreferences.Instance.SetTickets(int.Parse(entry.Value.ToString()));
                        }
                    }
                }
                else
                {
                    Debug.LogError("No data");
                }

                // A failed request leaves HasRunOnce false, so the next OnAuthenticated call
                // fetches again. The steps after this line run for error responses too.
                HasRunOnce = !response.HasErrors;

                _onConnectionSuccessVerified.Invoke();

                PlayerCustomizations.Instance.RefreshCosmetics();


                _coinText.text = GamePreferences.Instance.GetCoins().FormatToString();
                _gemText.text = GamePreferences.Instance.GetGems().FormatToString();
                _ticketText.text = GamePreferences.Instance.GetTickets().FormatToString();
                TicketCounter.instance.tickets = GamePreferences.Instance.GetTickets();
                CoinCounter.instance.gems = GamePreferences.Instance.GetGems();
                CoinCounter.instance.coins = GamePreferences.Instance.GetCoins();

                // Requires a ChestScreenRefresher on this same GameObject.
                GetComponent<ChestScreenRefresher>().UpdateScreen();

                foreach (AdventureLevel level in _levelScripts)
                {
                    level.InitialSetUp();
                }
            });
        }
        else
        {
            // Later calls skip the fetch and only fire the success event.
            _onConnectionSuccessVerified.Invoke();
        }


    }



    #endregion // GameSparksConnectionVerificationDisplay

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();
        // Restores normal time and a physics step of 0.02 s (50 fixed updates per second). This
        // also lets the scaled WaitForSeconds delays used here run.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02F;

        _connectionVerificationDelay  = new WaitForSeconds(_connectionVerificationDelayIntervalValue);
        canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.alpha = 0;
        _processMessageTextField.text = "connecting";
        _connectingDotsTextField.text = ".";
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        // Sent as a durable request. Errors are only logged and do not stop verification.
        new LogEventRequest()
        .SetEventKey("UpdatePlayerRank")
        .SetDurable(true)
        .Send((response) =>
        {
            if (response.HasErrors)
            {
                Debug.LogError(response.Errors.JSON);
            }
        });

        // Started directly rather than through VerifyAuthentication, so _verificationProcess stays
        // null and that method can still start another run.
        StartCoroutine(VerifyAuthenticationProcess());
    }

    #endregion // MonoBehaviour
}
