using UnityEngine;
using UnityEngine.SceneManagement;

// The coin bag pickup: pays its coins and remembers where it was taken, so the next bag lies beyond it.
public class CoinBag : CollectableItem
{
    public int coinValue;
    public LayerMask collisionMask;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (!IsTakenBy(collider, collisionMask))
        {
            return;
        }

        isCollected = true;
        GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<CoinCollector>().OnCoinReachedTarget(coinValue);
        AudioController.instance.PlayCoinBagSound();
        GamePreferences.Instance.SetCoinBagCollected(SceneManager.GetActiveScene().name, (int)transform.position.x);
        gameObject.SetActive(false);
    }
}
