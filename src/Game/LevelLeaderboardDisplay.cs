/*
 * Fills one level leaderboard row from a LevelLeaderboardData: position, nickname, score in
 * meters, flag, rank icon, localized vehicle name and VIP badge. If SelfShortCode is set before
 * DisplayData and equals the entry's ShortCode, the row is highlighted and IsPlayer reports true;
 * otherwise its color alternates by position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Displays level leaderboard entry data in the UI
public class LevelLeaderboardDisplay : LeaderboardDisplay<LevelLeaderboardDisplay.LevelLeaderboardDisplayData>
{
	[Space]
	[Header("Level Leaderboard Specific")]
	[SerializeField] protected TextMeshProUGUI vehicleNameTextField;
	
	string selfShortCode;
	bool isPlayer;

	#region Properties
	
	public TextMeshProUGUI _VehicleNameTextField
	{
		get { return vehicleNameTextField; }
	}

	public string SelfShortCode
	{
		get { return selfShortCode; }
		set { selfShortCode = value; }
	}

	public bool IsPlayer
	{
		get { return isPlayer;}
	}
	#endregion
	
	public override void DisplayData ( LevelLeaderboardDisplayData displayData )
	{
		// Positions up to 10000 show as a formatted number plus a period; higher ones show an
		// ellipsis.
		leaderboardPositionTextField.text = displayData._LevelLeaderboardData.LeaderboardPosition <= 10000 ? displayData._LevelLeaderboardData.LeaderboardPosition.ToCurrencyString() + "." : "...";
		nicknameTextField.text = displayData._LevelLeaderboardData.Nickname;
		scoreTextField.text = displayData._LevelLeaderboardData.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
		countryFlagImageField.sprite = displayData._LevelLeaderboardData._CountryFlag;
		rankIconImageField.sprite = displayData._LevelLeaderboardData._RankIcon;

		// Only these six names map to localization keys; any other name leaves the text field as
		// it was.
		switch (displayData._LevelLeaderboardData.VehicleName)
		{
			case "Jeep":
				vehicleNameTextField.text = LocalizationService.Instance.GetTextByKey("vehicle_name_jeep");
				break;
			case "BTR":
				vehicleNameTextField.text = LocalizationService.Instance.GetTextByKey("vehicle_name_btr");
				break;
			case "Scooter":
				vehicleNameTextField.text = LocalizationService.Instance.GetTextByKey("vehicle_name_scooter");
				break;
			case "Buggy":
				vehicleNameTextField.text = LocalizationService.Instance.GetTextByKey("vehicle_name_buggy");
				break;
			case "Quad":
				vehicleNameTextField.text = LocalizationService.Instance.GetTextByKey("vehicle_name_quad");
				break;
			case "Police Car":
				vehicleNameTextField.text = LocalizationService.Instance.GetTextByKey("vehicle_name_police_car");
				break;
		}

		// string.Equals also counts two nulls as equal. isPlayer is only ever set to true here, so
		// a row that is shown again keeps it.
		if (string.Equals(selfShortCode, displayData._LevelLeaderboardData.ShortCode))
		{
			backgroundImageField.sprite = LeaderboardRouter.Instance._BackgroundHighlight;
			isPlayer = true;
		}
		else
		{
			// Odd positions take the odd color and even ones the even color; rank 7, for example,
			// is odd.
			backgroundImageField.color = displayData._LevelLeaderboardData.LeaderboardPosition % 2 == 1 ? LeaderboardRouter.Instance._BackgroundOddColorField : LeaderboardRouter.Instance._BackgroundEvenColorField;
		}

		// Only the exact string "true" shows the VIP badge; any other value, null included, hides
		// it.
		if (displayData._LevelLeaderboardData.IsVip == "true")
		{
			vipImage.SetActive(true);
		}
		else
		{
			vipImage.SetActive(false);
		}
    }
	
	// Contains the display data for the LevelLeaderboardDisplay.
	public struct LevelLeaderboardDisplayData
	{
		[SerializeField] LevelLeaderboardData _levelLeaderboardData;


		public LevelLeaderboardDisplayData(LevelLeaderboardData levelLeaderboardData)
		{
			_levelLeaderboardData = levelLeaderboardData;
		}

		
		#region Properties
		
		public LevelLeaderboardData _LevelLeaderboardData
		{
			get { return _levelLeaderboardData; }
		}
		
		#endregion
	}
}
