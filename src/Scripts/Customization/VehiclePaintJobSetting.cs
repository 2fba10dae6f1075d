using UnityEngine;

// One paint job of a vehicle: its icon, rarity, unique ID and the sprites it puts on the body.
public class VehiclePaintJobSetting : ScriptableObject
{
    #region Fields

    [SerializeField]
    private string uniqueID;
    [SerializeField]
    private ItemRarity rarity;
    [SerializeField]
    private Sprite icon;
    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private VehicleUpgradeManager.Vehicle vehicle;

    #endregion

    #region Properties

    public string _UniqueID { get { return uniqueID; } }
    public ItemRarity _Rarity { get { return rarity; } }
    public Sprite _Icon { get { return icon; } }
    public Sprite[] _Sprites { get { return sprites; } }
    public VehicleUpgradeManager.Vehicle _Vehicle { get { return vehicle; } }

    #endregion
}
