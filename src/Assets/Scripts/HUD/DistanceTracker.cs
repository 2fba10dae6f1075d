/*
 * Shows the farthest horizontal distance the tagged vehicle has travelled from its starting
 * position. That maximum is also kept in the static DistanceReached.
 */
using UnityEngine;
using TMPro;
using System;

public class DistanceTracker : MonoBehaviour
{
    private Transform vehicle;
    private Vector3 origin;
    private TextMeshProUGUI text;
    public static int DistanceReached;

    void Start()
    {
        DistanceReached = 0;
        text = GetComponent<TextMeshProUGUI>();
        vehicle = GameObject.FindGameObjectWithTag("Vehicle").transform;
        origin = vehicle.position;
    }

    void Update()
    {
        int distanceFromVehicle = Mathf.RoundToInt((vehicle.position - origin).x);
        // Acts as a running maximum that is never negative. For example, after reaching 40 and
        // rolling back to 35, the display stays at 40.
        int distanceToDisplay = Mathf.Clamp(Mathf.Clamp(distanceFromVehicle, 0, int.MaxValue), DistanceReached, int.MaxValue);
        DistanceReached = distanceToDisplay;
        text.text = FormatDistanceText(distanceToDisplay);
    }

    public static String FormatDistanceText(int distance)
    {
        return distance.FormatToString() + " M";
    }
}
