/*
 * Holds the coin and gem balances, reloaded from GamePreferences each time the component is
 * enabled and written on start to the texts. Every add or purchase saves the new total at once. It
 * then counts that currency's text from the previous total to the new one over countDuration
 * seconds of unscaled time, and any count already running for that currency is stopped first.
 */
using System.Collections;
using UnityEngine;
using TMPro;

// The menu wallet: coins and gems with their HUD texts, saved on every change.
public class CoinCounter : MonoBehaviour {

    public static CoinCounter instance;

    public int coins;
    public int gems;
    public float countDuration;
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI gemText;
    public Animator coinAnimator;
    public Animator gemAnimator;

    Coroutine coinRoutine;
    Coroutine gemRoutine;

    private void Awake() {
        // A second instance destroys the earlier component, not its GameObject, and takes over the
        // static reference.
        if(instance != null) {
            Destroy(instance);
        }
        instance = this;
    }

    private void OnEnable() {
        coins = GamePreferences.Instance.GetCoins();
        gems = GamePreferences.Instance.GetGems();
    }

    void Start() {
        coinText.text = coins.FormatToString();
        gemText.text = gems.FormatToString();
    }

    public bool CanPurchaseWithCoins(int cost) {
        return coins >= cost;
    }

    public int GetMissingCoins(int cost) {
        // The result is negative when the player has enough: a cost of 100 with 150 coins gives
        // -50.
        return cost - coins;
    }

    public bool CoinPurchase(int cost) {
        // When the balance is short, nothing is taken or saved.
        if(coins < cost) { return false; }

        AddCoins(-cost);
        return true;
    }

    public void AddCoins(int amount) {
        coins += amount;
        GamePreferences.Instance.SetCoins(coins);

        if(coinRoutine != null) {
            StopCoroutine(coinRoutine);
        }
        coinRoutine = StartCoroutine(Count(coinText, coinAnimator, coins - amount, coins));
    }

    public bool CanPurchaseWithGems(int cost) {
        return gems >= cost;
    }

    public bool GemPurchase(int cost) {
        if(gems < cost) { return false; }

        AddGems(-cost);
        return true;
    }

    public void AddGems(int amount) {
        gems += amount;
        GamePreferences.Instance.SetGems(gems);

        if(gemRoutine != null) {
            StopCoroutine(gemRoutine);
        }
        gemRoutine = StartCoroutine(Count(gemText, gemAnimator, gems - amount, gems));
    }

    IEnumerator Count(TextMeshProUGUI text, Animator animator, int start, int end) {

        animator.Play("CoinCollectedAnimation");

        float accum = 0;
        while(accum < countDuration) {
            float progress = accum/countDuration;
            // For example, counting from 100 to 250 over 1 s shows 175 halfway. The loop stops
            // before progress reaches 1, so the last line sets the exact total.
            text.text = Mathf.RoundToInt(start + (end - start) * progress).FormatToString();
            accum += Time.unscaledDeltaTime;
            yield return null;
        }

        text.text = end.FormatToString();
    }
}
