/*
 * Drives a vehicle filter from the UI. Awake creates the Filter from the serialized default value,
 * and SetFilteringValue later stores the chosen value in that Filter and updates the vehicle
 * label. Because Filter.IsEligible passes every value while the filtering value equals the
 * default, picking the default in effect turns filtering off.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// A filter controller template. Must be derived from.
/// </summary>
/// <typeparam name="T">Type of filter controller filtering value.</typeparam>
public class FilterController<T> : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Set in the inspector and copied into Filter_ in Awake, so Filter_ is null until Awake has
    /// run.
    /// </summary>
    [SerializeField]
    private T _defaultFilteringValue;
    public TextMeshProUGUI vehicleText;
    #endregion
    
    #region Properties

    /// <summary>
    /// Get or set filter controller filter.
    /// </summary>
    public Filter<T> Filter_ {
        get;
        private set;
    }
	
	#endregion

    #region Methods

    /// <summary>
    /// Set the filtering value for filter controller.
    /// </summary>
    /// <param name="filteringValue">Data filtering value.</param>
    public void SetFilteringValue(T filteringValue)
    {
        Filter_.FilteringValue = filteringValue;
        // The label reads "All vehicles" whenever the value's string form is empty. The text is a
        // literal and does not go through LocalizationService.
        if (string.Equals(filteringValue.ToString(), string.Empty))
        {
            vehicleText.text = "All vehicles";
        }
        else
        {
            // Only these six names are mapped to localization keys. Any other string leaves
            // vehicleText showing whatever it showed before.
            switch (filteringValue.ToString())
            {
                case "Jeep":
                    vehicleText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_jeep");
                    break;
                case "BTR":
                    vehicleText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_btr");
                    break;
                case "Scooter":
                    vehicleText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_scooter");
                    break;
                case "Buggy":
                    vehicleText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_buggy");
                    break;
                case "Quad":
                    vehicleText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_quad");
                    break;
                case "Police Car":
                    vehicleText.text = LocalizationService.Instance.GetTextByKey("vehicle_name_police_car");
                    break;
            }
        }
    }
	
	#endregion

    #region MonoBehaviour Methods

    private void Awake()
    {
        // Both the default and the current filtering value start as the serialized value.
        Filter_ = new Filter<T>(_defaultFilteringValue);
    }

    #endregion
}
