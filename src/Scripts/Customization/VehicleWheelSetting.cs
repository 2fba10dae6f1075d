/*
 * Read-only wheel asset. VehicleWheels and Wheel match its unique ID, after ConvertToUnderscores,
 * against the saved selection, and Wheel treats DEFAULT rarity as unlocked without a saved unlock.
 */
using UnityEngine;

// One wheel of a vehicle: its unique ID, rarity and sprite.
public class VehicleWheelSetting : ScriptableObject
{
    #region Fields

    [SerializeField]
    private string uniqueID;
    [SerializeField]
    private ItemRarity rarity;
    [SerializeField]
    private Sprite sprite;
    [SerializeField]
    private VehicleUpgradeManager.Vehicle vehicle;

    #endregion

    #region Properties

    public string _UniqueID { get { return uniqueID; } }
    public ItemRarity _Rarity { get { return rarity; } }
    public Sprite _Sprite { get { return sprite; } }
    public VehicleUpgradeManager.Vehicle _Vehicle { get { return vehicle; } }

    #endregion
}
