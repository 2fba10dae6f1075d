/*
 * Counts full rotations of the tagged vehicle and rewards each one with a sound, a reveal
 * animation and coins. Each Update reads the z Euler angle and sets passed90, passed180 and
 * passed270, each only after the previous one. Any angle below 90 clears all three. Once all three
 * are set, an angle above angleThreshold completes a flip, which pays out only while the vehicle
 * controller is not game over.
 */
using UnityEngine;
using TMPro;

public class BackFlipTrickController : MonoBehaviour
{
    public TextMeshProUGUI wheelieText;
    public Animator revealAnimator;
    public Animator hideAnimator;

    private AirDetector airDetector;
    private CoinCollector coinCollector;

    [Range(0, 359)]
    public int angleThreshold;
    private Transform target;
    
    private bool passed90;
    private bool passed180;
    private bool passed270;

    public int flipsPerformed;
    public int coinRewardAmount = 25;

    void Start()
    {
        airDetector =  GameObject.FindGameObjectWithTag("Vehicle").GetComponent<AirDetector>();
        target = airDetector.transform;
        coinCollector =  GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<CoinCollector>();
    }

    void Update()
    {
        UpdateRotation();
    }

    private void UpdateRotation()
    {
        var angle = target.rotation.eulerAngles.z;
        // Example with angleThreshold 300: frames at 100, 200 and 280 set the three flags, then
        // 310 counts a flip and resets them. If the angle goes from 280 straight to 10, the angle
        // < 90 check clears the flags without counting a flip.
        if (angle > angleThreshold && passed90 && passed180 && passed270)
        {
            CompletedRotation();
            passed90 = false;
            passed180 = false;
            passed270 = false;
        }

        if (angle < 90)
        {
            passed90 = false;
            passed180 = false;
            passed270 = false;
        }

        if (angle >= 90 && angle < 180)
        {
            passed90 = true;
        }

        // Requiring passed90 stops a rotation that enters the upper half from 359 downward from
        // counting.
        if (angle >= 180 && passed90)
        {
            passed180 = true;
        }
        
        if (angle >= 270 && passed90 && passed180)
        {
            passed270 = true;
        }
    }

    private void CompletedRotation()
    {
        if (!airDetector.vehicleController.isGameOver)
        {
            PerformedFlip();
        }
    }

    private void PerformedFlip()
    {
        AudioController.instance.PlayBackFlipPerformed();
        revealAnimator.Play("Show");
        flipsPerformed++;
        coinCollector.OnTrickPerformed(coinRewardAmount);
    }
}
