/*
 * Fills in and animates the panel that shows what a garage vehicle needs in order to unlock. The
 * panel shows the level's name, the required distance and the player's progress in that level, or
 * a coming-soon notice.
 */
using TMPro;
using UnityEngine;

public class VehicleUnlockDistance : MonoBehaviour
{
    public TextMeshProUGUI unlockDistanceText, progressText, description;

    private Animator animator;

    private bool isHidden = true;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void UpdateDistance(int distance, AdventureLevel.Levels level)
    {
        // -1 marks a vehicle with no unlock distance; its progress line is hidden.
        if (distance == -1)
        {
            description.text = LocalizationService.Instance.GetTextByKey("in_development");
            unlockDistanceText.text = LocalizationService.Instance.GetTextByKey("coming_soon");
            progressText.gameObject.SetActive(false);
        }
        else
        {
            description.text = LocalizationService.Instance.GetTextByKey("level_name_" + level.ToString().ToLower()) + " " + LocalizationService.Instance.GetTextByKey("required_total");
            unlockDistanceText.gameObject.SetActive(true);
            progressText.gameObject.SetActive(true);
            unlockDistanceText.text = distance.FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters");
            // Reuses the text just set for the required distance, so the line reads as experience,
            // unit, a slash, then the required distance with its unit.
            progressText.text = GamePreferences.Instance.GetDrivingExperienceForLevel(level.ToString()).FormatToString() + LocalizationService.Instance.GetTextByKey("unit_meters") + " / " + unlockDistanceText.text;
        }
    }

    public void Reveal()
    {
        // The flag starts true, so each animation plays only when the state actually changes.
        if (isHidden)
        {
            animator.Play("Show");
            isHidden = false;
        }
    }

    public void Hide()
    {
        if(!isHidden)
        {
            animator.Play("Hide");
            isHidden = true;
        }
    }
}
