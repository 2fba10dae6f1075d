/*
 * Keeps the toggle graphic active while the chosen channel, music or sound, is on in
 * AudioController. A press plays a click, flips that channel and reads the state back to redraw
 * the graphic.
 */
using UnityEngine;

// The music or sound on/off switch of the settings dialog.
public class VolumeToggleButton : MonoBehaviour
{
    public enum VolumeType
    {
        Music,
        Sound
    }

    public VolumeType volumeType;

    public GameObject toggle;

    public void Initialize()
    {
        toggle.SetActive(IsTurnedOn());
    }

    public void OnButtonPressed()
    {
        AudioController.instance.PlayButtonClick();

        if (volumeType == VolumeType.Music)
        {
            AudioController.instance.ToggleMusic();
        }
        else
        {
            AudioController.instance.ToggleSound();
        }
        toggle.SetActive(IsTurnedOn());
    }

    private bool IsTurnedOn()
    {
        return volumeType == VolumeType.Music ? AudioController.instance.isMusicOn : AudioController.instance.isSoundOn;
    }
}
