/*
 * Rotates timed special offers. Each offer is shown for a day, measured from a timestamp saved in
 * preferences. A saved index of −1 means the starter pack, −10 means nothing is left to offer, and
 * any other value is a position in specialOffers. Start restores the saved state or moves on once
 * time has run out. A countdown coroutine updates the timer text and, when it reaches zero,
 * advances to the next offer that isn't purchased. A purchase stops the countdown and advances at
 * once.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

public class SpecialOfferManager : MonoBehaviour
{
    public SpecialOffer starterPackOffer;

    public SpecialOffer[] specialOffers;
    public TextMeshProUGUI timeText;
    public GameObject specialOfferHeader;

    /// <summary>
    /// 1440 minutes is turned into a TimeSpan of 24 hours and 0 minutes in GetRemainingTimeSpan.
    /// </summary>
    public readonly int specialOfferDuration = 1440; // 1 day in minutes

    private void Start()
    {
        specialOfferHeader.SetActive(true);
        
        // Every offer panel starts hidden, and at most one is switched back on below.
        starterPackOffer.gameObject.SetActive(false);

        foreach (var specialOffer in specialOffers)
        {
            specialOffer.gameObject.SetActive(false);
        }

        // −1 is also the default, so a player with no saved index starts on the starter pack.
        int currentSpecialOfferIndex = GamePreferences.Instance.GetSpecialOfferIndex(-1);
        if (currentSpecialOfferIndex == -10)
        {
            // All the special offers are already purchased
            specialOfferHeader.SetActive(false);
        }
        else if (currentSpecialOfferIndex == -1)
        {
            float timeRemainingInSpecialOffer = GetTimeRemainingSinceTimeStamp();
            if (timeRemainingInSpecialOffer > 0)
            {
                starterPackOffer.ShowSpecialOffer(-1);
                StartCoroutine(CountDownTime());
                print("SPECIAL OFFER: First time showing STARTER PACK");
            }
            else
            {
                // Starter pack special offer time expired, show next offer
                currentSpecialOfferIndex = 0;
                // Once the starter pack's time is up, the search starts from the first regular
                // offer.
                ShowSpecialOfferWithIndex(currentSpecialOfferIndex);
                print("SPECIAL OFFER: STARTER PACK time expired, showing next offer available");
            }
        }
        else
        {
            float timeRemainingInSpecialOffer = GetTimeRemainingSinceTimeStamp();

            if (timeRemainingInSpecialOffer > 0)
            {
                // Resuming keeps the saved timestamp, so the countdown continues where it left off
                // and does not restart.
                ResumeSpecialOfferWithIndex(currentSpecialOfferIndex);
                print("SPECIAL OFFER: Resuming special offer with index " + currentSpecialOfferIndex);
            }
            else
            {
                // Wraps to 0 past the last offer. With four offers, for example, index 3 moves on
                // to 0.
                int nextSpecialOfferIndex = currentSpecialOfferIndex + 1 >= specialOffers.Length ? 0 : currentSpecialOfferIndex + 1;
                
                ShowSpecialOfferWithIndex(nextSpecialOfferIndex);
                print("SPECIAL OFFER: Special offer expired with index " + currentSpecialOfferIndex + " showing next offer with index " + nextSpecialOfferIndex);
            }
        }
    }

    private void ResumeSpecialOfferWithIndex(int index)
    {
        specialOffers[index].ShowSpecialOffer(index);
        StartCoroutine(CountDownTime());
    }

    /// <summary>
    /// Searches forward from index to the end, then wraps from 0, and shows the first offer that
    /// isn't purchased. Showing an offer saves its index and a fresh timestamp, which starts a new
    /// 24-hour window. For example, with index 2 and offers 2 and 3 already purchased, offer 0 is
    /// chosen.
    /// </summary>
    private void ShowSpecialOfferWithIndex(int index)
    {
        bool[] purchasedSpecialOffers = GetAvailableSpecialOffers();

        for (int i = index; i < purchasedSpecialOffers.Length; i++)
        {
            if (!purchasedSpecialOffers[i])
            {
                GamePreferences.Instance.SetSpecialOfferIndex(i);
                GamePreferences.Instance.SetSpecialOfferTimeStamp(DateTime.Now.ToString());

                specialOffers[i].ShowSpecialOffer(i);
                StartCoroutine(CountDownTime());
                print("SPECIAL OFFER: Special offers purchased " + purchasedSpecialOffers.ToElementsString());
                return;
            }
        }

        // The wrap-around pass covers only the indices before index, because the first loop
        // already checked the rest.
        for (int i = 0; i < index; i++)
        {
            if (!purchasedSpecialOffers[i])
            {
                GamePreferences.Instance.SetSpecialOfferIndex(i);
                GamePreferences.Instance.SetSpecialOfferTimeStamp(DateTime.Now.ToString());

                specialOffers[i].ShowSpecialOffer(i);
                StartCoroutine(CountDownTime());
                print("SPECIAL OFFER: Special offers purchased " + purchasedSpecialOffers.ToElementsString());
                return;
            }
        }

        // No offer available anymore
        specialOfferHeader.SetActive(false);
        // When every offer is purchased, −10 is saved so that Start hides the header on later
        // launches.
        GamePreferences.Instance.SetSpecialOfferIndex(-10);
        print("SPECIAL OFFER: No other special offer is available " + purchasedSpecialOffers.ToElementsString());
    }

    private bool[] GetAvailableSpecialOffers()
    {
        // true means the offer has already been purchased; the caller's variable name matches
        // this, not the method name.
        bool[] isPurchased = new bool[specialOffers.Length];
        for (int i = 0; i < specialOffers.Length; i++)
        {
            isPurchased[i] = GamePreferences.Instance.IsSpecialOfferPurchased(specialOffers[i].offerId.ToString());
        }

        return isPurchased;
    }

    private IEnumerator CountDownTime()
    {
        string timeRemainingString = string.Empty;
        
        print("SPO: Get time remaining since time stamp: " + GetTimeRemainingSinceTimeStamp());
        // The timer text is refreshed once per real-time second, so it keeps counting even when
        // timeScale is 0.
        while (GetTimeRemainingSinceTimeStamp() >= 0f)
        {
            TimeSpan timeRemaining = GetRemainingTimeSpan();
            timeText.text = timeRemainingString.FormatTime(timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
            yield return new WaitForSecondsRealtime(1);
        }

        timeText.text = timeRemainingString.FormatTime(0, 0, 0);
        
        CountDownTimeEnded();
    }

    private void CountDownTimeEnded()
    {
        int specialOfferIndex = GamePreferences.Instance.GetSpecialOfferIndex(-1);
        // When the starter pack runs out, the regular rotation begins at index 0.
        if (specialOfferIndex == -1)
        {
            starterPackOffer.gameObject.SetActive(false);
            ShowSpecialOfferWithIndex(0);
            return;
        }
        
        specialOffers[specialOfferIndex].gameObject.SetActive(false);
        // The expired offer is hidden and the search starts at the next index, wrapping to 0 after
        // the last.
        specialOfferIndex = specialOfferIndex + 1 >= specialOffers.Length ? 0 : specialOfferIndex + 1;
        ShowSpecialOfferWithIndex(specialOfferIndex);
    }

    private TimeSpan GetRemainingTimeSpan()
    {
        DateTime timeStamp = DateTime.Parse(GamePreferences.Instance.GetSpecialOfferTimeStamp());
        // The end time is the saved timestamp plus 24 hours; the result turns negative once that
        // moment has passed.
        TimeSpan offset = new TimeSpan(specialOfferDuration / 60, specialOfferDuration % 60, 0);
        
        DateTime dateEnd = timeStamp.Add(offset);
        DateTime dateNow = DateTime.Now;
        TimeSpan result = dateEnd.Subtract(dateNow);
        return result;
    }

    private float GetTimeRemainingSinceTimeStamp()
    {
        return (float)GetRemainingTimeSpan().TotalSeconds;
    }

    public void OnSpecialOfferPurchased(int index)
    {
        // Stopping the running countdown keeps it from firing CountDownTimeEnded for the offer
        // that was just bought.
        StopAllCoroutines();
        int indexOfOfferToShow = index + 1 >= specialOffers.Length ? 0 : index + 1;
        ShowSpecialOfferWithIndex(indexOfOfferToShow);

        print("Purchased SPECIAL OFFER index " + index + " showing offer next " + indexOfOfferToShow + " reset the time to " + DateTime.Now);
    }
}
