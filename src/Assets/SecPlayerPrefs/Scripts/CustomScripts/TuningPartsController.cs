/*
 * Keeps each vehicle's tuning parts (level and collected pieces) and three equipment slots, stores
 * them in SecurePlayerPrefs, and applies the effects of equipped parts during a race. Awake loads
 * every vehicle. The active vehicle used by the accessors is set by OnVehicleChanged in the
 * garage, or by OnLevelStart from the spawned vehicle. Update watches the tagged vehicle's
 * hasGameStarted flag and attaches or detaches effect handlers on each change. In the settings
 * list, element k is the upgrade from level k to k+1 and holds the values at level k+1.
 */
using System.Collections.Generic;
using System.Linq;
using SecPlayerPrefs;
using UnityEngine;

/// <summary>
/// Settings for one part type; Settings holds one element per level, so its count is the part's
/// maximum level.
/// </summary>
[System.Serializable]
public class TuningPartSettings
{
    public TuningPartType Type;
    public List<TuningPartSettingsElement> Settings;
    public TuningPartDescription PartDescription;
}

[System.Serializable]
public class TuningPartDescription
{
    public Sprite Image;
    public string Name;
    public string Description;
    public List<string> ValueDescriptions;
}

/// <summary>
/// One level step: Cost is paid in coins and Pieces must be held to upgrade into this level, and
/// Values apply once the level is reached.
/// </summary>
[System.Serializable]
public class TuningPartSettingsElement
{
    public List<TuningPartValue> Values;
    public int Cost;
    public int Pieces;

}

[System.Serializable]
public class TuningPartValue
{
    public TuningPartValueType Type;
    public float Value;
}

public class TuningPartsController : MonoBehaviour
{
    public const int EquipmentSlotCount = 3;

    private VehicleUpgradeManager.Vehicle vehicle;
    private VehicleFuelController fuelController;

    // cars / tuning parts for car / current equiped in slots
    private Dictionary<VehicleUpgradeManager.Vehicle, List<TuningPart>> AvailableTunningParts;
    /// <summary>
    /// Each vehicle's list has EquipmentSlotCount entries, where null marks an empty slot and any
    /// other entry is the part type in that slot.
    /// </summary>
    private Dictionary<VehicleUpgradeManager.Vehicle, List<TuningPartType?>> EquipedTunningParts;

    #region settings
    [SerializeField] private List<TuningPartSettings> TuningPartSettings;
    #endregion

    /// <summary>
    /// Last seen value of the vehicle's hasGameStarted flag, so Update fires start and exit only
    /// when the flag changes.
    /// </summary>
    private bool hasGameStarted;
	
    public TuningPartsController()
    {
        AvailableTunningParts = new Dictionary<VehicleUpgradeManager.Vehicle, List<TuningPart>>();
        EquipedTunningParts = new Dictionary<VehicleUpgradeManager.Vehicle, List<TuningPartType?>>();
        // Default settings with a single FumeBoost entry of three levels (boost 150, 200 and 250,
        // one coin each, no pieces); values serialized on the component replace this list when
        // Unity deserializes it.
        TuningPartSettings = new List<TuningPartSettings>()
        {
            new TuningPartSettings()
            {
                Type = TuningPartType.FumeBoost,
                PartDescription = new TuningPartDescription()
                {
                    Description = "Fume boost",
                    ValueDescriptions = new List<string>()
                    {
                       "Very coolest part",
                    }
                },
                Settings = new List<TuningPartSettingsElement>()
                {
                    new TuningPartSettingsElement()
                    {
                        Values = new List<TuningPartValue>()
                        {
                            new TuningPartValue()
                            {
                                Type = TuningPartValueType.Boost,
                                Value = 150
                            },
                        },
                        Cost = 1
                    },
                    new TuningPartSettingsElement()
                    {
                        Values = new List<TuningPartValue>()
                        {
                            new TuningPartValue()
                            {
                                Type = TuningPartValueType.Boost,
                                Value = 200
                            },
                        },
                        Cost = 1
                    },
                    new TuningPartSettingsElement()
                    {
                        Values = new List<TuningPartValue>()
                        {
                            new TuningPartValue()
                            {
                                Type = TuningPartValueType.Boost,
                                Value = 250
                            },
                        },
                        Cost = 1
                    },
                }
            },
        };
    }

