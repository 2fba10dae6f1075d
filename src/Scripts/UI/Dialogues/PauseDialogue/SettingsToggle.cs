/*
 * Shows or hides the indicator object: set at start, then flipped on each press.
 */
using UnityEngine;

public class SettingsToggle : MonoBehaviour
{
    public GameObject toggle;

    public void Initialize(bool turnedOn)
    {
        toggle.SetActive(turnedOn);
    }

    public void OnButtonPressed()
    {
        toggle.SetActive(!toggle.activeSelf);
    }
}
