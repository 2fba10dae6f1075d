/*
 * Switches from the vehicle camera to the player camera on dismount and can slow time to a halt.
 * BlendCameras activates the player virtual camera, waits for the Cinemachine brain to finish
 * blending, then disables the vehicle camera. SlowdownTime eases timeScale from 1 to minTimeScale,
 * then StopTime eases it to 0. Both keep fixedDeltaTime at 0.02 times timeScale, and StopSlowdown
 * cancels them and freezes time at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class CameraFollower : MonoSingleton<CameraFollower>
{
    public float minTimeScale;
    public float slowdownDuration;
    public float gameoverStopDuration;
    public bool slowdownOnDismount;

    public CinemachineBrain brain;
    public CinemachineVirtualCamera VehicleVCam;
    public CinemachineVirtualCamera PlayerVCam;

    public void OnPlayerDismount()
    {
        StartCoroutine(BlendCameras());

        if (slowdownOnDismount && DemoLevelManager.Instance == null)
        {
            StartCoroutine(SlowdownTime());
        }
    }

    public void OnPlayerExitDismount()
    {
        StartCoroutine(BlendCameras());
    }

    private IEnumerator BlendCameras()
    {
        PlayerVCam.gameObject.SetActive(true);
        // This short realtime wait lets the blend begin before IsBlending is polled. Being
        // realtime, it still runs while timeScale is reduced.
        yield return new WaitForSecondsRealtime(0.1f);

        while (brain.IsBlending)
        {
            yield return null;
        }

        VehicleVCam.gameObject.SetActive(false);
    }

    private IEnumerator SlowdownTime()
    {
        float accum = 0;
        while (accum <= slowdownDuration)
        {
            // accum advances a fixed 1/60 per physics step rather than by elapsed time. Example:
            // minTimeScale 0.2, slowdownDuration 1 and accum 0.5 give timeScale 0.2 + 0.8 * 0.5 =
            // 0.6.
            accum += 1f / 60f;
            var t = accum / slowdownDuration;
            Time.timeScale = minTimeScale + (1f - minTimeScale) * (1 - Mathf.Clamp01(t));
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            yield return new WaitForFixedUpdate();
        }

        StartCoroutine(StopTime());
    }

    private IEnumerator StopTime()
    {
        float accum = 0;
        while (accum <= gameoverStopDuration)
        {
            accum += 1f / 60f;
            var t = accum / gameoverStopDuration;
            // Example: minTimeScale 0.2 at t 0.5 gives 0.1. Scaling fixedDeltaTime with timeScale
            // keeps the same number of physics steps per real second.
            Time.timeScale = minTimeScale - minTimeScale * Mathf.Clamp01(t);
            Time.fixedDeltaTime = 0.02f * Time.timeScale;

            yield return new WaitForFixedUpdate();
        }

        Time.timeScale = 0;
        Time.fixedDeltaTime = 0;
    }

    public void StopSlowdown()
    {
        StopAllCoroutines();
        Time.timeScale = 0;
        Time.fixedDeltaTime = 0;
    }
}
