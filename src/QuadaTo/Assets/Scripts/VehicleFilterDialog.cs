/*
 * Dialogue whose Show and Hide play the shared button click before the base behavior; its shown
 * and hidden hooks do nothing.
 */
using UnityEngine;

public class VehicleFilterDialog : Dialogue {

    public void Show()
    {
        AudioController.instance.PlayButtonClick();
        base.Show();
    }

    public void Hide()
    {
        AudioController.instance.PlayButtonClick();
        base.Hide();
    }

    protected override void OnDialogueShown()
    {
        
    }

    protected override void OnDialogueHidden()
    {
        
    }
}
