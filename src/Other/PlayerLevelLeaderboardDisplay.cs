// Extended version of LevelLeaderboardDisplay that is specifically used for
// displaying the player's level leaderboard data.
public class PlayerLevelLeaderboardDisplay : LevelLeaderboardDisplay
{
    /// <summary>
    /// Renders the player's own level row: unlike the base version it never highlights, leaves the
    /// VIP badge untouched, always colors by position parity and writes the raw VehicleName instead
    /// of a localized one.
    /// </summary>
    public override void DisplayData(LevelLeaderboardDisplayData displayData)
    {
        leaderboardPositionTextField.text = displayData._LevelLeaderboardData.LeaderboardPosition <= 10000 ? displayData._LevelLeaderboardData.LeaderboardPosition.ToCurrencyString() + "." : "...";
        nicknameTextField.text = displayData._LevelLeaderboardData.Nickname;
        scoreTextField.text = displayData._LevelLeaderboardData.Score.ToCurrencyString() + LocalizationService.Instance.GetTextByKey("unit_meters");
        countryFlagImageField.sprite = displayData._LevelLeaderboardData._CountryFlag;
        rankIconImageField.sprite = displayData._LevelLeaderboardData._RankIcon;

        // Parity alone decides the color here; rank 12, for example, takes the even color.
        backgroundImageField.color = displayData._LevelLeaderboardData.LeaderboardPosition % 2 == 1 ? LeaderboardRouter.Instance._BackgroundOddColorField : LeaderboardRouter.Instance._BackgroundEvenColorField;

        vehicleNameTextField.text = displayData._LevelLeaderboardData.VehicleName;
    }

    public override void Open()
    {
        base.Open();
        // After the base Open, requests the player's entry for the currently displayed level key
        // and renders the data in the response.
        new GetPlayerLevelLeaderboardRequest().Send(new GetPlayerLevelLeaderboardRequestData(StatsDisplay.DisplayedLeaderboardLevelKeyName_), response =>
        {
            DisplayData(new LevelLeaderboardDisplayData(response._ResponseData.LevelLeaderboardData));
        }, true);
    }
}
