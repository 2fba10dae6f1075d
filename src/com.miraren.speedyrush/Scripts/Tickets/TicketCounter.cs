/*
 * Holds the spendable ticket balance and animates its label when it changes. Purchase and AddCoins
 * both go through CountTickets, which saves the new balance to preferences at once and then counts
 * the displayed number toward it. A new change stops any running count first.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class TicketCounter : MonoBehaviour {

    public static TicketCounter instance;

    public int tickets;
    public float countDuration;
    public TextMeshProUGUI ticketText;
    public Animator ticketAnimator;
    /// <summary>
    /// While true, OnEnable skips loading from preferences and the inspector value of tickets is
    /// used.
    /// </summary>
    public bool debug = true;

    Coroutine counterRoutine;

    private void Awake() {
        if(instance != null) {
            Destroy(instance);
        }
        instance = this;
    }

    private void OnEnable() {
        if(!debug) {
            tickets = GamePreferences.Instance.GetTickets();
        }
    }

    void Start() {
        ticketText.text = tickets.FormatToString();
    }

    public bool Purchase(int cost) {
        print("Want to purchase with price: " + cost);
        // An insufficient balance returns false and changes nothing.
        if(tickets < cost) { return false; }

        if(counterRoutine != null) {
            StopCoroutine(counterRoutine);
        }

        if(counterRoutine == null) {
            counterRoutine = StartCoroutine(CountTickets(-cost));
        }
        else {
            counterRoutine = StartCoroutine(CountTickets(-cost));
        }

        return true;
    }

    public void AddCoins(int amount) {
        if(counterRoutine != null) {
            StopCoroutine(counterRoutine);
        }

        if(counterRoutine == null) {
            counterRoutine = StartCoroutine(CountTickets(amount));
        }
        else {
            counterRoutine = StartCoroutine(CountTickets(amount));
        }
    }

    public bool CanPurchase(int amount) {
        return tickets >= amount;
    }

    IEnumerator CountTickets(int amount) {

        ticketAnimator.Play("CoinCollectedAnimation");

        float accum = 0;
        float startTickets = tickets;
        float endTickets = tickets + amount;

        // The balance is stored before the animation runs, so stopping the coroutine midway leaves
        // the saved value correct and only the label unfinished.
        tickets += amount;
        GamePreferences.Instance.SetTickets(tickets);

        while(accum <= countDuration) {
            float progress = Mathf.Clamp01(accum/countDuration);
            // For example, starting from 100 with amount -30, the label shows 85 halfway through
            // countDuration.
            ticketText.text = Mathf.RoundToInt(startTickets + (endTickets - startTickets) * progress).FormatToString();
            accum += Time.unscaledDeltaTime;
            yield return new WaitForFixedUpdate();
        }

        ticketText.text = tickets.FormatToString();
    }
}
