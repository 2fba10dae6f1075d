/*
 * Performs device authentication with the GameSparks backend and reports the result through two
 * inspector events and the static Authenticated flag, which the connection verification display
 * polls. A response with errors fires the failure event and clears the flag. A successful response
 * stores the user ID and saves the country from the response script data into GamePreferences. It
 * fires the success event only when the flag changes from false to true.
 */
using UnityEngine;
using UnityEngine.Events;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.RT;
using GameSparks.Api.Requests;

public class GameSparksAuthenticationController : MonoSingleton<GameSparksAuthenticationController>
{
    public static bool Authenticated = false;

    #region Events

    [SerializeField] private UnityEvent _onAuthenticationSuccess = null;
    [SerializeField] private UnityEvent _onAuthenticationFailure = null;

    #endregion Events


    #region Properties

    public UnityEvent _OnAuthenticationSuccess
    {
        get { return _onAuthenticationSuccess; }
    }

    public UnityEvent _OnAuthenticationFailure
    {
        get { return _onAuthenticationFailure; }
    }

    string _userId = null;

    /// <summary>
    /// UserId of a player
    /// </summary>
    /// <value>The user identifier.</value>
    public string UserID
    {
        get { return _userId; }
    }

    #endregion Properties

    #region Functions

    public void SendDeviceAuthentication()
    {

        new DeviceAuthenticationRequest().SetDurable(true).Send((response) => {
            if (response.HasErrors)
            {
                _onAuthenticationFailure.Invoke();
                Authenticated = false;
            }
            else
            {

                Debug.Log("Game Sparks - Authentication Successful");

                _userId = response.UserId;

                // save country to prefs
                GamePreferences.Instance.PlayerCountry = response.ScriptData.GetString("Country");

                // Later successful responses, such as those from retries, leave the flag set and
                // do not fire the success event again.
                if (!Authenticated)
                {
                    Authenticated = true;
                    _onAuthenticationSuccess.Invoke();
                }
            }
        });
    }

    #endregion // Functions


}
