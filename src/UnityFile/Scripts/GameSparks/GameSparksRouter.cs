/*
 * Connects the GS SDK's availability callback to inspector events. Awake subscribes
 * OnGameSparksAvailable to GS.GameSparksAvailable, which fires the success or failure UnityEvent
 * according to the reported bool. Awake then raises the static OnInitialization event through
 * SafetyAction.SafeInvoke.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using GameSparks.Core;

public class GameSparksRouter : MonoSingleton<GameSparksRouter>
{
    #region Events

    [SerializeField] private UnityEvent _onConnectionSuccess = null;
    [SerializeField] private UnityEvent _onConnectionFailure = null;

    /// <summary>
    /// Static, so handlers must subscribe before this object's Awake runs in order to be notified.
    /// </summary>
    public static event Action OnInitialization = null;

    #endregion // Events

    #region Properties

    public UnityEvent _OnConnectionSuccess
    {
        get { return _onConnectionSuccess; }
    }

    public UnityEvent _OnConnectionFailure
    {
        get { return _onConnectionFailure; }
    }

    #endregion // Properties


    #region Functions

    private void OnGameSparksAvailable(bool connectionSuccess)
    {
        if (connectionSuccess)
        {
            _onConnectionSuccess.Invoke();
        }
        else
        {
            _onConnectionFailure.Invoke();
        }
    }

    #endregion // Functions

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();
        GS.GameSparksAvailable += OnGameSparksAvailable;
        SafetyAction.SafeInvoke(OnInitialization);
    }

    #endregion // MonoBehaviour

}
