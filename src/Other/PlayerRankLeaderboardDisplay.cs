// Extended version of RankLeaderboardDisplay that is specifically used for
// displaying the player's rank leaderboard data.
public class PlayerRankLeaderboardDisplay : RankLeaderboardDisplay
{
    /// <summary>
    /// Renders the player's own rank row: no highlight, no VIP badge change, a color chosen only by
    /// position parity, and the rank name as received.
    /// </summary>
    public override void DisplayData(RankLeaderboardDisplayData displayData)
    {
        leaderboardPositionTextField.text = displayData._RankLeaderboardData.LeaderboardPosition <= 10000 ? displayData._RankLeaderboardData.LeaderboardPosition.ToCurrencyString() + "." : "...";
        nicknameTextField.text = displayData._RankLeaderboardData.Nickname;
        scoreTextField.text = displayData._RankLeaderboardData.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
        countryFlagImageField.sprite = displayData._RankLeaderboardData._CountryFlag;
        rankIconImageField.sprite = displayData._RankLeaderboardData._RankIcon;

        // Rank 5, for example, is odd and takes the odd color.
        backgroundImageField.color = displayData._RankLeaderboardData.LeaderboardPosition % 2 == 1 ? LeaderboardRouter.Instance._BackgroundOddColorField : LeaderboardRouter.Instance._BackgroundEvenColorField;

        rankNameTextField.text = displayData._RankLeaderboardData.RankName;
    }

    public override void Open()
    {
        base.Open();
        // After the base Open, requests the player's rank entry with no parameters and renders the
        // data in the response.
        new GetPlayerRankLeaderboardRequest().Send(new GetPlayerRankLeaderboardRequestData(), response =>
        {
            DisplayData(new RankLeaderboardDisplayData(response._ResponseData.RankLeaderboardData));
        }, true);
    }
}
