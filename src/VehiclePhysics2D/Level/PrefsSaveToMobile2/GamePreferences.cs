/*
 * Keeps the player's saved game state in two places: SecurePlayerPrefs on the device, and
 * CurrentPreferenceObj, a JSON object that SaveDataToCloud sends as the "Details" attribute of a
 * GameSparks "SavePlayerGameData" event. Most setters write a value to both stores. Most getters
 * read SecurePlayerPrefs and fall back to the JSON object only when the local key is absent, so
 * values placed in CurrentPreferenceObj can stand in for missing local data. Keys are the string
 * constants below, often with a vehicle, level, scene or item id appended. Callers reach the
 * component through the lazily found Instance, which runs Initialize once before first use.
 */
using System;
using SecPlayerPrefs;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using SimpleJson2;

public class GamePreferences : MonoBehaviour {
    
    /// <summary>
    /// Storage keys shared by both stores. Many are prefixes, so a getter and its setter must
    /// append the same suffix in the same order (for example LEVEL_VEHICLE_BEST + level +
    /// vehicleId) or they address different entries. Changing any literal here orphans values
    /// already saved under the old string. The fields are static but not readonly, so reassigning
    /// one at runtime moves every later read and write to a new key.
    /// </summary>
    public static string COINS					= "coins";
    public static string GEMS					= "gems";
    public static string TICKETS				= "tickets";
    public static string TICKETS_TIME_STAMP     = "tickets_time_stamp";
    public static string DOUBLE_TICKETS_TIME_STAMP = "double_tickets_time_stamp";
    public static string VIP_DOUBLE_TICKETS_TIME_STAMP = "vip_double_tickets_time_stamp";
    public static string ADS_REMOVED			= "ads_removed";
    public static string VIP_SUBSCRIPTION       = "vip_subscritption";
    public static string DRIVER_NAME			= "driver_name";
    public static string CHEST_SLOT_META		= "chest_slot_meta";

    public static string SPECIAL_OFFER_INDEX    = "special_offer_index";
    public static string SPECIAL_OFFER_STAMP    = "special_offer_stamp";
    public static string FREE_CHEST_TIME_STAMP  = "free_chest_time_stamp";
    public static string VIP_CHEST_TIME_STAMP   = "vip_chest_time_stamp";

    public static string TOTAL_GEMS_PURCHASED   = "total_gems_purchased";
    public static string TOTAL_COINS_CONVERTED  = "total_coins_converted";
    public static string TOTAL_COINS_COLLECTED  = "total_coins_collected";
    public static string TOTAL_COINS_TRICKS     = "total_coins_tricks";

    public static string FIRST_LAUNCH           = "first_launch";
    public static string SOUND_TOGGLE			= "sound_toggle";
    public static string MUSIC_TOGGLE			= "music_toggle";
    public static string GAME_RATED             = "game_rated";
    public static string FPS_TOGGLE             = "fps_toggle";

    /// <summary>
    /// In-memory mirror of saved values, serialized whole by SaveDataToCloud. It starts empty and
    /// is public, so the getters' fallback branches only matter once other code has put entries in
    /// it. Setters use a ContainsKey check to choose Add for a new key and the indexer for an
    /// existing one, since Add on a key that is already present would throw.
    /// </summary>
    public SimpleJson2.JsonObject CurrentPreferenceObj = new SimpleJson2.JsonObject();

    public static string SELECTED_VEHICLE		= "selected_vehicle";
    public static string VEHICLE_PURCHASED		= "vehicle_purchased";
    public static string ENGINE_UPGRADE_LEVEL	= "engine_upgrade_level";
    public static string TIRE_UPGRADE_LEVEL		= "tire_upgrade_level";
    public static string SUSPENSION_UPGRADE_LEVEL	= "suspension_upgrade_level";
    public static string AWD_UPGRADE_LEVEL		= "awd_upgrade_level";
    public static string GEARBOX_UPGRADE_LEVEL	= "gearbox_upgrade_level";
    public static string BALANCE_UPGRADE_LEVEL	= "balance_upgrade_level";
    public static string TURBO_UPGRADE_LEVEL	= "turbo_upgrade_level";
    public static string FUEL_UPGRADE_LEVEL		= "fuel_upgrade_level";
    public static string COSTUME_UNLOCKED       = "costume_unlocked";
    public static string EQUIPED_COSTUME_HAT    = "equiped_costume_hat";
    public static string EQUIPED_COSTUME_HEAD   = "equiped_costume_head";
    public static string EQUIPED_COSTUME_TOP    = "equiped_costume_top";
    public static string EQUIPED_COSTUME_BOTTOM = "equiped_costume_bottom";
    public static string EQUIPED_COSTUME_PROP   = "equiped_costume_prop";
    public static string VEHICLE_PAINT_JOB_UNLOCKED  = "vehicle_paint_job_unlocked";
    public static string SELECTED_VEHICLE_PAINT_JOB  = "selected_vehicle_paint_job";
    public static string VEHICLE_WHEEL_UNLOCKED  = "vehicle_wheel_unlocked";
    public static string SELECTED_VEHICLE_WHEEL  = "selected_vehicle_wheel";
    public static string LEVEL_PERSONAL_BEST	= "level_personal_best";
    public static string LEVEL_VEHICLE_BEST		= "level_vehicle_best";
    public static string TOTAL_DISTANCE			= "total_distance";
    public static string AIR_TRICK              = "air_trick";
    public static string WHEELIE_TRICK          = "wheelie_trick";
    public static string FRONT_FLIP_TRICK       = "front_flip_trick";
    public static string BACK_FLIP_TRICK        = "back_flip_trick";

    public static string COIN_BAG_COLLECTED		= "coin_bag_collected";

    public static string LEVEL_UNLOCKED         = "level_unlocked";

    [HideInInspector]
	public int LeaderboardPosition;

	[HideInInspector]
	public string PlayerCountry;

	/// <summary>
	/// Read only inside Initialize, so while ticked it wipes local SecurePlayerPrefs on the first
	/// Instance access of every run. CurrentPreferenceObj is left as it is.
	/// </summary>
	[Tooltip ("Clears all saved preferences right after launching the game. Disable and restart the game.") ]
	public bool clearPreferences;

	/// <summary>
	/// When ticked, Initialize writes coinsTest, gemsTest and ticketsTest over the saved values but
	/// adds distanceTest to the total distance, so the distance grows by that amount on every
	/// launch instead of being set.
	/// </summary>
	[Tooltip ("If enabled, it will override the saved values for all of the fields below.") ]
	public bool isTesting;
	public int coinsTest;
	public int gemsTest;
	public int ticketsTest;
	public int distanceTest;


	/// <summary>
	/// Cached component behind Instance; null until the first read.
	/// </summary>
	static GamePreferences instance;

    /// <summary>
    /// Lazy lookup that requires a GameObject tagged GameStateManager carrying this component in
    /// the loaded scene. Initialize runs at that first access rather than at scene load, so
    /// clearPreferences and isTesting take effect whenever some caller first touches Instance.
    /// </summary>
    public static GamePreferences Instance
    {
        get
        {
            if (instance == null)
            {
                // If the cached component has been destroyed, Unity's overloaded equality makes
                // instance compare equal to null, so this lookup runs again and Initialize is
                // repeated on the new component.
                instance = GameObject.FindGameObjectWithTag("GameStateManager").GetComponent<GamePreferences>();
                instance.Initialize();
            }
            return instance;
        }
    }

	/// <summary>
	/// Public, so calling it again reapplies the wipe and the test values. Order matters: the wipe
	/// runs first, so with both flags ticked the test values are the only economy values left
	/// locally.
	/// </summary>
	public void Initialize ()
	{
        if (clearPreferences)
        {
            // Save persists the deletion right away instead of waiting for a later save.
            SecurePlayerPrefs.DeleteAll();
            SecurePlayerPrefs.Save();
            
        }

		if (isTesting) {
			SetCoins (coinsTest);
			SetGems (gemsTest);
			SetTickets (ticketsTest);
			// Example: a stored total of 500 with distanceTest 100 becomes 600 on this launch and
			// 700 on the next, because AddTotalDistance accumulates.
			AddTotalDistance (distanceTest);
		}
	}

