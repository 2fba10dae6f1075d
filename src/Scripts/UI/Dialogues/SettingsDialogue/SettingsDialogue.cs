/*
 * Runs the settings dialogue. Show opens the base dialogue, then fills in the app version, the
 * music and sound toggles, the FPS toggle from saved preferences and the player ID. The other
 * handlers are button actions: opening a link, writing a support email, quitting, flipping the FPS
 * counter and creating the debug reporter.
 */
using TMPro;
using UnityEngine;

public class SettingsDialogue : Dialogue
{
    public GameObject reporterPrefab;

    public TextMeshProUGUI gameVersionText;
    public TextMeshProUGUI shortCodeText;

    public VolumeToggleButton musicToggle;
    public VolumeToggleButton soundToggle;
    public SettingsToggle fpsToggle;

    private string _shortCode;

    /// <summary>
    /// Static, so the flag holds across dialogue instances and scene loads for the whole run.
    /// </summary>
    private static bool isReporterInstantiated;

    public void Show()
    {
        base.Show();
        
        Initialize();

        AudioController.instance.PlayButtonClick();
    }

    private void Initialize()
    {
        gameVersionText.text = Application.version;
        musicToggle.Initialize();
        soundToggle.Initialize();

        bool fpsToggleEnabled = GamePreferences.Instance.GetFPSToggle();
        fpsToggle.Initialize(fpsToggleEnabled);
        // The ID is kept in a field so that ContactSupport can put the same value into the email
        // body.
        _shortCode = GameSparksAuthenticationController.Instance.UserID;
        shortCodeText.text = "ID: " + _shortCode;
    }

    public void Hide()
    {
        AudioController.instance.PlayButtonClick();

        base.Hide();
    }

    protected override void OnDialogueShown()
    {
    }

    protected override void OnDialogueHidden()
    {
    }

    public void OnLaunchURL(string url)
    {
        AudioController.instance.PlayButtonClick();

        Application.OpenURL(url);
    }

    public void ContactSupport()
    {
        var userId = _shortCode;
        shortCodeText.text = "ID: " + userId;

        AudioController.instance.PlayButtonClick();

        string to = "support@studio.example";
        string subject = MyEscapeURL("Adventure Hill Climb - Feedback & Suggestions");
        string body = MyEscapeURL("Player ID: " + userId + "\n" + "Let us know your feedback or issues:" + "\n");
        // Subject and body are escaped separately and joined into a mailto link that the system
        // mail client opens.
        Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" + body);

    }
    string MyEscapeURL (string url)
    {
        // The escape step writes spaces as '+', which would show up literally in a mailto subject
        // or body, so they are swapped for %20.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void OnExitGame()
    {
        AudioController.instance.PlayButtonClick();
        Application.Quit();
    }

    public void OnToggleFpsDisplay()
    {
        AudioController.instance.PlayButtonClick();

        // The saved preference is flipped first and then read back, so the counter always matches
        // the stored value.
        GamePreferences.Instance.SetFPSToggle(!GamePreferences.Instance.GetFPSToggle());
        FPSCounter.instance.SetActive(GamePreferences.Instance.GetFPSToggle());
    }

    public void OnShowReporter()
    {
        // The reporter prefab is created at most once per run, however often the button is
        // pressed.
        if (!isReporterInstantiated)
        {
            Instantiate(reporterPrefab);
            isReporterInstantiated = true;
        }
    }
}
