using UnityEngine;
using TMPro;

// The gem shop's VIP subscription tile: ShopManager shows it, with the store's price, to a non-VIP player.
public class VipOffer : MonoBehaviour
{
    public TextMeshProUGUI priceText;

    public void InitializePrice() {
        priceText.text = Purchaser.instance.GetVipPriceString();
    }
}
