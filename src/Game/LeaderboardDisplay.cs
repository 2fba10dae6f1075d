/*
 * Holds the serialized widgets of a leaderboard row for subclasses to use; being abstract and
 * generic, it is used through a row type that derives from it with its own data type.
 */
using UnityEngine;
using TMPro;

// One leaderboard row: the widgets every kind of row fills in.
public abstract class LeaderboardDisplay<TDisplayData> : Display<TDisplayData>
{
	[Header("Leaderboard Entry")]
	[SerializeField] protected TextMeshProUGUI leaderboardPositionTextField;
	[SerializeField] protected TextMeshProUGUI nicknameTextField;
	[SerializeField] protected TextMeshProUGUI scoreTextField;
	[SerializeField] protected UnityEngine.UI.Image countryFlagImageField;
	[SerializeField] protected UnityEngine.UI.Image rankIconImageField;
	[SerializeField] protected UnityEngine.UI.Image backgroundImageField;
	[SerializeField] protected GameObject vipImage;
}