    public TuningPartDescription GetDescription(TuningPartType type)
    {
        return TuningPartSettings.First(x => x.Type == type).PartDescription;
    }

    public TuningPartSettingsElement GetNext(TuningPart part)
    {
        // Element for the next upgrade, clamped to the last one at max level; with three levels,
        // Level 0 gives index 0, Level 2 gives index 2 and Level 3 also gives index 2.
        return TuningPartSettings.First(x => x.Type == part.Type).Settings[System.Math.Min(part.Level, part.MaxLevel - 1)];
    }

    public List<TuningPart> GetEquipedParts
    {
        get
        {
            // One entry per slot: null for an empty slot, otherwise the active vehicle's available
            // part of that type.
            return EquipedTunningParts[vehicle].Select(x => x == null ? null 
            : AvailableTunningParts[vehicle].First(y => y.Type == x.Value)).ToList();
        }
    }

    public List<TuningPart> GetAvailableParts
    {
        get
        {
            return AvailableTunningParts[vehicle];
        }
    }

    private void Awake()
    {
        // Enum values are taken as the indexes 0..n-1 of Enum.GetNames, so the Vehicle enum must
        // be numbered from 0 in declaration order.
        string[] names = System.Enum.GetNames(typeof(VehicleUpgradeManager.Vehicle));

        for (int i = 0; i < names.Length; i++)
        {
            var enumValue = (VehicleUpgradeManager.Vehicle)i;

            this.AvailableTunningParts.Add(enumValue, Load(names[i]));

            // A slot starts empty and takes a part type only if Equip saved a
            // "{vehicle}:equiped:{slot}" key for it.
            this.EquipedTunningParts[enumValue] = new List<TuningPartType?>();
            for (int j = 0; j < EquipmentSlotCount; j++)
            {
                this.EquipedTunningParts[(VehicleUpgradeManager.Vehicle)i].Add(null);
                string key = string.Format("{0}:equiped:{1}", names[i], j);

                if (SecurePlayerPrefs.HasKey(key))
                {
                    this.EquipedTunningParts[(VehicleUpgradeManager.Vehicle)i][j] = (TuningPartType)SecurePlayerPrefs.GetInt(key); 
                }
            }
        }
    }

    /// <summary>
    /// Loads table for vehicle name from SPP;
    /// </summary>
    public List<TuningPart> Load(string vehicleName)
    {
        List<TuningPart> result = new List<TuningPart>();

        // Each index is cast back to TuningPartType, and CreatePart finds its settings with First,
        // which throws when a type has no settings entry, so every type needs one.
        string[] names = System.Enum.GetNames(typeof(TuningPartType));

        for (int i = 0; i < names.Length; i++)
        {
            int level = SecurePlayerPrefs.GetInt(string.Format("{0}:{1}:level", vehicleName, names[i]));
            int pieces = SecurePlayerPrefs.GetInt(string.Format("{0}:{1}:pieces", vehicleName, names[i]));

            // The Yugo gets every part at level 1 when none is stored; the raised level is not
            // written back, so it is applied again on each load.
            if (vehicleName == VehicleUpgradeManager.Vehicle.Yugo.ToString() && level == 0)
            {
                level = 1;
            }

            result.Add(CreatePart((TuningPartType)i, level, pieces));
        }

        return result;
    }

