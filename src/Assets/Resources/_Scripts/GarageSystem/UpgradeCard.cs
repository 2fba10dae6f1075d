/*
 * Base upgrade card that shows one upgrade's level out of 25 and its cost, under a localized level
 * label. Initiailize keeps the UpgradeManager for subclasses and switches the icon and buttons to
 * the max variant at level 25. It colours the cost red when CoinCounter says the player cannot pay
 * it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UpgradeCard : MonoBehaviour
{
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI costText;
    public Image icon;
    public Sprite normalIcon;
    public Sprite maxIcon;
    public GameObject normalButton;
    public GameObject maxButton;
    protected UpgradeManager upgradeManager;

    public void Initiailize(UpgradeManager upgradeManager, int level, int cost)
    {
        this.upgradeManager = upgradeManager;

        levelText.text = LocalizationService.Instance.GetTextByKey("upgrade_level") + " " + level + "/25";
        costText.text = cost.FormatToString();

        if (level == 25)
        {
            icon.sprite = maxIcon;
            maxButton.SetActive(true);
            normalButton.SetActive(false);
        }
        else
        {
            icon.sprite = normalIcon;
            maxButton.SetActive(false);
            normalButton.SetActive(true);
        }

        if (!CoinCounter.instance.CanPurchaseWithCoins(cost))
        {
            costText.color = VariableReferences.redTextColor;
        }
        else
        {
            costText.color = Color.white;
        }


        
    }
}
