/*
 * Detects wheelies from the vehicle's AirDetector and rewards them. Each frame, a wheelie counts
 * while the body is off the ground, the front wheel is lifted, the rear wheel is down and forward
 * speed is at least minVelocityThreshold. After wheelieDelay seconds of that it shows the banner,
 * pays coins at a fixed rate and shows the elapsed time. Any break in the conditions hides the
 * banner and resets both timers.
 */
using System.Collections;
using SunCubeStudio.Localization;
using TMPro;
using UnityEngine;

public class WheelieTrickController : MonoBehaviour {
    public float wheelieDelay;
    public float accum;
    public bool isWheelieing;
    public bool showDebugRays = false;
    public float minVelocityThreshold;
    public float frontLiftThreshold;
    public float rearGroundThreshold;

    public float coinAccum;
    public float coinRewardRate = .2f;
    public int coinRewardAmount = 1;

    public TextMeshProUGUI wheelieText;

    public Animator revealAnimator;
    public Animator hideAnimator;
    public bool isHiding;

    AirDetector airDetector;
    private CoinCollector coinCollector;

    private void Start() {
        airDetector = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<AirDetector>();
        coinCollector = GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<CoinCollector>();
    }

    private void Update() {
        // Get wheel lift states
        bool frontLifted = airDetector.isFrontWheelLifted;
        bool rearLifted = airDetector.isRearWheelLifted;

        // Check for wheelie conditions
        if (!airDetector.isVehicleBodyTouchingGround &&
            frontLifted &&
            !rearLifted &&
            airDetector.vehicleBody.velocity.x >= minVelocityThreshold) {
            //accumulate times
            if (isHiding) return; //if hiding, we don't wait, just abort completely
            accum += Time.deltaTime;
            coinAccum += Time.deltaTime;
            //if wheelieing, invoke event
            if (accum >= wheelieDelay) {
                if (!isWheelieing) {
                    isWheelieing = true;
                    WheelieStarted();
                }
                UpdateWheelieing();
            }
        } else {
            //if not wheelieing and was wheelieing, call stop
            if (isWheelieing) {
                isWheelieing = false;
                WheelieStopped();
            }

            accum = 0;
            coinAccum = 0;
        }

    }

    private void WheelieStarted() {
        revealAnimator.Play("Show");
        hideAnimator.Play("Show");
        
    }

    private void WheelieStopped() {
        hideAnimator.Play("Hide");
        StartCoroutine(ResetAnimation());
    }

    /// <summary>
    /// isHiding spans one fixed step plus 1.5 s, the time the hide animation gets before both
    /// animators are set back.
    /// </summary>
    IEnumerator ResetAnimation() {
        isHiding = true;
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(1.5f);
        hideAnimator.Play("None");
        revealAnimator.Play("Hide");
        isHiding = false;
    }

    private void UpdateWheelieing() {
        //reward coins for the accumulated wheelie time
        //update wheelie text with the accumulated time
        if(coinAccum >= coinRewardRate) {
            coinAccum -= coinRewardRate;
            coinCollector.OnTrickPerformed(coinRewardAmount);
        }
        string text = LocalizationService.Instance.GetTextByKey(wheelieText.GetComponent<UILocalization>()._key);
        // accum includes the wheelieDelay wait and is shown to one decimal: 3.46 becomes
        // RoundToInt(34.6) = 35, then 3.5.
        wheelieText.text = text + "\n+" + Mathf.RoundToInt(accum * 10) / 10f + LocalizationService.Instance.GetTextByKey("unit_seconds");
    }
}