    /// <summary>
    /// Creates TuningPart instance with values initialiezd from settings
    /// </summary>
    public TuningPart CreatePart(TuningPartType type, int level, int pieces)
    {
        TuningPart result = new TuningPart();

        result.Type = type;
        var source = TuningPartSettings.First(x => x.Type == type).Settings;
        result.MaxLevel = source.Count;
        result.Level = level;
        result.Pieces = pieces;

        result.Values = new List<TuningPartValue>();
        if (level > 0)
        {
            // The part shares this values list with the settings element instead of copying it;
            // e.g. a level 2 FumeBoost takes source[1], which is Boost 200.
            result.Values = source[level - 1].Values;
        }
        else
        {
            // A locked part gets each value type of the first level set to 1, a neutral
            // multiplier, so a level 0 FumeBoost would leave bonusBoost unchanged.
            foreach (var v in source[0].Values)
            {
                result.Values.Add(new TuningPartValue() { Type = v.Type, Value = 1f });
            }
        }

        return result;
    }

    /// <summary>
    /// Checks whether vehicle is started or ended and if so, calls coresponding handlers;
    /// </summary>
    private void Update ()
    {
        // The vehicle is looked up by tag every frame; with no vehicle or no VehicleController,
        // nothing changes.
        var vehicleObject = GameObject.FindGameObjectWithTag("Vehicle");
        if (vehicleObject == null)
            return;

        VehicleController controller = vehicleObject.GetComponent<VehicleController>();
        if (controller != null)
        {
            if (hasGameStarted)
            {
                // A change from true to false runs OnLevelExit, and a change from false to true
                // runs OnLevelStart.
                if (!controller.hasGameStarted)
                {
                    hasGameStarted = false;
                    OnLevelExit();
                }
            }
            else
            {
                if (controller.hasGameStarted)
                {
                    hasGameStarted = true;
                    OnLevelStart();
                }
            }
        }
    }


    /// <summary>
    /// Sets active vehicle and instantiates all appropriate parts on it
    /// </summary>
    public void OnVehicleChanged()
    {
        // The selected vehicle index is cast straight to the Vehicle enum, and each slot is
        // re-equipped with its stored type, which writes the same value back to SecurePlayerPrefs.
        vehicle = (VehicleUpgradeManager.Vehicle)GamePreferences.Instance.GetSelectedVehicleIndex();

        for (int i = 0; i < EquipmentSlotCount; i++)
        {
            var part = EquipedTunningParts[vehicle][i];
            Equip(i, part);
        }
    }

    /// <summary>
    /// Upgrades part level if possible and updates mechanics values;
    /// </summary>
    public void Upgrade(TuningPart part)
    {
        if (part.Level < part.MaxLevel)
        {
            // Settings[Level] is the step into the next level; e.g. a level 1 FumeBoost reads
            // element 1, which costs 1 coin and leads to Boost 200.
            var next = TuningPartSettings.First(x => x.Type == part.Type).Settings[part.Level];

            //requirements - pieses, price
            if (part.Pieces >= next.Pieces)
            {
                // Coins are spent only after the pieces check passes, and level, pieces and values
                // change only when the purchase succeeds.
                if (CoinCounter.instance.CoinPurchase(next.Cost))
                {
                    part.Level++;
                    part.Pieces -= next.Pieces;
                    part.Values = next.Values;

                    string vehicleName = System.Enum.GetName(typeof(VehicleUpgradeManager.Vehicle), vehicle);
                    // string.Format writes the enum's name, which matches the names Load reads
                    // from Enum.GetNames.
                    SecurePlayerPrefs.SetInt(string.Format("{0}:{1}:level", vehicleName, part.Type), part.Level);
                    SecurePlayerPrefs.SetInt(string.Format("{0}:{1}:pieces", vehicleName, part.Type), part.Pieces);
                }
            }
        }
    }

    public void Equip(int slot, TuningPartType? type)
    {
        EquipedTunningParts[vehicle][slot] = type;

        string key = string.Format("{0}:equiped:{1}", System.Enum.GetName(typeof(VehicleUpgradeManager.Vehicle), vehicle), slot);
        // A null type deletes the key, so Awake reloads the slot as empty.
        if (type != null)
        {
            SecurePlayerPrefs.SetInt(key, (int)type.Value);
        }
        else if (SecurePlayerPrefs.HasKey(key))
        {
            SecurePlayerPrefs.DeleteKey(key);
        }
    }