    /// <summary>
    /// Sends a snapshot of CurrentPreferenceObj as one JSON string, so only values mirrored into it
    /// reach the server. The music, sound and FPS toggles, the driver name and the first-launch
    /// flag are written only to SecurePlayerPrefs and never travel with it. The request is
    /// asynchronous; on error the callback just prints the error JSON, and nothing is retried.
    /// </summary>
    public void SaveDataToCloud()
    {
        new LogEventRequest().SetEventKey("SavePlayerGameData").SetEventAttribute("Details", CurrentPreferenceObj.ToString()).Send((response) => {

            if (response.HasErrors)
            {
                print(response.Errors.JSON);
            }
        });
    }

    /// <summary>
    /// Sends the VIP status with SetDurable(true). Only when the response has no errors does it
    /// call SaveDataToCloud, so a fresh snapshot follows a status change the server accepted. Both
    /// outcomes are written with Debug.LogError.
    /// </summary>
    public void SetVIPStatus(string status)
    {
        new LogEventRequest().SetEventKey("SetPlayerVipStatus").SetEventAttribute("Status", status).SetDurable(true).Send((response) => {

            if (response.HasErrors)
            {
                Debug.LogError(response.Errors.JSON);
            }
            else
            {
                Debug.LogError(response.JSONString);

                SaveDataToCloud();
            }
        });
    }


    #region Special Offer
    /// <summary>
    /// Shows the lookup order most getters here share. The local key wins whenever it exists, even
    /// if it holds an empty string. The JSON copy is used only when the local key is missing. With
    /// neither present, the result is whatever SecurePlayerPrefs.GetString returns for an absent
    /// key.
    /// </summary>
    public string GetVipDoubleTicketsTimeStamp()
    {
        // The cast requires the JSON entry to be a string; any other stored type throws
        // InvalidCastException.
        if (!SecurePlayerPrefs.HasKey(VIP_DOUBLE_TICKETS_TIME_STAMP) && CurrentPreferenceObj.ContainsKey(VIP_DOUBLE_TICKETS_TIME_STAMP))
        { return (string)CurrentPreferenceObj[VIP_DOUBLE_TICKETS_TIME_STAMP]; }
        
            return SecurePlayerPrefs.GetString(VIP_DOUBLE_TICKETS_TIME_STAMP);

    }

    /// <summary>
    /// Writes locally first, then updates the mirror. Nothing reaches the server until
    /// SaveDataToCloud runs. The stamp is stored exactly as given, with no format check, so whoever
    /// later parses it must agree with whoever wrote it on the format.
    /// </summary>
    public void SetVipDoubleTicketsTimeStamp(string timeStamp)
    {
        SecurePlayerPrefs.SetString(VIP_DOUBLE_TICKETS_TIME_STAMP, timeStamp);

        if (!CurrentPreferenceObj.ContainsKey(VIP_DOUBLE_TICKETS_TIME_STAMP))
        {
            CurrentPreferenceObj.Add(VIP_DOUBLE_TICKETS_TIME_STAMP, timeStamp);
        }
        else
        {
            CurrentPreferenceObj[VIP_DOUBLE_TICKETS_TIME_STAMP] = timeStamp;
        }
    }

    /// <summary>
    /// Same local-first, mirror-fallback lookup as the VIP variant, under a separate key, so the
    /// two stamps are tracked independently.
    /// </summary>
    public string GetDoubleTicketsTimeStamp()
    {
        if (!SecurePlayerPrefs.HasKey(DOUBLE_TICKETS_TIME_STAMP) && CurrentPreferenceObj.ContainsKey(DOUBLE_TICKETS_TIME_STAMP))
        { return (string)CurrentPreferenceObj[DOUBLE_TICKETS_TIME_STAMP]; }
        
            return SecurePlayerPrefs.GetString(DOUBLE_TICKETS_TIME_STAMP);
        
    }

    /// <summary>
    /// Stores the caller's string unchanged in both stores.
    /// </summary>
    public void SetDoubleTicketsTimeStamp(string timeStamp)
    {
        SecurePlayerPrefs.SetString(DOUBLE_TICKETS_TIME_STAMP, timeStamp);

        if (!CurrentPreferenceObj.ContainsKey(DOUBLE_TICKETS_TIME_STAMP))
        {
            CurrentPreferenceObj.Add(DOUBLE_TICKETS_TIME_STAMP, timeStamp);
        }
        else
        {
            CurrentPreferenceObj[DOUBLE_TICKETS_TIME_STAMP] = timeStamp;
        }
    }



    /// <summary>
    /// Returns the raw stored string; interpreting it as a time is up to the caller.
    /// </summary>
    public string GetFreeChestTimeStamp()
    {
        if (!SecurePlayerPrefs.HasKey(FREE_CHEST_TIME_STAMP) && CurrentPreferenceObj.ContainsKey(FREE_CHEST_TIME_STAMP))
        { return (string)CurrentPreferenceObj[FREE_CHEST_TIME_STAMP]; }
        
            return SecurePlayerPrefs.GetString(FREE_CHEST_TIME_STAMP);
     
    }

    /// <summary>
    /// Same two-store write as the other stamp setters.
    /// </summary>
    public void SetFreeChestTimeStamp(string timeStamp)
    {
        SecurePlayerPrefs.SetString(FREE_CHEST_TIME_STAMP, timeStamp);

        if (!CurrentPreferenceObj.ContainsKey(FREE_CHEST_TIME_STAMP))
        {
            CurrentPreferenceObj.Add(FREE_CHEST_TIME_STAMP, timeStamp);
        }
        else
        {
            CurrentPreferenceObj[FREE_CHEST_TIME_STAMP] = timeStamp;
        }
    }
    
    /// <summary>
    /// Same lookup as the free-chest stamp but under its own key, so the two chest timers never
    /// share a value.
    /// </summary>
    public string GetVipChestTimeStamp()
    {
    
        if (!SecurePlayerPrefs.HasKey(VIP_CHEST_TIME_STAMP) && CurrentPreferenceObj.ContainsKey(VIP_CHEST_TIME_STAMP))
        { return (string)CurrentPreferenceObj[VIP_CHEST_TIME_STAMP]; }
        
            return SecurePlayerPrefs.GetString(VIP_CHEST_TIME_STAMP);
        
    }

    /// <summary>
    /// Overwrites any earlier VIP chest stamp in both stores.
    /// </summary>
    public void SetVipChestTimeStamp(string timeStamp)
    {
        SecurePlayerPrefs.SetString(VIP_CHEST_TIME_STAMP, timeStamp);

        if (!CurrentPreferenceObj.ContainsKey(VIP_CHEST_TIME_STAMP))
        {
            CurrentPreferenceObj.Add(VIP_CHEST_TIME_STAMP, timeStamp);
        }
        else
        {
            CurrentPreferenceObj[VIP_CHEST_TIME_STAMP] = timeStamp;
        }
    }

    /// <summary>
    /// The offer string itself is the key, with no prefix. An offer name equal to any other key
    /// used here would overwrite that entry in both stores. The flag can only be set to true here.
    /// </summary>
    public void SetSpecialOfferPurchased(string offer)
    {
        SecurePlayerPrefs.SetBool(offer, true);

        if (!CurrentPreferenceObj.ContainsKey(offer))
        {
            CurrentPreferenceObj.Add(offer, true);
        }
        else
        {
            CurrentPreferenceObj[offer] = true;
        }
    }

    /// <summary>
    /// The JSON branch casts with (bool), so the mirrored entry must be a boolean.
    /// </summary>
    public bool IsSpecialOfferPurchased(string offer)
    {
        if (!SecurePlayerPrefs.HasKey(offer) && CurrentPreferenceObj.ContainsKey(offer))
        { return (bool)CurrentPreferenceObj[offer]; }
       
            return SecurePlayerPrefs.GetBool(offer);
      
    }

    /// <summary>
    /// Stores the index as given, with no range check against how many offers exist.
    /// </summary>
    public void SetSpecialOfferIndex(int index)
    {
        SecurePlayerPrefs.SetInt(SPECIAL_OFFER_INDEX, index);

        if (!CurrentPreferenceObj.ContainsKey(SPECIAL_OFFER_INDEX))
        {
            CurrentPreferenceObj.Add(SPECIAL_OFFER_INDEX, index);
        }
        else
        {
            CurrentPreferenceObj[SPECIAL_OFFER_INDEX] = index;
        }
    }

