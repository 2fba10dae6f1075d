/*
 * Opens one upgrade panel at a time. Each Show method passes its content, that content's
 * Initialize and its UpdateContent to ShowContent. ShowContent hides the other eight panels,
 * remembers the update callback and shows the dialog. OnUpgradePurchased then refreshes the open
 * panel, the garage cards and the vehicle name, in that order.
 */
using System;
using UnityEngine;

// The garage upgrade popup: shows the content of the upgrade kind whose card was pressed.
public class UpgradeDialogue : Dialogue
{
    public TurboDialogueContent turboContent;
    /// <summary>
    /// There are two balance panels, each with its own Show method, and both are in the list that
    /// ShowContent toggles.
    /// </summary>
    public BalanceDialogueContent quadBalanceContent, scooterBalanceContent;
    public AwdDialogueContent awdContent;
    public GearboxDialogueContent gearboxContent;
    public FuelDialogueContent fuelContent;
    public TireDialogueContent tireContent;
    public RollcageDialogueContent rollcageContent;
    public SuspensionDialogueContent suspensionContent;

    public MissingCoinsDialogue missingCoins;
    public UpgradeManager upgradeManager;

    /// <summary>
    /// This is null until a Show method runs, so OnUpgradePurchased needs a panel to have been
    /// opened first.
    /// </summary>
    private Action updateContent;

    #region Dialogue callbacks
    protected override void OnDialogueShown() { }
    protected override void OnDialogueHidden() { }
    #endregion

    public void ShowTurboDialogue()
    {
        ShowContent(turboContent, turboContent.Initialize, turboContent.UpdateContent);
    }

    public void ShowQuadBalanceDialogue()
    {
        ShowContent(quadBalanceContent, quadBalanceContent.Initialize, quadBalanceContent.UpdateContent);
    }

    public void ShowScooterBalanceDialogue()
    {
        ShowContent(scooterBalanceContent, scooterBalanceContent.Initialize, scooterBalanceContent.UpdateContent);
    }

    public void ShowAwdDialogue()
    {
        ShowContent(awdContent, awdContent.Initialize, awdContent.UpdateContent);
    }

    public void ShowGearboxDialogue()
    {
        ShowContent(gearboxContent, gearboxContent.Initialize, gearboxContent.UpdateContent);
    }

    public void ShowFuelDialogue()
    {
        ShowContent(fuelContent, fuelContent.Initialize, fuelContent.UpdateContent);
    }

    public void ShowTireDialogue()
    {
        ShowContent(tireContent, tireContent.Initialize, tireContent.UpdateContent);
    }

    public void ShowRollcageDialogue()
    {
        ShowContent(rollcageContent, rollcageContent.Initialize, rollcageContent.UpdateContent);
    }

    public void ShowSuspensionDialogue()
    {
        ShowContent(suspensionContent, suspensionContent.Initialize, suspensionContent.UpdateContent);
    }

    public void OnUpgradePurchased()
    {
        updateContent();
        upgradeManager.UpdateUpgradeCards();
        upgradeManager.vehicleName.OnUpgradePurchased();
    }

    // Activates only the given content, initializes it and shows the dialog.
    private void ShowContent(MonoBehaviour content, Action<UpgradeDialogue> initialize, Action update)
    {
        // This list must name every content field; a panel left out would stay visible when
        // another opens.
        MonoBehaviour[] contents = { turboContent, quadBalanceContent, scooterBalanceContent, awdContent, gearboxContent, fuelContent, tireContent, rollcageContent, suspensionContent };
        foreach (MonoBehaviour other in contents)
        {
            // Only the panel whose reference matches stays active, and it is activated before its
            // Initialize runs.
            other.gameObject.SetActive(other == content);
        }
        updateContent = update;
        initialize(this);
        Show();
    }
}
