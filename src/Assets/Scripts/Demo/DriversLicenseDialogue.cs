// The tutorial's driver's licence card; its chest opens the tutorial rewards on the reveal screen.
public class DriversLicenseDialogue : Dialogue
{
    #region Dialogue callbacks
    protected override void OnDialogueShown() { }
    protected override void OnDialogueHidden() { }
    #endregion

    public void OnChestButtonPressed()
    {
        AudioController.instance.PlayButtonClick();
        DemoLevelManager.Instance.ShowChest();
        Hide();
    }
}
