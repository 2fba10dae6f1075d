/*
 * Lets a coin be picked up once by a collider on a layer in collisionMask while gameplay is
 * PLAYING, then flies it to the coin collector UI element and fades it out. Start works out the
 * collector's screen point once. OnTriggerEnter2D sets isCollected, which FixedUpdate uses to move
 * the coin each fixed step. On first arrival within distanceThreshold, FixedUpdate starts
 * ReachedTarget, which credits coinValue, shrinks and fades the sprite, then deactivates the
 * object.
 */
using System.Collections;
using UnityEngine;

public class Coin : CollectableItem
{
    public int coinValue;
    public string activatedLayer;
    public LayerMask collisionMask;
    private Camera uiCam;
    private Camera collectableCam;
    private RectTransform coinCollector;
    private Vector2 coinsCollectedPosition;
    private Vector3 flyPosition;
    private Vector3 velocity;
    private bool hasReachedTarget;

    public float fadeDuration, flyDuration;
    private float flyAccum;
    public float distanceThreshold;

    protected override void Start()
    {
        base.Start();

        uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        collectableCam = GameObject.FindGameObjectWithTag("Collectable Camera").GetComponent<Camera>();
        coinCollector = GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<RectTransform>();

        var coinPos = (Vector2)coinCollector.position;
        coinsCollectedPosition = RectTransformUtility.WorldToScreenPoint(uiCam, coinPos);

        // The screen point is mirrored on both axes against the collectable camera's pixel size;
        // with a width of 1920, a collector at x = 1800 becomes x = 120.
        coinsCollectedPosition.y = collectableCam.pixelHeight - coinsCollectedPosition.y;
        coinsCollectedPosition.x = collectableCam.pixelWidth - coinsCollectedPosition.x;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (isCollected)
        {
            return;
        }
        
        if ((collisionMask & (1 << collider.gameObject.layer)) != 0)
        {
            // Outside PLAYING the touch is ignored and isCollected stays false, so a later trigger
            // entry can still collect the coin.
            if (GameplayStateController.Instance.gameState != GameplayStateController.GameState.PLAYING)
            {
                return;
            }
            
            isCollected = true;
            gameObject.layer = LayerMask.NameToLayer(activatedLayer);
            AudioController.instance.PlayCoinSound();
        }
    }

    private void FixedUpdate()
    {
        Update();

        if (isCollected)
        {
            var targetPos = collectableCam.ScreenToWorldPoint(new Vector3(coinsCollectedPosition.x, coinsCollectedPosition.y, collectableCam.transform.position.z));
            targetPos.z = 0;
            flyAccum += Time.deltaTime;
            // Lerp starts from the current position each step, so the coin closes a growing
            // fraction of the remaining gap and sits on the target once flyAccum reaches
            // flyDuration.
            flyPosition = Vector3.Lerp(transform.position, targetPos, Mathf.Clamp01(flyAccum / flyDuration));
            flyPosition.z = 0;
            transform.position = flyPosition;

            // The flag stops the coroutine from starting again on later fixed steps while the coin
            // stays at the target.
            if (HasReachedTarget(targetPos)  && !hasReachedTarget)
            {
                hasReachedTarget = true;
                StartCoroutine(ReachedTarget());
            }
        }
    }

    private IEnumerator ReachedTarget()
    {
        GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<CoinCollector>().OnCoinReachedTarget(coinValue);

        float accum = 0;
        while (accum <= fadeDuration)
        {
            // Unscaled time keeps the fade running when Time.timeScale is zero; with fadeDuration
            // 0.5, after 0.25 s both scale and alpha are 0.5.
            accum += Time.unscaledDeltaTime;
            var progress = 1f - Mathf.Clamp01(accum / fadeDuration);

            gameObject.transform.localScale = Vector3.one * progress;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, progress);
            yield return null;
        }

        gameObject.SetActive(false);
    }

    private bool HasReachedTarget(Vector3 targetPos)
    {
        return Vector3.Distance(transform.position, targetPos) < distanceThreshold;
    }
}