    public void OnLevelStart()
    {
        // Here the active vehicle comes from the spawned vehicle's VehicleUpgradeManager, not from
        // the garage selection.
        vehicle = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleUpgradeManager>().vehicle;

        for (int i = 0; i < EquipmentSlotCount; i++)
        {
            var part = EquipedTunningParts[vehicle][i];
            if (part != null)
                AttachHandlers(part.Value);
        }
    }

    public void OnLevelExit()
    {
        // Uses the vehicle and the fuelController captured at level start, so OnLevelStart must
        // have run first.
        for (int i = 0; i < EquipmentSlotCount; i++)
        {
            if (EquipedTunningParts[vehicle][i] != null)
                DetachHandlers(EquipedTunningParts[vehicle][i].Value);
        }
    }

    private void FumeBoost(bool lowFuelState)
    {
        print("FUME BOOST!!!!!!!!");
        var vehicleController = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleController>();

        // The nullable slot entries are compared with the type, so empty slots never match.
        if (!EquipedTunningParts[vehicle].Contains(TuningPartType.FumeBoost))
        {
            Debug.LogError("fume boost not equiped");
            return;
        }

        var part = AvailableTunningParts[vehicle].First(x => x.Type == TuningPartType.FumeBoost);

        // Entering low fuel multiplies bonusBoost by the part's Boost, and leaving it divides by
        // the same value, so a pair restores the start; e.g. 1 × 150 = 150, then 150 / 150 = 1.
        if (lowFuelState)
        {
            vehicleController.bonusBoost *= part.Values.First(x => x.Type == TuningPartValueType.Boost).Value;

            print("boost: " + vehicleController.bonusBoost);
        }
        else
        {
            vehicleController.bonusBoost /= part.Values.First(x => x.Type == TuningPartValueType.Boost).Value;

            print("boost: " + vehicleController.bonusBoost);
        }
    }


    #region effects

    #region handlers
    /// <summary>
    /// Looks up the fuel controller on each call and keeps it in a field, because DetachHandlers
    /// unsubscribes from that same controller; only FumeBoost subscribes a handler, and the other
    /// types fall through to default.
    /// </summary>
    private void AttachHandlers(TuningPartType type)
    {
        // get changeable gameobject
        fuelController = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<VehicleFuelController>();

        switch (type)
        {
            case TuningPartType.FumeBoost:
                {
                    #region event +-
                    print("attach fume boost");
                    fuelController.LowFuelStateChanged += FumeBoost;
                    #endregion
                    break;
                }
            case TuningPartType.LaceAccelerator:
            case TuningPartType.CarbonSpoiler:
            case TuningPartType.RacingShocks:
            case TuningPartType.MulticylinderRods:
            case TuningPartType.LightweightRims:
            case TuningPartType.RacingSuspension:
            case TuningPartType.CarburetorMaster:
            case TuningPartType.RearAdjust:
            case TuningPartType.FrontalPads:
            case TuningPartType.BonusJump:
            case TuningPartType.ChassisInsurance:
            default:
                break;
        }
    }


    private void DetachHandlers(TuningPartType type)
    {
        switch (type)
        {
            case TuningPartType.FumeBoost:
                {
                    #region event +-
                    print("detach fume boost");
                    fuelController.LowFuelStateChanged -= FumeBoost;
                    #endregion
                    break;
                }
            case TuningPartType.LaceAccelerator:
            case TuningPartType.CarbonSpoiler:
            case TuningPartType.RacingShocks:
            case TuningPartType.MulticylinderRods:
            case TuningPartType.LightweightRims:
            case TuningPartType.RacingSuspension:
            case TuningPartType.CarburetorMaster:
            case TuningPartType.RearAdjust:
            case TuningPartType.FrontalPads:
            case TuningPartType.BonusJump:
            case TuningPartType.ChassisInsurance:
            default:
                break;
        }
    }
    #endregion
    #endregion
}

/// <summary>
/// Kinds of value a part level can carry; Boost is the only one, and FumeBoost reads it.
/// </summary>
public enum TuningPartValueType
{
    Boost,

}