    /// <summary>
    /// defaultValue is used only when neither store has the key. Convert.ToInt32 accepts the int
    /// the setter stores as well as other numeric types a parsed JSON object may hold. Example: a
    /// mirrored value of 3 returns 3.
    /// </summary>
    public int GetSpecialOfferIndex(int defaultValue)
    {
        if (!SecurePlayerPrefs.HasKey(SPECIAL_OFFER_INDEX) && CurrentPreferenceObj.ContainsKey(SPECIAL_OFFER_INDEX))
        { return Convert.ToInt32(CurrentPreferenceObj[SPECIAL_OFFER_INDEX]); }
        
            return SecurePlayerPrefs.GetInt(SPECIAL_OFFER_INDEX, defaultValue);
       
    }

    /// <summary>
    /// Setter used both by callers and by the getter below when it has to create a stamp.
    /// </summary>
    public void SetSpecialOfferTimeStamp(string stamp)
    {
        SecurePlayerPrefs.SetString(SPECIAL_OFFER_STAMP, stamp);

        if (!CurrentPreferenceObj.ContainsKey(SPECIAL_OFFER_STAMP))
        {
            CurrentPreferenceObj.Add(SPECIAL_OFFER_STAMP, stamp);
        }
        else
        {
            CurrentPreferenceObj[SPECIAL_OFFER_STAMP] = stamp;
        }
    }

    /// <summary>
    /// Unlike the other stamp getters, this one does not hand back an empty value. When the store
    /// it consults holds null or an empty string, it saves the current time through
    /// SetSpecialOfferTimeStamp, which writes both stores, and returns that time. The first read
    /// therefore starts the offer clock.
    /// </summary>
    public string GetSpecialOfferTimeStamp()
    {
        if (!SecurePlayerPrefs.HasKey(SPECIAL_OFFER_STAMP) && CurrentPreferenceObj.ContainsKey(SPECIAL_OFFER_STAMP))
        {
            string t = (string)CurrentPreferenceObj[SPECIAL_OFFER_STAMP];
            if (string.IsNullOrEmpty(t))
            {
                SetSpecialOfferTimeStamp(DateTime.Now.ToString());
                return DateTime.Now.ToString();
            }
            else
            {
                return (string)CurrentPreferenceObj[SPECIAL_OFFER_STAMP];
            }
        }
        else
        {
            // Reached when the local key exists, or when neither store has it. In the second case
            // GetString yields nothing usable and the stamp is created here.
            string t = SecurePlayerPrefs.GetString(SPECIAL_OFFER_STAMP); ;
            if (string.IsNullOrEmpty(t))
            {
                SetSpecialOfferTimeStamp(DateTime.Now.ToString());
                return DateTime.Now.ToString();
            }
            else
            {
                return SecurePlayerPrefs.GetString(SPECIAL_OFFER_STAMP);
            }
        }
        
    }
    #endregion

    #region LEVEL PROGRESSION UNLOCKED

    /// <summary>
    /// The level tag alone is the key, so it must not collide with any other key string saved in
    /// these stores.
    /// </summary>
    public bool GetLevelUnlocked(string levelTag)
    {
        if (!SecurePlayerPrefs.HasKey(levelTag) && CurrentPreferenceObj.ContainsKey(levelTag))
        { return (bool)CurrentPreferenceObj[levelTag]; }
        
            return SecurePlayerPrefs.GetBool(levelTag);
    }

    /// <summary>
    /// One-way: nothing here sets a level back to locked.
    /// </summary>
    public void SetLevelUnlocked(string levelTag)
    {
        SecurePlayerPrefs.SetBool(levelTag, true);

        if (!CurrentPreferenceObj.ContainsKey(levelTag))
        {
            CurrentPreferenceObj.Add(levelTag, true);
        }
        else
        {
            CurrentPreferenceObj[levelTag] = true;
        }

    }

    #endregion

    #region PAINT JOBS UNLOCKED

    /// <summary>
    /// The key is VEHICLE_PAINT_JOB_UNLOCKED followed by id after ConvertToUnderscores, so unlock
    /// state is keyed by the paint-job id alone.
    /// </summary>
    public bool IsVehiclePaintJobUnlocked(string vehicleId, string id)
    {
        if (!SecurePlayerPrefs.HasKey(VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores()) && CurrentPreferenceObj.ContainsKey(VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores()))
        { return (bool)CurrentPreferenceObj[VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores()]; }
        
            return SecurePlayerPrefs.GetBool(VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores());
        
    }

    /// <summary>
    /// Builds the key with the same conversion as the check above, so both address one entry.
    /// </summary>
    public void SetVehiclePaintJobUnlocked(string vehicleId, string id)
    {
        SecurePlayerPrefs.SetBool(VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores(), true);

        if (!CurrentPreferenceObj.ContainsKey(VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores()))
        {
            CurrentPreferenceObj.Add(VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores(), true);
        }
        else
        {
            CurrentPreferenceObj[VEHICLE_PAINT_JOB_UNLOCKED + id.ConvertToUnderscores()] = true;
        }

    }

    /// <summary>
    /// The key appends vehicleId unconverted, while the stored value is the converted id from the
    /// setter. A caller comparing the result with a raw id must convert that id first.
    /// VehiclePaintJobs.defaultPaintJob is returned only when neither store has an entry.
    /// </summary>
    public string GetSelectedVehiclePaintJob(string vehicleId)
    {
        if (!SecurePlayerPrefs.HasKey(SELECTED_VEHICLE_PAINT_JOB + vehicleId) && CurrentPreferenceObj.ContainsKey(SELECTED_VEHICLE_PAINT_JOB + vehicleId))
        { return (string)CurrentPreferenceObj[SELECTED_VEHICLE_PAINT_JOB + vehicleId]; }
        
            return SecurePlayerPrefs.GetString(SELECTED_VEHICLE_PAINT_JOB + vehicleId, VehiclePaintJobs.defaultPaintJob);
      
    }

    /// <summary>
    /// The selection is per vehicle, while unlock flags are per paint-job id.
    /// </summary>
    public void SetSelectedVehiclePaintJob(string vehicleId, string id)
    {
        SecurePlayerPrefs.SetString(SELECTED_VEHICLE_PAINT_JOB + vehicleId, id.ConvertToUnderscores());
        if (!CurrentPreferenceObj.ContainsKey(SELECTED_VEHICLE_PAINT_JOB + vehicleId))
        {
            CurrentPreferenceObj.Add(SELECTED_VEHICLE_PAINT_JOB + vehicleId, id.ConvertToUnderscores());
        }
        else
        {
            CurrentPreferenceObj[SELECTED_VEHICLE_PAINT_JOB + vehicleId] = id.ConvertToUnderscores();
        }

    }

    #endregion

    #region WHEELS UNLOCKED

    /// <summary>
    /// Keyed like paint jobs: VEHICLE_WHEEL_UNLOCKED plus the converted wheel id.
    /// </summary>
    public bool IsVehicleWheelUnlocked(string vehicleId, string id)
    {
        if (!SecurePlayerPrefs.HasKey(VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores()) && CurrentPreferenceObj.ContainsKey(VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores()))
        { return (bool)CurrentPreferenceObj[VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores()]; }
        
            return SecurePlayerPrefs.GetBool(VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores());
      
    }

    /// <summary>
    /// One-way unlock that writes true to both stores.
    /// </summary>
    public void SetVehicleWheelUnlocked(string vehicleId, string id)
    {
        SecurePlayerPrefs.SetBool(VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores(), true);

        if (!CurrentPreferenceObj.ContainsKey(VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores()))
        {
            CurrentPreferenceObj.Add(VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores(), true);
        }
        else
        {
            CurrentPreferenceObj[VEHICLE_WHEEL_UNLOCKED + id.ConvertToUnderscores()] = true;
        }
    }

