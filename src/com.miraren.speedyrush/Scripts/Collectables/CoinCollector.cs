using UnityEngine;
using TMPro;

// The level HUD's coin count: the saved coins plus the coins collected and earned by tricks in this run.
public class CoinCollector : MonoBehaviour {

    public static int collectedCoins;
    public static int trickCoins;
    private int existingCoins;
    public TextMeshProUGUI coinText;
    public Animator animator;

    void Start() {
        collectedCoins = 0;
        trickCoins = 0;
        existingCoins = GamePreferences.Instance.GetCoins();
        coinText.text = (collectedCoins + existingCoins).FormatToString();
    }

    public void OnCoinReachedTarget(int coinValue) {
        collectedCoins += coinValue;
        AddCoins();
    }

    public void OnTrickPerformed(int amount) {
        trickCoins += amount;
        AddCoins();
    }

    private void AddCoins() {
        animator.Play("CoinCollectedAnimation");
        coinText.text = (collectedCoins + trickCoins + existingCoins).FormatToString();
    }
}
