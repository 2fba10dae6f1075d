using UnityEngine;

// The wheels of a vehicle: wears the saved one when the vehicle appears, and puts any one on every wheel.
public class VehicleWheels : MonoBehaviour
{
    // the wheel worn when none has been chosen.
    public static readonly string defaultWheel = "default";

    public VehicleWheelSetting[] wheels;

    private void Start()
    {
        string selected = GamePreferences.Instance.GetSelectedVehicleWheel(GetComponent<VehicleUpgradeManager>().nonChangeableID);
        foreach (VehicleWheelSetting wheel in wheels)
        {
            if (wheel._UniqueID.ConvertToUnderscores().Equals(selected))
            {
                EquipWheel(wheel._Sprite);
            }
        }
    }

    public void EquipWheel(Sprite sprite)
    {
        foreach (WheelSpriteChanger wheel in GetComponentsInChildren<WheelSpriteChanger>())
        {
            wheel.ChangeSprite(sprite);
        }
    }
}
