/*
 * Central sound hub reached through the static instance. It applies the saved music and sound
 * toggles to the SoundManager as global volumes of 0 or 1, and saves any change made by the toggle
 * methods. It wraps SoundManager calls for menu and level music, UI clicks and in-race effects.
 * Menu, pre-loop and level music are found again by the clip they were started with, so each Stop
 * method looks up the playing audio by that same clip. Some effects are delayed or throttled with
 * coroutines on unscaled time, so they still fire while the time scale is 0.
 */
using System.Collections;
using EazyTools.SoundManager;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public AudioClip mainMenuMusic;

    /// <summary>
    /// Clip last passed to PlayLevelMusic. StopLevelMusic and OnLevelGameOver find the playing
    /// music by this clip, so they act on nothing before the first PlayLevelMusic call.
    /// </summary>
    private AudioClip levelLoop;

    /// <summary>
    /// Clip last passed to PlayLevelPreloop, and used the same way by StopLevelPreloop.
    /// </summary>
    private AudioClip levelPreloop;

    public AudioClip gameOverLoop;

    public AudioClip buttonClick;

    public AudioClip dialogueClosed;

    public AudioClip sceneTransition;

    public AudioClip swooshBetweenPages;

    public AudioClip missingCoins;

    public AudioClip purchaseCoins;

    public AudioClip levelStart;

    public AudioClip toolTip;

    public AudioClip chestOpened;

    public AudioClip chestItemAppear;

    public AudioClip chestItemCollected;

    public AudioClip purchaseLevel;

    public AudioClip purchaseSpecialOffer;

    public AudioClip sliderTick;

    public AudioClip timePurchased;

    public AudioClip upgradePurchased;

    public AudioClip driverDown;

    public AudioClip headFlip;

    public AudioClip outOfFuel;

    public AudioClip go;

    public AudioClip newRecordSound;

    public AudioClip newRecordVoice;

    public AudioClip coin;

    public AudioClip coinBag;

    public AudioClip fuel;

    public AudioClip lowFuel;

    public AudioClip wheelLanding1;

    public AudioClip wheelLanding2;

    public AudioClip vehicleBodyLanding1;

    public AudioClip vehicleBodyLanding2;

    public AudioClip neckCrack;

    public AudioClip ticket;

    public AudioClip vehicleUnlocked;

    public AudioClip backFlip;

    public AudioClip frontFlip;

    /// <summary>
    /// Set in Awake by the first AudioController to wake. Later instances leave it pointing at the
    /// first one.
    /// </summary>
    public static AudioController instance;

    [Range(0f, 1f)]
    public float menuMusicVolume;

    [Range(0f, 1f)]
    public float levelMusicVolume;

    public bool isMusicOn = true;

    public bool isSoundOn = true;

    public float musicFadeInSeconds;

    public float musicFadeOutSeconds;

    public float levelFadeInSeconds;

    public float levelFadeOutSeconds;

    /// <summary>
    /// DelaySwoosh clears this for 0.1 s after each page swoosh, so rapid page changes play a
    /// single swoosh.
    /// </summary>
    private bool canPlaySwoosh = true;

    private void Awake()
    {
        // Only the first instance registers. A second one stays in the scene but cannot be reached
        // through instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    private void Start()
    {
        // Settings load before any music starts, so the main menu music begins at the volume the
        // player last chose, which is 0 when music is off.
        LoadSettings();
        if (GameStateManager.Instance.IsMainMenu())
        {
            PlayMainMenuMusic();
        }
    }

    private void LoadSettings()
    {
        isMusicOn = GamePreferences.Instance.GetMusicToggle();
        isSoundOn = GamePreferences.Instance.GetSoundToggle();
        // Toggles map to global volumes of exactly 0 or 1. The per-clip volumes such as
        // menuMusicVolume are passed separately to each Play call.
        SoundManager.globalUISoundsVolume = ((!isSoundOn) ? 0 : 1);
        SoundManager.globalSoundsVolume = ((!isSoundOn) ? 0 : 1);
        SoundManager.globalMusicVolume = ((!isMusicOn) ? 0 : 1);
    }

    /// <summary>
    /// Flips the sound toggle and saves it. It mutes or restores sound effects and UI sounds
    /// together and leaves music alone.
    /// </summary>
    public void ToggleSound()
    {
        if (isSoundOn)
        {
            isSoundOn = false;
            GamePreferences.Instance.SetSoundToggle(toggle: false);
            SoundManager.globalSoundsVolume = 0f;
            SoundManager.globalUISoundsVolume = 0f;
        }
        else
        {
            isSoundOn = true;
            GamePreferences.Instance.SetSoundToggle(toggle: true);
            SoundManager.globalSoundsVolume = 1f;
            SoundManager.globalUISoundsVolume = 1f;
        }
    }

    /// <summary>
    /// Flips the music toggle, saves it and sets only the global music volume to 0 or 1.
    /// </summary>
    public void ToggleMusic()
    {
        if (isMusicOn)
        {
            isMusicOn = false;
            GamePreferences.Instance.SetMusicToggle(toggle: false);
            SoundManager.globalMusicVolume = 0f;
        }
        else
        {
            isMusicOn = true;
            GamePreferences.Instance.SetMusicToggle(toggle: true);
            SoundManager.globalMusicVolume = 1f;
        }
    }

    public void PlayMainMenuMusic()
    {
        // Loops, uses the menu fade times and is removed once it finishes.
        SoundManager.PlayMusic(mainMenuMusic, menuMusicVolume, isLooping: true, isRemoveOnFinish: true, musicFadeInSeconds, musicFadeOutSeconds);
    }

    public void StopMainMenuMusic()
    {
        // Looked up by clip. The null check covers music that was never started or has already
        // been removed.
        Audio musicAudio = SoundManager.GetMusicAudio(mainMenuMusic);
        if (musicAudio != null)
        {
            musicAudio.Stop();
        }
    }

    public void PlayButtonClick()
    {
        SoundManager.PlayUISound(buttonClick);
    }

    /// <summary>
    /// The cool-down starts before the sound plays, so any second call within 0.1 s of real time is
    /// ignored.
    /// </summary>
    public void PlayPageSwoosh()
    {
        if (canPlaySwoosh)
        {
            StartCoroutine(DelaySwoosh());
            SoundManager.PlayUISound(swooshBetweenPages);
        }
    }

    private IEnumerator DelaySwoosh()
    {
        canPlaySwoosh = false;
        // A real-time wait, so the cool-down still ends when the time scale is 0.
        yield return new WaitForSecondsRealtime(0.1f);
        canPlaySwoosh = true;
    }

    public void PlaySceneTransition()
    {
        SoundManager.PlayUISound(sceneTransition);
    }

    public void PlayDialogueClosed()
    {
        SoundManager.PlayUISound(dialogueClosed);
    }

    public void PlayMissingCoins()
    {
        SoundManager.PlayUISound(missingCoins);
    }

    public void PlayPurchaseCoins()
    {
        SoundManager.PlayUISound(purchaseCoins);
    }

    public void PlayPurchaseLevel()
    {
        SoundManager.PlayUISound(purchaseLevel);
    }

    public void PlayPurchaseSpecialOffer()
    {
        SoundManager.PlayUISound(purchaseSpecialOffer);
    }

    public void PlaySound(AudioClip sound)
    {
        SoundManager.PlaySound(sound);
    }

    public void PlayUpgradePurchased()
    {
        SoundManager.PlayUISound(upgradePurchased);
    }

    public void PlayLevelPreloop(AudioClip audioClip)
    {
        levelPreloop = audioClip;
        // The pre-loop plays at menuMusicVolume, not levelMusicVolume. It is kept after finishing,
        // so StopLevelPreloop can still find it by clip.
        SoundManager.PlayMusic(audioClip, menuMusicVolume, isLooping: true, isRemoveOnFinish: false, levelFadeInSeconds, levelFadeOutSeconds);
    }

    public void StopLevelPreloop()
    {
        Audio musicAudio = SoundManager.GetMusicAudio(levelPreloop);
        if (musicAudio != null)
        {
            musicAudio.Stop();
        }
    }

    public void PlayLevelMusic(AudioClip audioClip)
    {
        levelLoop = audioClip;
        SoundManager.PlayMusic(audioClip, levelMusicVolume, isLooping: true, isRemoveOnFinish: true, levelFadeInSeconds, levelFadeOutSeconds);
    }

    public void StopLevelMusic()
    {
        Audio musicAudio = SoundManager.GetMusicAudio(levelLoop);
        if (musicAudio != null)
        {
            musicAudio.Stop();
        }
    }

    public void PlayGo()
    {
        SoundManager.PlaySound(go);
    }

    public void PlayDriverDown()
    {
        // Waits 0.5 s of real time through PlayDelayed. PlayOutOfFuel and PlayHeadFlip use the
        // same delay.
        StartCoroutine(PlayDelayed(driverDown, 0.5f));
    }

    public void PlayOutOfFuel()
    {
        StartCoroutine(PlayDelayed(outOfFuel, 0.5f));
    }

    public void PlayHeadFlip()
    {
        StartCoroutine(PlayDelayed(headFlip, 0.5f));
    }

    private IEnumerator PlayDelayed(AudioClip audioClip, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        SoundManager.PlaySound(audioClip);
    }

    public void PlayNewRecord()
    {
        SoundManager.PlaySound(newRecordVoice);
        // The voice and the sound effect start in the same frame and overlap.
        SoundManager.PlaySound(newRecordSound);
    }

    public void PlayCoinSound()
    {
        // The only effect here given an explicit volume, 0.5.
        SoundManager.PlaySound(coin, 0.5f);
    }

    public void PlayCoinBagSound()
    {
        SoundManager.PlaySound(coinBag);
    }

    public void PlayFuelSound()
    {
        SoundManager.PlaySound(fuel);
    }

    public void PlayLowFuelSound()
    {
        SoundManager.PlaySound(lowFuel);
    }

    public void OnLevelGameOver()
    {
        if (levelLoop != null)
        {
            // Fades the level loop to volume 0 over levelFadeInSeconds instead of stopping it.
            SoundManager.GetMusicAudio(levelLoop).SetVolume(0f, levelFadeInSeconds);
        }
    }

    public void PlayGameOverLoop()
    {
        // Plays at levelMusicVolume with the level fade times and is kept after finishing, because
        // isRemoveOnFinish is false.
        SoundManager.PlayMusic(gameOverLoop, levelMusicVolume, isLooping: true, isRemoveOnFinish: false, levelFadeInSeconds, levelFadeOutSeconds);
    }

    public void OnPause()
    {
        // Only music and sound effects are paused, because UI sounds are not part of these two
        // calls. OnResume brings everything back through ResumeAll.
        SoundManager.PauseAllMusic();
        SoundManager.PauseAllSounds();
    }

    public void OnResume()
    {
        SoundManager.ResumeAll();
    }

    public void PlayRandomWheelLandingSound()
    {
        // Picks a clip by the parity of the current wall-clock second: at second 14 the first clip
        // plays and at 15 the second. Calls made within the same second always pick the same clip.
        if (System.DateTime.Now.Second % 2 == 0)
        {
            SoundManager.PlaySound(wheelLanding1);
        }
        else
        {
            SoundManager.PlaySound(wheelLanding2);
        }
    }

    public void PlayRandomBodyImpactSound()
    {
        // Uses the same second-parity choice as the wheel landing sound.
        if (System.DateTime.Now.Second % 2 == 0)
        {
            SoundManager.PlaySound(vehicleBodyLanding1);
        }
        else
        {
            SoundManager.PlaySound(vehicleBodyLanding2);
        }
    }

    public void PlayLevelStart()
    {
        // Plays through the music channel at full volume, once, with no fade in or out.
        SoundManager.PlayMusic(levelStart, 1f, isLooping: false, isRemoveOnFinish: true, 0f, 0f);
    }

    public void PlayNeckCrack()
    {
        // The neck crack waits only 0.1 s, shorter than the 0.5 s that PlayDelayed uses.
        StartCoroutine(NeckCrackDelayed());
    }

    private IEnumerator NeckCrackDelayed()
    {
        yield return new WaitForSecondsRealtime(0.1f);
        SoundManager.PlaySound(neckCrack);
    }

    public void PlayChestOpen()
    {
        SoundManager.PlaySound(chestOpened);
    }

    public void PlayChestItemAppear()
    {
        SoundManager.PlaySound(chestItemAppear);
    }

    public void PlayChestItemCollected()
    {
        SoundManager.PlaySound(chestItemCollected);
    }

    public void PlayToolTipSound()
    {
        SoundManager.PlaySound(toolTip);
    }

    public void PlayTicketCollected()
    {
        SoundManager.PlaySound(ticket);
    }

    public void PlayBackFlipPerformed()
    {
        SoundManager.PlaySound(backFlip);
    }

    public void PlayFrontFlipPerformed()
    {
        SoundManager.PlaySound(frontFlip);
    }

    public void PlayVehicleUnlocked()
    {
        SoundManager.PlaySound(vehicleUnlocked);
    }

    public void PlaySliderTick()
    {
        SoundManager.PlaySound(sliderTick);
    }

    /// <summary>
    /// Plays the time purchase effect. The name lacks the Play prefix used by the other methods.
    /// </summary>
    public void PurchaseTime()
    {
        SoundManager.PlaySound(timePurchased);
    }
}
