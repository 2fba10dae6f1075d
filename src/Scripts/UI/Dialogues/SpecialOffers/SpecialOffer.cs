/*
 * One special-offer panel. The manager shows it, and it fetches its price once the store is ready.
 * Pressing it starts a purchase with the Purchaser, which calls back into OnPurchaseCompleted or
 * OnPurchaseFailed. On success it grants all its contents, marks the offer as purchased, hides
 * itself and tells the manager, which moves on to the next offer.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class SpecialOffer : MonoBehaviour, Purchaser.PurchaserCallbacks
{

    public enum SpecialOffers
    {
        STARTER_PACK = 0,
        BTR_OFFER = 1,
        SUPERHERO_OFFER = 2,
        QUAD_OFFER = 3,
        POLICE_CAR_OFFER = 4,
        BUGGY_OFFER = 5,
        SCOOTER_OFFER = 6,
    }

    /// <summary>
    /// The enum name, via ToString, is the key under which the offer is saved as purchased, and the
    /// manager reads the same key. Renaming a value therefore changes which saved purchase it
    /// matches.
    /// </summary>
    public SpecialOffers offerId;
    
    public VehicleUpgradeManager vehicleToUnlock;
    public int gems;
    public int coins;

    public VehiclePaintJobSetting[] paintJobs;
    public VehicleWheelSetting[] vehicleWheels;
    public PlayerCostumeSetting[] costumes;
    public GameObject vehicleText;

    public SpecialOfferManager manager;
    public TextMeshProUGUI priceText;

    /// <summary>
    /// The position in the manager's rotation, or −1 for the starter pack; it is handed back to the
    /// manager after a purchase.
    /// </summary>
    private int index;
    
    public void ShowSpecialOffer ( int index )
    {
        this.index = index;
        gameObject.SetActive ( true );
        StartCoroutine ( InitializePrice () );
    }

    IEnumerator InitializePrice () {
        // The localized unavailable text shows until the store is ready. The store is then polled
        // every 0.1 seconds, and the real price string replaces it.
        priceText.text = LocalizationService.Instance.GetTextByKey("button_unavailable");
        while(!Purchaser.instance.IsInitialized()) {
            yield return new WaitForSeconds(0.1f);
        }
        
        priceText.text = Purchaser.instance.GetSpecialOfferPriceString(offerId);
    }

    public void OnPurchaseCompleted()
    {
        print("Purchased SPECIAL OFFER!");
        // The vehicle is marked as purchased only when one is set and the player doesn't own it
        // yet.
        if (vehicleToUnlock != null && !GamePreferences.Instance.IsVehiclePurchased(vehicleToUnlock.nonChangeableID))
        {
            GamePreferences.Instance.SetVehiclePurchased(vehicleToUnlock.nonChangeableID);
        }

        CoinCounter.instance.AddGems(gems);
        CoinCounter.instance.AddCoins(coins);

        foreach (VehiclePaintJobSetting paintJob in paintJobs)
        {
            GamePreferences.Instance.SetVehiclePaintJobUnlocked(paintJob._Vehicle.ToString(), paintJob._UniqueID);
        }

        foreach (VehicleWheelSetting wheelSetting in vehicleWheels)
        {
            GamePreferences.Instance.SetVehicleWheelUnlocked(wheelSetting._Vehicle.ToString(), wheelSetting._UniqueID);
        }

        // A costume is unlocked by unlocking each of its five parts (hat, head, top, bottom, prop)
        // under the costume tag.
        foreach (PlayerCostumeSetting costume in costumes)
        {
            GamePreferences.Instance.SetCostumePartUnlocked(costume._CostumeTag, CostumeHat.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(costume._CostumeTag, CostumeHead.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(costume._CostumeTag, CostumeTop.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(costume._CostumeTag, CostumeBottom.costumePart);
            GamePreferences.Instance.SetCostumePartUnlocked(costume._CostumeTag, CostumeProp.costumePart);
        }
        
        GamePreferences.Instance.SetSpecialOfferPurchased(offerId.ToString());

        // The panel hides before the manager is told, so the manager can show the next offer in
        // its place.
        gameObject.SetActive(false);
        manager.OnSpecialOfferPurchased(index);
        AudioController.instance.PlayPurchaseSpecialOffer();
        // All of the rewards and the purchased flag above are written before the cloud save.
        GamePreferences.Instance.SaveDataToCloud();
    }

    public void OnPurchaseFailed()
    {
        
    }

    public void OnButtonPressed () {

        AudioController.instance.PlayButtonClick ();
        Purchaser.instance.OnPurchaseSpecialOffer ( this, offerId );
        
    }

    private void Start()
    {
        // If the player already owns the bundled vehicle, the vehicle label is hidden.
        if (vehicleToUnlock != null && GamePreferences.Instance.IsVehiclePurchased(vehicleToUnlock.nonChangeableID))
        {
            vehicleText.SetActive(false);
        }
    }
}
