/*
 * Drives one reward card on a chest-opening screen by keeping at most one of four reward children
 * active. Each Reveal method activates a child and initializes it from the chest. Reveal then
 * plays "Show" and slides the card from startPosition to its laid-out position, and input turns on
 * only when the slide ends. The children call back into the slot: the free gift switches it to
 * coins, and the others call OnCollectReward. SaveCollectedReward saves whichever child is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class RewardSlot : MonoBehaviour 
{
    public Vector3 startPosition;
    public Vector3 endPosition;
    public float duration;

    /// <summary>
    /// Assigned in Reveal, so AppearAnimation and SkipAnimation need a Reveal to have run first.
    /// </summary>
    RectTransform rectTransform;

    public RewardCoins coinReward;
    public RewardGems gemReward;
    public RewardFreeGift freeGiftReward;
    public RewardCustomization customizationReward;

    /// <summary>
    /// Set by Reveal and cleared only by ResetCustomizationReward; Reset and OnFreeGiftRecieved
    /// leave it as it is.
    /// </summary>
    public bool isRevealed;

    public void Reset()
    {
        customizationReward.gameObject.SetActive(false);
        coinReward.gameObject.SetActive(false);
        gemReward.gameObject.SetActive(false);
        freeGiftReward.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each enable starts the card invisible and unclickable with the animator off, so nothing
    /// shows until a Reveal or SkipAnimation.
    /// </summary>
    void OnEnable()
    {
        GetComponent<Animator>().enabled = false;
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }

    public void RevealCustomizationReward(Chest chest, RewardCustomization.CustomizationRewardMeta meta)
    {
        customizationReward.gameObject.SetActive(true);
        coinReward.gameObject.SetActive(false);
        gemReward.gameObject.SetActive(false);
        freeGiftReward.gameObject.SetActive(false);

        customizationReward.Initialize(this, chest, meta);

        Reveal();
    }

    public void ResetCustomizationReward()
    {
        customizationReward.gameObject.SetActive(false);
        coinReward.gameObject.SetActive(false);
        gemReward.gameObject.SetActive(false);
        freeGiftReward.gameObject.SetActive(false);

        isRevealed = false;
    }

    public void RevealCoinReward(Chest chest)
    {
        customizationReward.gameObject.SetActive(false);
        coinReward.gameObject.SetActive(true);
        gemReward.gameObject.SetActive(false);
        freeGiftReward.gameObject.SetActive(false);

        coinReward.Initialize(this, chest);
        Reveal();
    }

    public void RevealGemReward(Chest chest)
    {
        customizationReward.gameObject.SetActive(false);
        coinReward.gameObject.SetActive(false);
        gemReward.gameObject.SetActive(true);
        freeGiftReward.gameObject.SetActive(false);

        gemReward.Initialize(this, chest);
        Reveal();
    }

    public void RevealFreeGiftReward(Chest chest)
    {
        customizationReward.gameObject.SetActive(false);
        coinReward.gameObject.SetActive(false);
        gemReward.gameObject.SetActive(false);
        freeGiftReward.gameObject.SetActive(true);

        freeGiftReward.Initialize(this, chest);
        Reveal();
    }

    /// <summary>
    /// Turns a free-gift card into a coin card after the ad reward; unlike Reveal it plays
    /// "ShowGift" without the slide and leaves isRevealed unchanged.
    /// </summary>
    public void OnFreeGiftRecieved(int coins)
    {
        AudioController.instance.PlayChestItemAppear();
        GetComponent<Animator>().enabled    = true;
        GetComponent<Animator>().Play("ShowGift");

        customizationReward.gameObject.SetActive(false);
        coinReward.gameObject.SetActive(true);
        gemReward.gameObject.SetActive(false);
        freeGiftReward.gameObject.SetActive(false);

        coinReward.InitializeFreeGift(this, coins);
    }

    void Reveal()
    {
        AudioController.instance.PlayChestItemAppear();
        isRevealed                  = true;
        rectTransform               = this.transform as RectTransform;
        // The laid-out position at reveal time becomes the slide target, so the card must already
        // be placed when this runs.
        endPosition                 = rectTransform.localPosition;
        print ("end position: " + endPosition.ToString());
        GetComponent<Animator>().enabled    = true;
        GetComponent<Animator>().Play("Show");

        StartCoroutine(AppearAnimation());
    }

    public void OnCollectReward()
    {
        AudioController.instance.PlayChestItemCollected();
        GetComponent<Animator>().enabled 	= true;
        GetComponent<Animator>().Play("Hide");
    }

    /// <summary>
    /// Each fixed step adds fixedDeltaTime; with duration 0.5 and a 0.02 step that is 25 steps, and
    /// Clamp01 lands the last one exactly on endPosition.
    /// </summary>
    IEnumerator AppearAnimation()
    {
        float accum = 0;

        Vector3 currentPosition = startPosition;

        Vector3 currentVelocity = Vector3.zero;
        while(accum <= duration)
        {
            accum += Time.fixedDeltaTime;

            rectTransform.localPosition = Vector3.Lerp(startPosition, endPosition, Mathf.Clamp01(accum / duration));
            yield return new WaitForFixedUpdate();
        }

        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    /// <summary>
    /// Jumps straight to the state of a finished reveal: it stops the slide and the animator and
    /// sets scale, position, alpha and input directly.
    /// </summary>
    public void SkipAnimation()
    {
        StopAllCoroutines();
        GetComponent<Animator>().enabled 	= false;
        rectTransform.localScale            = Vector3.one;
        rectTransform.localPosition         = endPosition;
        CanvasGroup cg                      = GetComponent<CanvasGroup>();
        cg.alpha                            = 1;
        cg.interactable                     = true;
        cg.blocksRaycasts                   = true;
    }

    /// <summary>
    /// Only the first active child in this order is saved. A free gift saves nothing until
    /// OnFreeGiftRecieved activates the coin child.
    /// </summary>
    public void SaveCollectedReward()
    {
        if (coinReward.gameObject.activeSelf)
        {
            coinReward.SaveCollectedCoins();
        }
        else if (gemReward.gameObject.activeSelf)
        {
            gemReward.SaveCollectedGems();
        }
        else if (customizationReward.gameObject.activeSelf)
        {
            customizationReward.SaveCollectedCustomization();
        }
    }
}
