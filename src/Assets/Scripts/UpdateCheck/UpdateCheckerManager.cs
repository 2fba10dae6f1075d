/*
 * Compares this build's number with a number kept on the GameSparks backend, using durable
 * log-event requests. SetUpdatedVersion sends BuildVersion under the UpdateBuildVersion key.
 * GetNewestVersion asks for the stored number and activates and shows UpdateChecker when that
 * number is higher. Errors in either reply are only printed.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class UpdateCheckerManager : MonoBehaviour
{
    public int BuildVersion;
    public static UpdateCheckerManager Instance;
    public UpdateChecker UpdateCheckerScript;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Destroy(this) removes only this component from a second object and leaves its
            // GameObject in place.
            Destroy(this);
        }
    }

    public void SetUpdatedVersion()
    {
        new LogEventRequest().SetEventKey("UpdateBuildVersion").SetEventAttribute("Version", BuildVersion).SetDurable(true).Send((response) =>
        {
            if (response.HasErrors)
            {
                print(response.Errors.JSON);
            }
        });   
    }

    public void GetNewestVersion()
    {
        new LogEventRequest().SetEventKey("GetBuildVersion").SetDurable(true).Send((response) =>
        {
            if (response.HasErrors)
            {
                print(response.Errors.JSON);
            }
            else
            {
                int? nextbuild = response.ScriptData.GetInt("Version");
                // The lifted comparison is false for a missing number; e.g. a server value of 12
                // against BuildVersion 11 shows the dialogue.
                if(nextbuild != null && nextbuild > BuildVersion)
                {
                    UpdateCheckerScript.gameObject.SetActive(true);
                    UpdateCheckerScript.Show();
                }
            }
        });
    }
}
