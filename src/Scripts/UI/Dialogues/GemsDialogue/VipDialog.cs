using TMPro;

// The VIP upsell popup, shown to a non-VIP player who presses the VIP double-tickets button:
// it tells what VIP gives, the free double-ticket minutes of every interval and the VIP daily chest.
public class VipDialog : Dialogue
{
    public DoubleTickets doubleTickets;
    public TextMeshProUGUI perksText;

    public override void Show()
    {
        perksText.text = "+" + doubleTickets.vipMinuteReward + " " + LocalizationService.Instance.GetTextByKey("time_minutes_long") + " / " + doubleTickets.vipIntervalHours + LocalizationService.Instance.GetTextByKey("time_hours_short")
            + "\n" + LocalizationService.Instance.GetTextByKey("vip_daily_chest");
        base.Show();
    }

    #region Dialogue callbacks
    protected override void OnDialogueShown() { }
    protected override void OnDialogueHidden() { }
    #endregion
}
