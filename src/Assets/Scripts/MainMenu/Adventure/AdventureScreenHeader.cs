/*
 * Shows the player's total distance with the localized meters unit. It re-reads the value every
 * real-time second, so changes to the distance and to the language both appear within a second.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class AdventureScreenHeader : MonoBehaviour
{
    public TextMeshProUGUI distanceText;

    private void Start()
    {
        StartCoroutine(UpdateForLocalize());
    }

    private IEnumerator UpdateForLocalize()
    {
        while (true)
        {
            int totalDistance = GamePreferences.Instance.GetTotalDistance();
            distanceText.text = totalDistance.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
            yield return new WaitForSecondsRealtime(1f);
        }
    }
}