    /// <summary>
    /// Returns the underscore form stored by SetSelectedVehicleWheel. It falls back to
    /// VehicleWheels.defaultWheel when neither store has an entry for this vehicle.
    /// </summary>
    public string GetSelectedVehicleWheel(string vehicleId)
    {
        if (!SecurePlayerPrefs.HasKey(SELECTED_VEHICLE_WHEEL + vehicleId) && CurrentPreferenceObj.ContainsKey(SELECTED_VEHICLE_WHEEL + vehicleId))
        { return (string)CurrentPreferenceObj[SELECTED_VEHICLE_WHEEL + vehicleId]; }
        
            return SecurePlayerPrefs.GetString(SELECTED_VEHICLE_WHEEL + vehicleId, VehicleWheels.defaultWheel);

    }

    /// <summary>
    /// The vehicle id is used as given in the key, and only the wheel id is converted.
    /// </summary>
    public void SetSelectedVehicleWheel(string vehicleId, string id)
    {
        SecurePlayerPrefs.SetString(SELECTED_VEHICLE_WHEEL + vehicleId, id.ConvertToUnderscores());

        if (!CurrentPreferenceObj.ContainsKey(SELECTED_VEHICLE_WHEEL + vehicleId))
        {
            CurrentPreferenceObj.Add(SELECTED_VEHICLE_WHEEL + vehicleId, id.ConvertToUnderscores());
        }
        else
        {
            CurrentPreferenceObj[SELECTED_VEHICLE_WHEEL + vehicleId] = id.ConvertToUnderscores();
        }
    }

    #endregion

    #region COSTUMES UNLOCKED
    /// <summary>
    /// Default costumes always count as unlocked: when the tag equals
    /// PlayerCustomizations.defaultCostumeName, or the rarity is DEFAULT, both branches return true
    /// without reading the stored flag. Otherwise the key is COSTUME_UNLOCKED + tag + converted
    /// part. The tag is not converted, so SetCostumePartUnlocked must receive the same string as
    /// _CostumeTag for the flag to be found.
    /// </summary>
    public bool IsCostumePartUnlocked(PlayerCostumeSetting costume, string part)
    {
        if (!SecurePlayerPrefs.HasKey(COSTUME_UNLOCKED + costume._CostumeTag + part.ConvertToUnderscores()) && CurrentPreferenceObj.ContainsKey(COSTUME_UNLOCKED + costume._CostumeTag + part.ConvertToUnderscores()))
        { if (costume._CostumeTag.Equals(PlayerCustomizations.defaultCostumeName) || costume._CostumeRarity == ItemRarity.DEFAULT) { return true; } else { return (bool)CurrentPreferenceObj[COSTUME_UNLOCKED + costume._CostumeTag + part.ConvertToUnderscores()]; } }
        
            if (costume._CostumeTag.Equals(PlayerCustomizations.defaultCostumeName) || costume._CostumeRarity == ItemRarity.DEFAULT) { return true; } else { return SecurePlayerPrefs.GetBool(COSTUME_UNLOCKED + costume._CostumeTag + part.ConvertToUnderscores()); }
  
    }

    /// <summary>
    /// Takes the costume as a plain string, unlike the check above, which takes a
    /// PlayerCostumeSetting. Pass that object's _CostumeTag here.
    /// </summary>
    public void SetCostumePartUnlocked(string costume, string part)
    {
        SecurePlayerPrefs.SetBool(COSTUME_UNLOCKED + costume + part.ConvertToUnderscores(), true);

        if (!CurrentPreferenceObj.ContainsKey(COSTUME_UNLOCKED + costume + part.ConvertToUnderscores()))
        {
            CurrentPreferenceObj.Add(COSTUME_UNLOCKED + costume + part.ConvertToUnderscores(), true);
        }
        else
        {
            CurrentPreferenceObj[COSTUME_UNLOCKED + costume + part.ConvertToUnderscores()] = true;
        }
    }

    /// <summary>
    /// The five equipped slots follow one pattern: the value is stored in underscore form and read
    /// back with PlayerCustomizations.defaultCostumeName as the fallback when neither store has the
    /// slot.
    /// </summary>
    public string GetCostumeHat()
    {
        if (!SecurePlayerPrefs.HasKey(EQUIPED_COSTUME_HAT) && CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_HAT))
        { return (string)CurrentPreferenceObj[EQUIPED_COSTUME_HAT]; }
        
