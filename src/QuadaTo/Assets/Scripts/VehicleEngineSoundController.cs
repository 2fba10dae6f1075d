/*
 * Mixes three looping engine clips by an rpm progress value read each frame from HudRpmHand. Idle
 * stays at a fixed level, the low clip rises and then fades across its band, and the high clip
 * fades in above highRpmVolumeStart, each scaled by engineVolume. GameStarted must run first: it
 * starts the loops and the fade-in that Update's isEngineStarted gate waits for. Coroutines fade
 * engineVolume in and out, and a backfire clip plays when gas is released at high torque.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EazyTools.SoundManager;

public class VehicleEngineSoundController : MonoBehaviour
{
    public AudioClip engineIdle;
    public AudioClip engineLowRpm;
    public AudioClip engineHighRpm;

    public AudioClip fireBack;

    public VehicleController controller;

    [Range(0,1)]
    public float engineVolume;

    [Range(0, 1)]
    public float idleVolume;

    [Range(0, 1)]
    public float lowVolume;

    [Range(0, 1)]
    public float highVolume;

    public float lowRpmMinVolume;
    public float idleVolumeEnd;
    public float lowRpmMaxVolumeStart;
    public float lowRpmMaxVolumeEnd;
    
    public float lowRpmVolumeEnd;

    public float minEnginePitchLowRPM;
    public float maxEnginePitchLowRPM;

    public float minEnginePitchHighRPM;
    public float maxEnginePitchHighRPM;

    public float idlePitch;

    public float highRpmVolumeStart;


    bool isEngineStarted;

    /// <summary>
    /// Floor returned by GetRelativeProgress and the starting volume of each loop.
    /// </summary>
    float minVolume = 0.01f;

    int reference;

    Audio idleAudio;
    Audio lowAudio;
    Audio highAudio;

    public float progress;

    public float gasReleasedThreshold;
    public bool isGasPressed;

    

    // Update is called once per frame
    public void Update()
    {
        if (!isEngineStarted) return;

        progress = HudRpmHand.instance.GetCurrentRpmProgress();

        float idleVol = 1.0f - GetRelativeProgress(progress, 0, idleVolumeEnd);
        idleAudio.SetVolume(engineVolume * idleVolume * 1.0f, 0f); 
        idleAudio.audioSource.pitch = idlePitch;

        float lowPitch = minEnginePitchLowRPM + (maxEnginePitchLowRPM - minEnginePitchLowRPM) * GetRelativeProgress(progress, 0, lowRpmVolumeEnd);
        lowAudio.audioSource.pitch = lowPitch;
        
            // idleVol is reused here for the low clip's level. Below lowRpmMaxVolumeEnd it rises
            // until lowRpmMaxVolumeStart, and from there it falls until lowRpmVolumeEnd, never
            // below lowRpmMinVolume. Example: lowRpmMaxVolumeStart 0.2 with progress 0.1 gives
            // 0.5.
            float lowVolumeStart = GetRelativeProgress(progress, 0, lowRpmMaxVolumeStart);
            float lowVolumeEnd = 1.0f - GetRelativeProgress(progress, lowRpmMaxVolumeEnd, lowRpmVolumeEnd);

            if (progress >= lowRpmMaxVolumeEnd)
            {
                idleVol = lowVolumeEnd;
            }
            else {
                idleVol = lowVolumeStart;
            }

        lowAudio.SetVolume(engineVolume * lowVolume * Mathf.Clamp(idleVol, lowRpmMinVolume, 1.0f), 0f);


        highAudio.SetVolume(engineVolume * highVolume * GetRelativeProgress(progress, highRpmVolumeStart, 1f));
        float highPitch = minEnginePitchHighRPM + (maxEnginePitchHighRPM - minEnginePitchHighRPM) * GetRelativeProgress(progress, highRpmVolumeStart, 1f);
        highAudio.audioSource.pitch = highPitch;



        // Look for fire back sound
        if ((controller.motionController.isGasPressed && !controller.motionController.isBrakePressed))
        {
            // isGasPressed latches while driving forward or reversing. On the first frame neither
            // holds, a backfire plays once if the torque scale is still above
            // gasReleasedThreshold.
            isGasPressed = true;
        }
        else if (!controller.motionController.isGasPressed && controller.motionController.isBrakePressed && controller.isReversing)
        {
            isGasPressed = true;
        }else {
            if (isGasPressed && controller.torqueDelivery.GetTorqueOutputScale() >  gasReleasedThreshold && fireBack != null)
            {
                SoundManager.PlaySound(fireBack, engineVolume);
            }
            isGasPressed = false;
        }
    }

    /// <summary>
    /// Maps progress to 0..1 across start..end, floored at minVolume. Example: start 0.2, end 0.6
    /// and progress 0.4 give 0.5, while progress 0.1 gives 0.01.
    /// </summary>
    float GetRelativeProgress(float progress, float start, float end)
    {
        if (progress < start)
            return minVolume;

        if (progress > end)
            return 1f;

        return Mathf.Clamp((progress - start) / (end - start),minVolume,1f);
    }


    public void GameStarted()
    {
       int idleId = SoundManager.PlaySound(engineIdle, minVolume, true, null);
       int lowId = SoundManager.PlaySound(engineLowRpm, minVolume, true, null);
       int highId = SoundManager.PlaySound(engineHighRpm, minVolume, true, null);

       idleAudio = SoundManager.GetSoundAudio(idleId);
       lowAudio = SoundManager.GetSoundAudio(lowId);
       highAudio = SoundManager.GetSoundAudio(highId);

        StartEngine();      
    }

    public void StartEngine()
    {
        isEngineStarted = true;
        StartCoroutine(StartVolume());
    }


    public void StopEngine()
    {
        // Stopping first keeps a running fade-in from overwriting the fade-out, which starts from
        // whatever engineVolume is at that moment.
        StopAllCoroutines();
        StartCoroutine(EndVolume());
    }

    /// <summary>
    /// Ramps engineVolume from 0 to its previous value over 3 unscaled seconds; Update multiplies
    /// every clip by it, so all three fade together.
    /// </summary>
    IEnumerator StartVolume()
    {
        float duration = 3;
        float accum = 0;

        float targetVolume = engineVolume;
        engineVolume = 0;

        while (accum < duration)
        {
            engineVolume = (accum / duration) * targetVolume;
            yield return null;
            accum += Time.unscaledDeltaTime;
        }

        engineVolume = targetVolume;
    }

    IEnumerator EndVolume()
    {
        float duration = 1.5f;
        float accum = 0;

        float startEngineVolume = engineVolume;

        while (accum < duration)
        {
            float progress = 1.0f - (accum / duration);
            engineVolume = progress * startEngineVolume;
            // Fixed 1/60 s steps, so the loop always runs 90 times, and realtime waits ignore
            // Time.timeScale.
            yield return new WaitForSecondsRealtime(1.0f/60.0f);
            accum += 1.0f / 60.0f;
        }

        engineVolume = 0;
    }
}
