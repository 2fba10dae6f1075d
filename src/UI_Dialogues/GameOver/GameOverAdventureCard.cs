/*
 * Shows the card sprite and localized name for the selected level when it is one of the four named
 * levels. Any other level leaves the image and text as set in the scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverAdventureCard : MonoBehaviour
{
    public Sprite battlefieldCard;
    public Sprite italyCard;
    public Sprite jungleCard;
    public Sprite tundraCard;

    public Image cardImage;
    public TextMeshProUGUI levelName;

    /// <summary>
    /// Runs once in Start, so a later change of SelectedLevel is not reflected on the card.
    /// </summary>
    private void Start()
    {
        if(GameStateManager.Instance.SelectedLevel.Equals("Battlefield"))
        {
            cardImage.sprite = battlefieldCard;
            levelName.text = LocalizationService.Instance.GetTextByKey("level_name_battlefield");
        }
        else if(GameStateManager.Instance.SelectedLevel.Equals("Italy"))
        {
            cardImage.sprite = italyCard;
            levelName.text = LocalizationService.Instance.GetTextByKey("level_name_italy");
        }
        else if (GameStateManager.Instance.SelectedLevel.Equals("Jungle"))
        {
            cardImage.sprite = jungleCard;
            levelName.text = LocalizationService.Instance.GetTextByKey("level_name_jungle");
        }
        else if (GameStateManager.Instance.SelectedLevel.Equals("Tundra"))
        {
            cardImage.sprite = tundraCard;
            levelName.text = LocalizationService.Instance.GetTextByKey("level_name_tundra");
        }
    }
}