            return SecurePlayerPrefs.GetString(EQUIPED_COSTUME_HAT, PlayerCustomizations.defaultCostumeName);

     }

    /// <summary>
    /// Converts before storing in both stores, so GetCostumeHat returns the underscore form.
    /// </summary>
    public void SetCostumeHat(string costume)
    {
        SecurePlayerPrefs.SetString(EQUIPED_COSTUME_HAT, costume.ConvertToUnderscores());

        if (!CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_HAT))
        {
            CurrentPreferenceObj.Add(EQUIPED_COSTUME_HAT, costume.ConvertToUnderscores());
        }
        else
        {
            CurrentPreferenceObj[EQUIPED_COSTUME_HAT] = costume.ConvertToUnderscores();
        }
    }

    /// <summary>
    /// Same fallback rule as the hat slot, under the head key.
    /// </summary>
    public string GetCostumeHead()
    {
        if (!SecurePlayerPrefs.HasKey(EQUIPED_COSTUME_HEAD) && CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_HEAD))
        { return (string)CurrentPreferenceObj[EQUIPED_COSTUME_HEAD]; }
        
            return SecurePlayerPrefs.GetString(EQUIPED_COSTUME_HEAD, PlayerCustomizations.defaultCostumeName);

    }

    /// <summary>
    /// Stores the converted name; callers comparing it with raw names must convert them first.
    /// </summary>
    public void SetCostumeHead(string costume)
    {
        SecurePlayerPrefs.SetString(EQUIPED_COSTUME_HEAD, costume.ConvertToUnderscores());

        if (!CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_HEAD))
        {
            CurrentPreferenceObj.Add(EQUIPED_COSTUME_HEAD, costume.ConvertToUnderscores());
        }
        else
        {
            CurrentPreferenceObj[EQUIPED_COSTUME_HEAD] = costume.ConvertToUnderscores();
        }
    }

    /// <summary>
    /// Top slot; default costume name when unset.
    /// </summary>
    public string GetCostumeTop()
    {
        if (!SecurePlayerPrefs.HasKey(EQUIPED_COSTUME_TOP) && CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_TOP))
        { return (string)CurrentPreferenceObj[EQUIPED_COSTUME_TOP]; }
        
            return SecurePlayerPrefs.GetString(EQUIPED_COSTUME_TOP, PlayerCustomizations.defaultCostumeName);

    }

    /// <summary>
    /// Writes the converted costume name to both stores.
    /// </summary>
    public void SetCostumeTop(string costume)
    {
        SecurePlayerPrefs.SetString(EQUIPED_COSTUME_TOP, costume.ConvertToUnderscores());

        if (!CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_TOP))
        {
            CurrentPreferenceObj.Add(EQUIPED_COSTUME_TOP, costume.ConvertToUnderscores());
        }
        else
        {
            CurrentPreferenceObj[EQUIPED_COSTUME_TOP] = costume.ConvertToUnderscores();
        }
    }

    /// <summary>
    /// Bottom slot; default costume name when unset.
    /// </summary>
    public string GetCostumeBottom()
    {
        if (!SecurePlayerPrefs.HasKey(EQUIPED_COSTUME_BOTTOM) && CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_BOTTOM))
        { return (string)CurrentPreferenceObj[EQUIPED_COSTUME_BOTTOM]; }
        
            return SecurePlayerPrefs.GetString(EQUIPED_COSTUME_BOTTOM, PlayerCustomizations.defaultCostumeName);

    }

    /// <summary>
    /// Writes the converted costume name to both stores.
    /// </summary>
    public void SetCostumeBottom(string costume)
    {
        SecurePlayerPrefs.SetString(EQUIPED_COSTUME_BOTTOM, costume.ConvertToUnderscores());

        if (!CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_BOTTOM))
        {
            CurrentPreferenceObj.Add(EQUIPED_COSTUME_BOTTOM, costume.ConvertToUnderscores());
        }
        else
        {
            CurrentPreferenceObj[EQUIPED_COSTUME_BOTTOM] = costume.ConvertToUnderscores();
        }
    }

    /// <summary>
    /// Prop slot; default costume name when unset.
    /// </summary>
    public string GetCostumeProp()
    {
        if (!SecurePlayerPrefs.HasKey(EQUIPED_COSTUME_PROP) && CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_PROP))
        { return (string)CurrentPreferenceObj[EQUIPED_COSTUME_PROP]; }
        
            return SecurePlayerPrefs.GetString(EQUIPED_COSTUME_PROP, PlayerCustomizations.defaultCostumeName);

    }

    /// <summary>
    /// Writes the converted costume name to both stores.
    /// </summary>
    public void SetCostumeProp(string costume)
    {
        SecurePlayerPrefs.SetString(EQUIPED_COSTUME_PROP, costume.ConvertToUnderscores());

        if (!CurrentPreferenceObj.ContainsKey(EQUIPED_COSTUME_PROP))
        {
            CurrentPreferenceObj.Add(EQUIPED_COSTUME_PROP, costume.ConvertToUnderscores());
        }
        else
        {
            CurrentPreferenceObj[EQUIPED_COSTUME_PROP] = costume.ConvertToUnderscores();
        }
    }

    #endregion

    #region GAME MONETISATION PREFERENCES


    /// <summary>
    /// One-way flag: there is no call here that restores ads once this is set.
    /// </summary>
    public void SetAdsRemoved()
    {
        SecurePlayerPrefs.SetBool(ADS_REMOVED, true);

        if (!CurrentPreferenceObj.ContainsKey(ADS_REMOVED))
        {
            CurrentPreferenceObj.Add(ADS_REMOVED, true);
        }
        else
        {
            CurrentPreferenceObj[ADS_REMOVED] = true;
        }
    }

    /// <summary>
    /// (bool) cast on the mirror branch requires a boolean entry.
    /// </summary>
    public bool GetAdsRemoved()
    {
        if (!SecurePlayerPrefs.HasKey(ADS_REMOVED) && CurrentPreferenceObj.ContainsKey(ADS_REMOVED))
        { return (bool)CurrentPreferenceObj[ADS_REMOVED]; }
        
            return SecurePlayerPrefs.GetBool(ADS_REMOVED);
        
    }

    /// <summary>
    /// Reads the balance through GetCoins, so a balance held only in the mirror is carried forward,
    /// then writes the sum to both stores. Negative values subtract: 150 stored and AddCoins(-200)
    /// gives -50. The sum is plain int addition; in C#'s default unchecked context a total past
    /// int.MaxValue wraps to a negative number.
    /// </summary>
    public void AddCoins(int value)
    {
        int totalCoins = GetCoins();
        SecurePlayerPrefs.SetInt(COINS, value + totalCoins);

        if (!CurrentPreferenceObj.ContainsKey(COINS))
        {
            CurrentPreferenceObj.Add(COINS, value + totalCoins);
        }
        else
        {
            CurrentPreferenceObj[COINS] = value + totalCoins;
        }
    }

    /// <summary>
    /// Same read-add-write pattern as AddCoins: 40 gems stored and AddGems(10) leaves 50 in both
    /// stores.
    /// </summary>
    public void AddGems(int value)
    {
        int totalGems = GetGems();
        SecurePlayerPrefs.SetInt(GEMS, value + totalGems);

        if (!CurrentPreferenceObj.ContainsKey(GEMS))
        {
            CurrentPreferenceObj.Add(GEMS, value + totalGems);
        }
        else
        {
            CurrentPreferenceObj[GEMS] = value + totalGems;
        }
    }

    /// <summary>
    /// Convert.ToInt32 accepts the int values the setters store as well as other numeric types a
    /// parsed JSON object may hold.
    /// </summary>
    public int GetCoins()
    {
        if (!SecurePlayerPrefs.HasKey(COINS) && CurrentPreferenceObj.ContainsKey(COINS))
        { return Convert.ToInt32(CurrentPreferenceObj[COINS]); }
        
            return SecurePlayerPrefs.GetInt(COINS);
      
    }

    /// <summary>
    /// Replaces the balance outright; AddCoins is the relative version.
    /// </summary>
    public void SetCoins(int value)
    {
        SecurePlayerPrefs.SetInt(COINS, value);

        if (!CurrentPreferenceObj.ContainsKey(COINS))
        {
            CurrentPreferenceObj.Add(COINS, value);
        }
        else
        {
            CurrentPreferenceObj[COINS] = value;
        }
    }

    /// <summary>
    /// Tickets are a daily allowance, so this getter can also write. On the first read on a later
    /// calendar day than the stored stamp, it sets the stamp to now in both stores, zeroes the
    /// count and returns 0. Example: stamp from 10 March and a read on 11 March return 0 and move
    /// the stamp to 11 March; later reads that day return the stored count.
    /// </summary>
    public int GetTickets()
    {
        if (ShouldResetTickets())
        {
            Debug.Log("The next day has begun since last time collected tickets.");
            SecurePlayerPrefs.SetString(TICKETS_TIME_STAMP, DateTime.Now.ToString());
            CurrentPreferenceObj[TICKETS_TIME_STAMP] = DateTime.Now.ToString();
            SetTickets(0);

            return 0;
        }

        // After the reset check, it uses the usual local-first, mirror-fallback lookup.
        if (!SecurePlayerPrefs.HasKey(TICKETS) && CurrentPreferenceObj.ContainsKey(TICKETS))
        { return Convert.ToInt32(CurrentPreferenceObj[TICKETS]); }

        return SecurePlayerPrefs.GetInt(TICKETS);
    }

    /// <summary>
    /// On a new day the count becomes value rather than being added to yesterday's count. Example:
    /// 3 tickets yesterday and AddTickets(2) today gives 2; the same call on the same day as the
    /// stamp gives 5.
    /// </summary>
    public void AddTickets(int value)
    {
        if (ShouldResetTickets())
        {
            Debug.Log("The next day has begun since last time collected tickets.");
            SecurePlayerPrefs.SetInt(TICKETS, value);

            if (!CurrentPreferenceObj.ContainsKey(TICKETS))
            {
                CurrentPreferenceObj.Add(TICKETS, value);
            }
            else
            {
                CurrentPreferenceObj[TICKETS] = value;
            }
        }
        else
        {
            // GetTickets re-runs ShouldResetTickets, which is false here, and returns the current
            // total. The mirror lines call GetTickets again, which now finds the local key with
            // the new sum, so both stores end equal.
            SecurePlayerPrefs.SetInt(TICKETS, GetTickets() + value);

            if (!CurrentPreferenceObj.ContainsKey(TICKETS))
            {
                CurrentPreferenceObj.Add(TICKETS, GetTickets());
            }
            else
            {
                CurrentPreferenceObj[TICKETS] = GetTickets();
            }
        }

        // Every add moves the stamp to now. The next reset happens on the first read or add on a
        // calendar day after the last add.
        SecurePlayerPrefs.SetString(TICKETS_TIME_STAMP, DateTime.Now.ToString());
        if (!CurrentPreferenceObj.ContainsKey(TICKETS_TIME_STAMP))
        {
            CurrentPreferenceObj.Add(TICKETS_TIME_STAMP, DateTime.Now.ToString());
        }
        else
        {
            CurrentPreferenceObj[TICKETS_TIME_STAMP] = DateTime.Now.ToString();
        }
    }

	/// <summary>
	/// Compares the stored stamp with today by calendar date: true when the stamp's year is
	/// earlier, or its day-of-year is earlier. Example: a stamp of 31 December last year read on 1
	/// January passes on the year test even though its day-of-year is larger. The stamp is read
	/// only from SecurePlayerPrefs. Parsing uses the current culture, the same one
	/// DateTime.Now.ToString() used when writing.
	/// </summary>
	private bool ShouldResetTickets(){
		DateTime previousDateTime = DateTime.Parse(GetTicketTimeStamp());
		if (previousDateTime.Year < DateTime.Now.Year || previousDateTime.DayOfYear < DateTime.Now.DayOfYear) {	
			return true;
		} else {
			return false;
		}
	}

    /// <summary>
    /// Sets the count without touching the stamp, so the daily reset timing is unchanged.
    /// </summary>
    public void SetTickets(int value)
    {
        SecurePlayerPrefs.SetInt(TICKETS, value);

        if (!CurrentPreferenceObj.ContainsKey(TICKETS))
        {
            CurrentPreferenceObj.Add(TICKETS, value);
        }
        else
        {
            CurrentPreferenceObj[TICKETS] = value;
        }
    }

    /// <summary>
    /// Defaults to now when no stamp is stored, so with no stamp ShouldResetTickets compares today
    /// with today and does not reset. Only local storage is consulted.
    /// </summary>
    public string GetTicketTimeStamp()
    {
        return SecurePlayerPrefs.GetString(TICKETS_TIME_STAMP, DateTime.Now.ToString());
    }

    /// <summary>
    /// Same lookup as GetCoins, under the gems key.
    /// </summary>
    public int GetGems()
    {
        if (!SecurePlayerPrefs.HasKey(GEMS) && CurrentPreferenceObj.ContainsKey(GEMS))
        { return Convert.ToInt32(CurrentPreferenceObj[GEMS]); }

        return SecurePlayerPrefs.GetInt(GEMS);
    }

    /// <summary>
    /// Replaces the gem balance outright in both stores.
    /// </summary>
    public void SetGems(int value)
    {
        SecurePlayerPrefs.SetInt(GEMS, value);

        if (!CurrentPreferenceObj.ContainsKey(GEMS))
        {
            CurrentPreferenceObj.Add(GEMS, value);
        }
        else
        {
            CurrentPreferenceObj[GEMS] = value;
        }
    }


	#endregion

	#region VEHICLE UPGRADING & PURCHASING PREFERENCES

	/// <summary>
	/// Stores the index as given, with no check against the vehicle list.
	/// </summary>
	public void SetSelectedVehicleIndex(int index)
    {
        SecurePlayerPrefs.SetInt(SELECTED_VEHICLE, index);

        if (!CurrentPreferenceObj.ContainsKey(SELECTED_VEHICLE))
        {
            CurrentPreferenceObj.Add(SELECTED_VEHICLE, index);
        }
        else
        {
            CurrentPreferenceObj[SELECTED_VEHICLE] = index;
        }
    }

    /// <summary>
    /// Local value first; the mirror is used only when the local key is missing.
    /// </summary>
    public int GetSelectedVehicleIndex()
    {
        if (!SecurePlayerPrefs.HasKey(SELECTED_VEHICLE) && CurrentPreferenceObj.ContainsKey(SELECTED_VEHICLE))
        { return Convert.ToInt32(CurrentPreferenceObj[SELECTED_VEHICLE]); }

        return SecurePlayerPrefs.GetInt(SELECTED_VEHICLE);

	}

	/// <summary>
	/// Upgrade levels are stored per vehicle under prefix + vehicleID. The level is stored as
	/// given, with no range check, and the same pattern repeats for each upgrade type below.
	/// </summary>
	public void SetEngineUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(ENGINE_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(ENGINE_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(ENGINE_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[ENGINE_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    /// <summary>
    /// Convert.ToInt32 on the mirror branch tolerates numeric types other than int.
    /// </summary>
    public int GetEngineUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(ENGINE_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(ENGINE_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[ENGINE_UPGRADE_LEVEL + vehicleID]); }
        
            return SecurePlayerPrefs.GetInt(ENGINE_UPGRADE_LEVEL + vehicleID);
        
    }

	/// <summary>
	/// Tire level per vehicle; same two-store write.
	/// </summary>
	public void SetTireUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(TIRE_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(TIRE_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(TIRE_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[TIRE_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    /// <summary>
    /// Same lookup order as the engine level.
    /// </summary>
    public int GetTireUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(TIRE_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(TIRE_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[TIRE_UPGRADE_LEVEL + vehicleID]); }

        return SecurePlayerPrefs.GetInt(TIRE_UPGRADE_LEVEL + vehicleID);
    }

	/// <summary>
	/// Suspension level per vehicle.
	/// </summary>
	public void SetSuspensionUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(SUSPENSION_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(SUSPENSION_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(SUSPENSION_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[SUSPENSION_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    public int GetSuspensionUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(SUSPENSION_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(SUSPENSION_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[SUSPENSION_UPGRADE_LEVEL + vehicleID]); }
        
            return SecurePlayerPrefs.GetInt(SUSPENSION_UPGRADE_LEVEL + vehicleID);
     
    }

	/// <summary>
	/// AWD level per vehicle.
	/// </summary>
	public void SetAwdUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(AWD_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(AWD_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(AWD_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[AWD_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    public int GetAwdUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(AWD_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(AWD_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[AWD_UPGRADE_LEVEL + vehicleID]); }

        return SecurePlayerPrefs.GetInt(AWD_UPGRADE_LEVEL + vehicleID);
   
    }

	/// <summary>
	/// Gearbox level per vehicle.
	/// </summary>
	public void SetGearboxUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(GEARBOX_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(GEARBOX_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(GEARBOX_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[GEARBOX_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    public int GetGearboxUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(GEARBOX_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(GEARBOX_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[GEARBOX_UPGRADE_LEVEL + vehicleID]); }
        
            return SecurePlayerPrefs.GetInt(GEARBOX_UPGRADE_LEVEL + vehicleID);
       
    }

	/// <summary>
	/// Balance level per vehicle.
	/// </summary>
	public void SetBalanceUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(BALANCE_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(BALANCE_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(BALANCE_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[BALANCE_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    public int GetBalanceUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(BALANCE_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(BALANCE_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[BALANCE_UPGRADE_LEVEL + vehicleID]); }

        return SecurePlayerPrefs.GetInt(BALANCE_UPGRADE_LEVEL + vehicleID);

    }

	/// <summary>
	/// Turbo level per vehicle.
	/// </summary>
	public void SetTurboUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(TURBO_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(TURBO_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(TURBO_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[TURBO_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    public int GetTurboUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(TURBO_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(TURBO_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[TURBO_UPGRADE_LEVEL + vehicleID]); }

        return SecurePlayerPrefs.GetInt(TURBO_UPGRADE_LEVEL + vehicleID);
    
    }

	/// <summary>
	/// Fuel level per vehicle.
	/// </summary>
	public void SetFuelUpgrade(string vehicleID, int level)
    {
        SecurePlayerPrefs.SetInt(FUEL_UPGRADE_LEVEL + vehicleID, level);

        if (!CurrentPreferenceObj.ContainsKey(FUEL_UPGRADE_LEVEL + vehicleID))
        {
            CurrentPreferenceObj.Add(FUEL_UPGRADE_LEVEL + vehicleID, level);
        }
        else
        {
            CurrentPreferenceObj[FUEL_UPGRADE_LEVEL + vehicleID] = level;
        }
    }

    public int GetFuelUpgrade(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(FUEL_UPGRADE_LEVEL + vehicleID) && CurrentPreferenceObj.ContainsKey(FUEL_UPGRADE_LEVEL + vehicleID))
        { return Convert.ToInt32(CurrentPreferenceObj[FUEL_UPGRADE_LEVEL + vehicleID]); }
        
            return SecurePlayerPrefs.GetInt(FUEL_UPGRADE_LEVEL + vehicleID);
     
    }

	/// <summary>
	/// Purchase flag keyed VEHICLE_PURCHASED + vehicleID; the mirror branch requires a boolean
	/// entry.
	/// </summary>
	public bool IsVehiclePurchased(string vehicleID)
    {
        if (!SecurePlayerPrefs.HasKey(VEHICLE_PURCHASED + vehicleID) && CurrentPreferenceObj.ContainsKey(VEHICLE_PURCHASED + vehicleID))
        { return (bool)CurrentPreferenceObj[VEHICLE_PURCHASED + vehicleID]; }
        
            return SecurePlayerPrefs.GetBool(VEHICLE_PURCHASED + vehicleID);

    }

	/// <summary>
	/// One-way: writes true, and nothing here clears it.
	/// </summary>
	public void SetVehiclePurchased(string vehicleID)
    {
        SecurePlayerPrefs.SetBool(VEHICLE_PURCHASED + vehicleID, true);

        if (!CurrentPreferenceObj.ContainsKey(VEHICLE_PURCHASED + vehicleID))
        {
            CurrentPreferenceObj.Add(VEHICLE_PURCHASED + vehicleID, true);
        }
        else
        {
            CurrentPreferenceObj[VEHICLE_PURCHASED + vehicleID] = true;
        }
    }

    #endregion

    #region DISTANCE STATS PREFERENCES

    /// <summary>
    /// Stores the given distance whether or not it beats the saved one, so any comparison has to
    /// happen before this call.
    /// </summary>
    public void SetPersonalBestDistance(int distance, string level)
    {
        SecurePlayerPrefs.SetInt(LEVEL_PERSONAL_BEST + level, distance);

        if (!CurrentPreferenceObj.ContainsKey(LEVEL_PERSONAL_BEST + level))
        {
            CurrentPreferenceObj.Add(LEVEL_PERSONAL_BEST + level, distance);
        }
        else
        {
            CurrentPreferenceObj[LEVEL_PERSONAL_BEST + level] = distance;
        }
    }

    /// <summary>
    /// An explicit default of 0 means a level never played reads as zero distance.
    /// </summary>
    public int GetPersonalBestDistance(string level)
    {
        if (!SecurePlayerPrefs.HasKey(LEVEL_PERSONAL_BEST + level) && CurrentPreferenceObj.ContainsKey(LEVEL_PERSONAL_BEST + level))
        { return Convert.ToInt32(CurrentPreferenceObj[LEVEL_PERSONAL_BEST + level]); }
        
            return SecurePlayerPrefs.GetInt(LEVEL_PERSONAL_BEST + level, 0);
       
    }

	/// <summary>
	/// Uses the literal prefix "best_level_vehicle", which is a different key from the
	/// LEVEL_VEHICLE_BEST constant used for per-vehicle distances.
	/// </summary>
	public void SetPersonalBestVehicle(string vehicle, string level)
    {
        SecurePlayerPrefs.SetString("best_level_vehicle" + level, vehicle);

        if (!CurrentPreferenceObj.ContainsKey("best_level_vehicle" + level))
        {
            CurrentPreferenceObj.Add("best_level_vehicle" + level, vehicle);
        }
        else
        {
            CurrentPreferenceObj["best_level_vehicle" + level] = vehicle;
        }
    }

    /// <summary>
    /// Falls back to "Jeep" only when neither store has an entry for the level.
    /// </summary>
    public string GetPersonalBestVehicle(string level)
    {
        if (!SecurePlayerPrefs.HasKey("best_level_vehicle" + level) && CurrentPreferenceObj.ContainsKey("best_level_vehicle" + level))
        { return (string)CurrentPreferenceObj["best_level_vehicle" + level]; }

        if (!SecurePlayerPrefs.HasKey("best_level_vehicle" + level))
        { return "Jeep"; }

        return SecurePlayerPrefs.GetString("best_level_vehicle" + level);

    }

	/// <summary>
	/// The key orders level before vehicleId; the getter must build it the same way.
	/// </summary>
	public void SetVehicleBestDistance(string vehicleId, int distance, string level)
    {
        SecurePlayerPrefs.SetInt(LEVEL_VEHICLE_BEST + level + vehicleId, distance);

        if (!CurrentPreferenceObj.ContainsKey(LEVEL_VEHICLE_BEST + level + vehicleId))
        {
            CurrentPreferenceObj.Add(LEVEL_VEHICLE_BEST + level + vehicleId, distance);
        }
        else
        {
            CurrentPreferenceObj[LEVEL_VEHICLE_BEST + level + vehicleId] = distance;
        }
    }

    public int GetVehicleBestDistance(string vehicleId, string level)
    {
        if (!SecurePlayerPrefs.HasKey(LEVEL_VEHICLE_BEST + level + vehicleId) && CurrentPreferenceObj.ContainsKey(LEVEL_VEHICLE_BEST + level + vehicleId))
        { return Convert.ToInt32(CurrentPreferenceObj[LEVEL_VEHICLE_BEST + level + vehicleId]); }
        
            return SecurePlayerPrefs.GetInt(LEVEL_VEHICLE_BEST + level + vehicleId);
        
    }

	/// <summary>
	/// Accumulates: it reads the local total first, the mirror next, and otherwise starts from 0,
	/// then writes the sum to both stores. Example: 1200 stored and dist 300 gives 1500.
	/// </summary>
	public void SetDrivingExperienceForLevel (string level, int dist)
    {
		int totalDist = 0;
        if (SecurePlayerPrefs.HasKey("total_level_distance"+ level))
        { totalDist = SecurePlayerPrefs.GetInt("total_level_distance" + level); }
        else if (CurrentPreferenceObj.ContainsKey("total_level_distance" + level))
        { totalDist = Convert.ToInt32(CurrentPreferenceObj["total_level_distance" + level]); }

        SecurePlayerPrefs.SetInt("total_level_distance" + level, totalDist + dist);

        if (!CurrentPreferenceObj.ContainsKey("total_level_distance" + level))
        {
            CurrentPreferenceObj.Add("total_level_distance" + level, totalDist + dist);
        }
        else
        {
            CurrentPreferenceObj["total_level_distance" + level] = totalDist + dist;
        }
    }

    public int GetDrivingExperienceForLevel(string level)
    {
        if (!SecurePlayerPrefs.HasKey("total_level_distance" + level) && CurrentPreferenceObj.ContainsKey("total_level_distance" + level))
        { return Convert.ToInt32(CurrentPreferenceObj["total_level_distance" + level]); }
        
            return SecurePlayerPrefs.GetInt("total_level_distance" + level);
       
    }

	/// <summary>
	/// Sums the personal bests of four fixed level names. A level outside this list is not counted,
	/// and the names must match the strings passed to SetPersonalBestDistance exactly. Example: 800
	/// + 0 + 1200 + 450 gives 2450.
	/// </summary>
	public int GetEveryLevelBest() {

		int dist = GetPersonalBestDistance ("Battlefield");
		dist += GetPersonalBestDistance ("Italy");
		dist += GetPersonalBestDistance ("Jungle");
		dist += GetPersonalBestDistance ("Tundra");
		return dist;
	}

    /// <summary>
    /// Same accumulate pattern as SetDrivingExperienceForLevel, for the all-levels total.
    /// </summary>
    public void AddTotalDistance(int distance)
    {
        int totalDist = 0;
        if (SecurePlayerPrefs.HasKey(TOTAL_DISTANCE))
        { totalDist = SecurePlayerPrefs.GetInt(TOTAL_DISTANCE); }
        else if (CurrentPreferenceObj.ContainsKey(TOTAL_DISTANCE))
        { totalDist = Convert.ToInt32(CurrentPreferenceObj[TOTAL_DISTANCE]); }

        SecurePlayerPrefs.SetInt(TOTAL_DISTANCE, totalDist + distance);

        if (!CurrentPreferenceObj.ContainsKey(TOTAL_DISTANCE))
        {
            CurrentPreferenceObj.Add(TOTAL_DISTANCE, totalDist + distance);
        }
        else
        {
            CurrentPreferenceObj[TOTAL_DISTANCE] = totalDist + distance;
        }
    }

    /// <summary>
    /// Same local-first, mirror-fallback lookup as the other counters.
    /// </summary>
    public int GetTotalDistance()
    {
        if (!SecurePlayerPrefs.HasKey(TOTAL_DISTANCE) && CurrentPreferenceObj.ContainsKey(TOTAL_DISTANCE))
        { return Convert.ToInt32(CurrentPreferenceObj[TOTAL_DISTANCE]); }
        
            return SecurePlayerPrefs.GetInt(TOTAL_DISTANCE);
        
    }

	#endregion

	#region SETTING PREFERENCES

	/// <summary>
	/// The audio settings live only in SecurePlayerPrefs and default to on.
	/// </summary>
	public bool GetMusicToggle(){
		return SecurePlayerPrefs.GetBool(MUSIC_TOGGLE,true);
	}

	public void SetMusicToggle(bool toggle){
        SecurePlayerPrefs.SetBool(MUSIC_TOGGLE, toggle);
	}

	public bool GetSoundToggle(){
		return SecurePlayerPrefs.GetBool(SOUND_TOGGLE,true);
	}

	public void SetSoundToggle(bool toggle){
        SecurePlayerPrefs.SetBool(SOUND_TOGGLE, toggle);
	}

	/// <summary>
	/// Stores a distance per scene under COIN_BAG_COLLECTED + sceneName; a later call replaces it.
	/// </summary>
	public void SetCoinBagCollected(string sceneName, int distance){

        SecurePlayerPrefs.SetInt(COIN_BAG_COLLECTED + sceneName, distance);

        if (!CurrentPreferenceObj.ContainsKey(COIN_BAG_COLLECTED + sceneName))
        {
            CurrentPreferenceObj.Add(COIN_BAG_COLLECTED + sceneName, distance);
        }
        else
        {
            CurrentPreferenceObj[COIN_BAG_COLLECTED + sceneName] = distance;
        }
    }

	/// <summary>
	/// Same lookup order as the other per-scene values.
	/// </summary>
	public int GetCoinBagCollected(string sceneName){
        if (!SecurePlayerPrefs.HasKey(COIN_BAG_COLLECTED + sceneName) && CurrentPreferenceObj.ContainsKey(COIN_BAG_COLLECTED + sceneName))
        { return Convert.ToInt32(CurrentPreferenceObj[COIN_BAG_COLLECTED + sceneName]); }
        
            return SecurePlayerPrefs.GetInt(COIN_BAG_COLLECTED + sceneName);
        
    }

    /// <summary>
    /// Local-only setting that is not mirrored into the cloud snapshot; it defaults to off.
    /// </summary>
    public void SetFPSToggle(bool toggle)
    {
        SecurePlayerPrefs.SetBool(FPS_TOGGLE, toggle);
    }

    public bool GetFPSToggle()
    {
        return SecurePlayerPrefs.GetBool(FPS_TOGGLE, false);
    }

    /// <summary>
    /// Stored only locally, so the name is not part of the snapshot sent by SaveDataToCloud.
    /// </summary>
    public void SetDriverName(string name)
    {
        SecurePlayerPrefs.SetString(DRIVER_NAME, name);
    }

    public string GetDriverName()
    {
        return SecurePlayerPrefs.GetString(DRIVER_NAME, string.Empty);
    }

	/// <summary>
	/// Reads true until SetFirstLaunchOver runs, and reads true again after clearPreferences wipes
	/// local storage.
	/// </summary>
	public bool IsFirstLaunch(){

		return SecurePlayerPrefs.GetBool(FIRST_LAUNCH,true);

	}

	public void SetFirstLaunchOver(){
        SecurePlayerPrefs.SetBool(FIRST_LAUNCH, false);
    }
	#endregion

    #region MARKETING PREFERENCES

    /// <summary>
    /// The mirror branch requires a boolean entry.
    /// </summary>
    public bool IsGameRated()
    {
        if (!SecurePlayerPrefs.HasKey(GAME_RATED) && CurrentPreferenceObj.ContainsKey(GAME_RATED))
        { return (bool)CurrentPreferenceObj[GAME_RATED]; }
        
            return SecurePlayerPrefs.GetBool(GAME_RATED);
      
    }

    /// <summary>
    /// One-way flag written to both stores.
    /// </summary>
    public void SetGameRated()
    {
        SecurePlayerPrefs.SetBool(GAME_RATED, true);

        if (!CurrentPreferenceObj.ContainsKey(GAME_RATED))
        {
            CurrentPreferenceObj.Add(GAME_RATED, true);
        }
        else
        {
            CurrentPreferenceObj[GAME_RATED] = true;
        }
    }
        #endregion

        #region CHEST PREFERENCES

    /// <summary>
    /// Saves through a SecureDataManager keyed CHEST_SLOT_META + index (slot 2 uses
    /// chest_slot_meta2) and puts the ChestMeta object itself, not a JSON form, into the mirror.
    /// </summary>
    public void SetChestSlot(int index, Chest.ChestMeta meta)
    {
        SecureDataManager <Chest.ChestMeta> chestData = new SecureDataManager<Chest.ChestMeta>(CHEST_SLOT_META + index);
        chestData.Save(meta);

        if (!CurrentPreferenceObj.ContainsKey(CHEST_SLOT_META + index))
        {
            CurrentPreferenceObj.Add(CHEST_SLOT_META + index, meta);
        }
        else
        {
            CurrentPreferenceObj[CHEST_SLOT_META + index] = meta;
        }

    }

    /// <summary>
    /// Unlike most getters, the mirror takes priority: a slot present in CurrentPreferenceObj is
    /// answered from there even when local storage also holds it.
    /// </summary>
    public Chest.ChestMeta GetChestSlotMeta(int index)
    {
        SecureDataManager<Chest.ChestMeta> chestData;

        if (CurrentPreferenceObj.ContainsKey(CHEST_SLOT_META + index))
        {
            // The entry is either the ChestMeta stored by SetChestSlot or a JsonObject with the
            // same fields.
            if (CurrentPreferenceObj[CHEST_SLOT_META + index] is Chest.ChestMeta)
            {
                return (Chest.ChestMeta)CurrentPreferenceObj[CHEST_SLOT_META + index];
            }
             else
            {
                SimpleJson2.JsonObject jsonChest = (SimpleJson2.JsonObject)CurrentPreferenceObj[CHEST_SLOT_META + index];

                Chest.ChestMeta meta = new Chest.ChestMeta();
                // The (int)(long) unboxing requires each number to be boxed exactly as long; a
                // value boxed as int or double throws InvalidCastException.
                meta.state = (Chest.ChestMeta.State)(int)(long)jsonChest["state"];
                // Only state, timeStamp and type are copied into the new ChestMeta.
                meta.timeStamp = (string)jsonChest["timeStamp"];
                meta.type = (Chest.Type)(int)(long)jsonChest["type"];

                return meta;
            }
        }
            
            else chestData = new SecureDataManager<Chest.ChestMeta>(CHEST_SLOT_META + index);
        
        // Reached only when the mirror has no entry for this slot; local storage then answers.
        return chestData.Get();

        

    }

    #endregion
    #region VIP Preferences

    /// <summary>
    /// Mirror first: a mirrored false overrides a local true.
    /// </summary>
    public bool IsVipPurchased()
    {
        if (CurrentPreferenceObj.ContainsKey(VIP_SUBSCRIPTION))
        {
            return (bool)CurrentPreferenceObj[VIP_SUBSCRIPTION];
        }
        else
        return SecurePlayerPrefs.GetBool(VIP_SUBSCRIPTION);
    }

    /// <summary>
    /// Unlike the other flags, this one can be written as false.
    /// </summary>
    public void SetVipPurchased(bool isPurchased)
    {
        SecurePlayerPrefs.SetBool(VIP_SUBSCRIPTION, isPurchased);

        if (!CurrentPreferenceObj.ContainsKey(VIP_SUBSCRIPTION))
        {
            CurrentPreferenceObj.Add(VIP_SUBSCRIPTION, isPurchased);
        }
        else
        {
            CurrentPreferenceObj[VIP_SUBSCRIPTION] = isPurchased;
        }
    }

    #endregion

    /// <summary>
    /// The key is the level name followed by "Played", stored as true in both stores.
    /// </summary>
    public void SetIsLevelPlayed(string levelName)
    {
        SecurePlayerPrefs.SetBool(levelName + "Played", true);

        if (!CurrentPreferenceObj.ContainsKey(levelName + "Played"))
        {
            CurrentPreferenceObj.Add(levelName + "Played", true);
        }
        else
        {
            CurrentPreferenceObj[levelName + "Played"] = true;
        }
    }

    /// <summary>
    /// Mirror first. Locally, the mere presence of the key counts as played, and the stored value
    /// is not read.
    /// </summary>
    public bool GetIsLevelPlayed(string levelName)
    {
        if (CurrentPreferenceObj.ContainsKey(levelName + "Played"))
        {
            return (bool)CurrentPreferenceObj[levelName + "Played"];
        }

        if (!SecurePlayerPrefs.HasKey(levelName + "Played"))
        {
            return false;
        }

        return true;
    }
}
