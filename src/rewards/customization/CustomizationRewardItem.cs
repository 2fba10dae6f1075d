using UnityEngine;
using UnityEngine.UI;

// One reward picture on the chest reveal screen: the rarity background and one image per part.
public class CustomizationRewardItem : MonoBehaviour
{
    public Image background;
    public Image[] partImages;

    public void Initialize(Sprite rarityBackground, Sprite[] parts)
    {
        background.sprite = rarityBackground;
        for (int i = 0; i < parts.Length; i++)
        {
            partImages[i].sprite = parts[i];
        }
    }
}
