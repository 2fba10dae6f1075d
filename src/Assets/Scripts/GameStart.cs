/*
 * Sends the first launch, when no DemoPlayed value is stored and the "null" default comes back, to
 * LevelDownhill and later launches to MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SecPlayerPrefs;

public class GameStart : MonoBehaviour
{
    void Start()
    {
        string _demoPlayed = SecurePlayerPrefs.GetString("DemoPlayed", "null");

        if ( _demoPlayed.Equals("null"))
        {
            SceneManager.LoadScene("LevelDownhill");
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
