/*
 * Shows a fixed "unavailable" status in the disconnected colour on start; pressing the button only
 * plays the click sound.
 */
using UnityEngine;
using TMPro;

public class SettingsConnectAccount : MonoBehaviour
{
    public TextMeshProUGUI stateText;
    public Color connectedColor;
    public Color disconnectedColor;

    public bool isConnected;

    // Start is called before the first frame update
    public void Start()
    {
        stateText.color = disconnectedColor;
        stateText.text = "unavailable";
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
    }
}
