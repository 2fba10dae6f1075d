// Stand-in for the game's FacebookManager (Facebook app-event analytics): events are accepted and dropped.
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public static FacebookManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // No one is logged in to Facebook here: the event and its parameters (may be null) go nowhere.
    public void LogFacebookEvent(string eventName, Dictionary<string, object> parameters)
    {
    }
}
