/*
 * Counts frames until at least refreshInterval seconds of unscaled time have passed, then shows
 * their average rate, so it keeps counting when timeScale is 0. The saved FPS preference sets
 * visibility at start, and SetActive hides only the text.
 */
using TMPro;
using UnityEngine;

// The on-screen frames-per-second counter, shown when the settings' FPS switch is on.
public class FPSCounter : MonoBehaviour
{
    public static FPSCounter instance;

    public TextMeshProUGUI fpsText;

    public float refreshInterval = 0.5f;

    private int frames;
    private float elapsed;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        SetActive(GamePreferences.Instance.GetFPSToggle());
    }

    public void SetActive(bool active)
    {
        fpsText.gameObject.SetActive(active);
    }

    private void Update()
    {
        frames++;
        elapsed += Time.unscaledDeltaTime;

        if (elapsed >= refreshInterval)
        {
            // For example, 31 frames over 0.52 s rounds to 60 FPS.
            fpsText.text = Mathf.RoundToInt(frames / elapsed) + " FPS";
            frames = 0;
            elapsed = 0f;
        }
    }
}
