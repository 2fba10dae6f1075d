using UnityEngine;

// The level HUD's "new vehicle record" marker: shows once the run passes the vehicle's best distance in this level.
public class NewRecordDistance : MonoBehaviour
{
    public static bool isNewRecord;
    public static int vehicleBestDistance;

    public Animator animator;

    void Start()
    {
        isNewRecord = false;
        string vehicleId = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleUpgradeManager>().nonChangeableID;
        vehicleBestDistance = GamePreferences.Instance.GetVehicleBestDistance(vehicleId, GameStateManager.Instance.SelectedLevel);
    }

    void Update()
    {
        if (!isNewRecord && DistanceTracker.DistanceReached > vehicleBestDistance)
        {
            isNewRecord = true;
            animator.Play("Show");
            AudioController.instance.PlayNewRecord();
        }
    }
}
