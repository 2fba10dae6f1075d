/*
 * Fills the two screenshot text fields from a ScreenshotDisplayData, translating the level name
 * and showing the distance text as given.
 */
using TMPro;
using UnityEngine;

// The level name and distance shown on the share screenshot.
public class ScreenshotDisplay : MonoSingleton<ScreenshotDisplay>
{
    public struct ScreenshotDisplayData
    {
        public ScreenshotDisplayData(string level_, string distanceText_)
            : this()
        {
            Level_ = level_;
            DistanceText_ = distanceText_;
        }

        public string Level_ { get; private set; }
        public string DistanceText_ { get; private set; }
    }

    [SerializeField]
    private TextMeshProUGUI _levelTextField;

    [SerializeField]
    private TextMeshProUGUI _distanceTextField;

    public void Display(ScreenshotDisplayData data)
    {
        // The key is the lowercased level after a fixed prefix, e.g. "Desert" gives
        // "level_name_desert"; a null Level_, as in a default struct, makes ToLower throw.
        _levelTextField.text = LocalizationService.Instance.GetTextByKey("level_name_" + data.Level_.ToLower());
        _distanceTextField.text = data.DistanceText_;
    }
}
