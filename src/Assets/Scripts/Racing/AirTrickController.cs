/*
 * Shows an air time banner and pays coins while the vehicle stays fully airborne. Each frame it
 * reads the AirDetector on the object tagged Vehicle. After airingDelay seconds of continuous
 * airing, it plays the reveal animations, awards coinRewardAmount every coinRewardRate seconds and
 * prints the elapsed time. Landing plays the hide animation, and no new streak starts until that
 * animation has finished.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class AirTrickController : MonoBehaviour
{
    public TextMeshProUGUI airText;
    public int coinRewardAmount;
    public float coinRewardRate;
    public float airingDelay;
    public float accum;
    public float coinAccum;
    public bool isAiring;
    public bool isHiding;
    public Animator revealAnimator;
    public Animator hideAnimator;

    private AirDetector airDetector;
    private CoinCollector coinCollector;

    private void Start()
    {
        airDetector = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<AirDetector>();
        coinCollector = GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<CoinCollector>();
    }

    private void Update()
    {
        // While isHiding is set the else branch runs, so the timers stay at zero until the hide
        // animation ends.
        if (airDetector.isVehicleBodyTouchingGround == false && airDetector.isAiring == true && !isHiding)
        {
            if (!isHiding)
            {
                accum += Time.deltaTime;
                coinAccum += Time.deltaTime;
                if (accum >= airingDelay)
                {
                    if (!isAiring)
                    {
                        isAiring = true;
                        OnStartedAiring();
                    }
                    UpdateAiring();
                }
            }
        }
        else
        {
            if (isAiring)
            {
                isAiring = false;
                OnStoppedAiring();
            }
            accum = 0;
            coinAccum = 0;
        }
    }

    private void OnStartedAiring()
    {
        revealAnimator.Play("Show");
        hideAnimator.Play("Show");
    }

    private void OnStoppedAiring()
    {
        hideAnimator.Play("Hide");
        StartCoroutine(ResetAnimation());
    }

    private IEnumerator ResetAnimation()
    {
        isHiding = true;
        // Waits one physics step before reading the current clip length. That wait is then done in
        // scaled time.
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(hideAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.length);
        hideAnimator.Play("None");
        revealAnimator.Play("Hide");
        isHiding = false;
    }

    private void UpdateAiring()
    {
        if (coinAccum >= coinRewardRate)
        {
            // Subtracting keeps the remainder, and at most one reward is paid per frame.
            coinAccum -= coinRewardRate;
            coinCollector.OnTrickPerformed(coinRewardAmount);
        }

        var airKey = airText.GetComponent<SunCubeStudio.Localization.UILocalization>()._key;
        var airLocString = LocalizationService.Instance.GetTextByKey(airKey);
        // Rounds to one decimal: 2.47 s becomes 24.7, then 25, then 2.5. The time shown includes
        // airingDelay.
        airText.text = airLocString + "\n+" + Mathf.RoundToInt((accum * 10)) / 10f + LocalizationService.Instance.GetTextByKey("unit_seconds");
    }
}
