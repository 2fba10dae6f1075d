/*
 * Runs the gem shop. Start sets up each coin pack and gem pack from its inspector data, then
 * starts a coroutine that decides whether to show the VIP offer. Update and that coroutine both
 * wait for the Purchaser to finish initializing before they read store data. The first Update
 * after that copies the store prices onto the gem packs, and the flag stops it from running again.
 */
using System.Collections;
using UnityEngine;

public class ShopManager : MonoBehaviour {

    public GameObject vipOffer;

    public MissingGemsDialogue missingGems;

    public CoinPackData[] coinPacks;
    public GemPackData[] gemPacks;

    public bool isPricesRetrieved;

    /// <summary>
    /// Static, so every ShopManager shares it; UpdateGemPacks rebuilds it each time it runs.
    /// </summary>
    public static int[] gemPackValues;
    public static string[] gemPackPrices;

    [System.Serializable]
    public class CoinPackData
    {
        public int coins;
        public int costGems;
        public CoinPack coinPack;
    }

    [System.Serializable]
    public class GemPackData
    {
        public int gems;
        public string price;
        public GemPack gemPack;
    }

    public void Start ()
    {
        UpdateCoinPacks ();
        UpdateGemPacks ();

        StartCoroutine(UpdateVipSubscription());
    }

    IEnumerator UpdateVipSubscription() {
        vipOffer.SetActive(false);

        // Polls every 0.1 seconds until the store is ready, then waits one fixed update before
        // reading the VIP state.
        while(!Purchaser.instance.IsInitialized()) {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForFixedUpdate();
        
        
        if (GamePreferences.Instance.IsVipPurchased())
        {
            print("SHOP: VIP subscription is purchased, hiding the offer");
            vipOffer.SetActive(false);
        }

        else
        {
            vipOffer.SetActive(true);
            vipOffer.GetComponent<VipOffer>().InitializePrice();
            print("SHOP: VIP IS NOT PURCHASED");
        }
    }

	public void UpdateCoinPacks () {	

		for ( int i = 0; i < coinPacks.Length; ++i ) {
			coinPacks[i].coinPack.Initialize ( this, coinPacks[i] );
		}
	}
	
	public void UpdateGemPacks () {

		// The array has six slots, and slot i takes the gem count of pack i.
		gemPackValues = new int[6];
		for ( int i = 0; i < gemPacks.Length; ++i ) {
			gemPacks[i].gemPack.Initialize ( this, gemPacks[i], i );
			gemPackValues[i] = gemPacks[i].gems;
		}
	}

    private void Update()
    {
        if (Purchaser.instance.IsInitialized() && !isPricesRetrieved)
        {
            for (int i = 0; i < gemPacks.Length; ++i)
            {
                // Prices are matched by position, so gemPacks must list the packs in the same
                // order as GetGemPackPrices.
                gemPacks[i].gemPack.UpdateCost(Purchaser.instance.GetGemPackPrices()[i]);
            }

            isPricesRetrieved = true;
        }
    }

}
