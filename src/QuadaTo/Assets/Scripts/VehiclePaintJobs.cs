using UnityEngine;

// The paint jobs of a vehicle: wears the saved one when the vehicle appears, and puts any one on the body.
public class VehiclePaintJobs : MonoBehaviour
{
    // the paint job worn when none has been chosen.
    public static readonly string defaultPaintJob = "default";

    public VehiclePaintJobSetting[] paintJobs;
    // the body parts that wear a paint job, in the order of its sprites.
    public SpriteRenderer[] bodyParts;

    private void Start()
    {
        string selected = GamePreferences.Instance.GetSelectedVehiclePaintJob(GetComponent<VehicleUpgradeManager>().nonChangeableID);
        foreach (VehiclePaintJobSetting paintJob in paintJobs)
        {
            if (paintJob._UniqueID.ConvertToUnderscores().Equals(selected))
            {
                EquipPaintJob(paintJob._Sprites);
            }
        }
    }

    public void EquipPaintJob(Sprite[] sprites)
    {
        for (int i = 0; i < bodyParts.Length; i++)
        {
            bodyParts[i].sprite = sprites[i];
        }
    }
}
