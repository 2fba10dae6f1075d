/*
 * Shows the time left until the next local midnight, refreshed once a minute.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class TicketTimer : MonoBehaviour {
    public TextMeshProUGUI timeText;

    // Start is called before the first frame update
    void Start() {
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown() {
        while(true) {
            timeText.text = GetRemainingTime();
            // Waits until the next minute boundary; for example, at 42 seconds past the minute it
            // waits 18 s.
            yield return new WaitForSeconds(60.0f - DateTime.Now.Second);
        }
    }

    string GetRemainingTime() {
        DateTime midnight = DateTime.Today.AddDays(1);
        TimeSpan remainingTime = midnight.Subtract(DateTime.Now);

        // Minutes are truncated, and under an hour only the minutes part is shown.
        if(remainingTime.Hours == 0) {
            return remainingTime.Minutes + LocalizationService.Instance.GetTextByKey("time_minutes_shortest");
        }
        else {
            return remainingTime.Hours + LocalizationService.Instance.GetTextByKey("time_hours_shortest") + " " + remainingTime.Minutes + LocalizationService.Instance.GetTextByKey("time_minutes_shortest");
        }
    }
}
