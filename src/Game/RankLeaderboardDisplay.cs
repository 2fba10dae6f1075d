/*
 * Fills one rank leaderboard row from a RankLeaderboardData: position, nickname, score, flag, rank
 * icon, rank name and VIP badge. A row whose SelfShortCode matches the entry's ShortCode is
 * highlighted and reports IsPlayer; all other rows alternate color by position parity.
 */
using UnityEngine;
using TMPro;

// Displays rank leaderboard entry data in the UI
public class RankLeaderboardDisplay : LeaderboardDisplay<RankLeaderboardDisplay.RankLeaderboardDisplayData>
{
	[Space]
	[Header("Rank Leaderboard Specific")]
	[SerializeField] protected TextMeshProUGUI rankNameTextField;
	
	string selfShortCode;
	bool isPlayer;

	#region Properties
	
	public TextMeshProUGUI _RankNameTextField
	{
		get { return rankNameTextField; }
	}

	public string SelfShortCode
	{
		get { return selfShortCode; }
		set { selfShortCode = value; }
	}

	public bool IsPlayer
	{
		get { return isPlayer; }
	}
	#endregion
	
	public override void DisplayData ( RankLeaderboardDisplayData displayData )
	{
		// Ranks above 10000 display as an ellipsis instead of a number.
		leaderboardPositionTextField.text = displayData._RankLeaderboardData.LeaderboardPosition <= 10000 ? displayData._RankLeaderboardData.LeaderboardPosition.ToCurrencyString() + "." : "...";
		nicknameTextField.text = displayData._RankLeaderboardData.Nickname;
		scoreTextField.text = displayData._RankLeaderboardData.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
		countryFlagImageField.sprite = displayData._RankLeaderboardData._CountryFlag;
		rankIconImageField.sprite = displayData._RankLeaderboardData._RankIcon;
		// The rank name is shown as received, without localization.
		_RankNameTextField.text = displayData._RankLeaderboardData.RankName;

        // Highlighting replaces the background sprite, while other rows only get a color, odd or
        // even by rank.
        if (string.Equals(selfShortCode, displayData._RankLeaderboardData.ShortCode))
        {
            backgroundImageField.sprite = LeaderboardRouter.Instance._BackgroundHighlight;
            isPlayer = true;
        }
        else
        {
            backgroundImageField.color = displayData._RankLeaderboardData.LeaderboardPosition % 2 == 1 ? LeaderboardRouter.Instance._BackgroundOddColorField : LeaderboardRouter.Instance._BackgroundEvenColorField;
        }

        // The VIP flag is a string and must be exactly "true" to show the badge.
        if (displayData._RankLeaderboardData.IsVip == "true")
        {
            vipImage.SetActive(true);
        }
        else
        {
            vipImage.SetActive(false);
        }
    }
	
	// Contains the display data for the RankLeaderboardDisplay.
	public struct RankLeaderboardDisplayData
	{
		[SerializeField] RankLeaderboardData _rankLeaderboardData;
			
		
		public RankLeaderboardDisplayData ( RankLeaderboardData rankLeaderboardData )
		{
			_rankLeaderboardData = rankLeaderboardData;
		}

		
		#region Properties
		
		public RankLeaderboardData _RankLeaderboardData
		{
			get { return _rankLeaderboardData; }
		}
		
		#endregion
	}
}
