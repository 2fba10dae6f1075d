// The VIP upsell popup, shown to a non-VIP player who presses the VIP double-tickets button.
public class VipDialog : Dialogue
{
    #region Dialogue callbacks
    protected override void OnDialogueShown() { }
    protected override void OnDialogueHidden() { }
    #endregion
}
