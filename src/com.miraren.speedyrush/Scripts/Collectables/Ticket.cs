/*
 * Collectable ticket that, once touched during play, flies to the on-screen ticket counter,
 * credits it and fades out. Start picks the single or double icon and value, and converts the
 * collector's UI position into a screen point for the collectable camera. The trigger marks the
 * ticket collected. FixedUpdate then moves it each physics step until it is close enough to start
 * the fade coroutine, which notifies TicketCollector.
 */
using UnityEngine;

public class Ticket : CollectableItem {

    public Sprite singleTicketIcon;
    public Sprite doubleTicketIcon;
    public int ticketValue;
    public string activatedLayer;
    public LayerMask collisionMask;

    private Camera uiCam, collectableCam;
    private RectTransform ticketCollector;
    private Vector2 ticketsCollectedPosition;
    private Vector3 flyPosition, velocity;
    private bool hasReachedTarget;

    public float fadeDuration;
    public float flyDuration;
    private float flyAccum;
    public float distanceThreshold;

    protected override void Start() {
        base.Start();
        if (DoubleTickets.IsTicketDoublerActivated()) {
            GetComponent<SpriteRenderer>().sprite = doubleTicketIcon;
            ticketValue = 2;
        } else {
            GetComponent<SpriteRenderer>().sprite = singleTicketIcon;
            ticketValue = 1;
        }
        uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        collectableCam = GameObject.FindGameObjectWithTag("Collectable Camera").GetComponent<Camera>();
        ticketCollector = GameObject.FindGameObjectWithTag("Ticket Collector").GetComponent<RectTransform>();

        Vector2 collectorPosition = ticketCollector.position;
        ticketsCollectedPosition = RectTransformUtility.WorldToScreenPoint(uiCam, collectorPosition);
        // The point is mirrored on both axes against the collectable camera's pixel size; for
        // example, x 100 on a 1080-pixel-wide camera becomes 980.
        ticketsCollectedPosition.y = collectableCam.pixelHeight - ticketsCollectedPosition.y;
        ticketsCollectedPosition.x = collectableCam.pixelWidth - ticketsCollectedPosition.x;
    }

    void OnTriggerEnter2D(Collider2D collider) {

        // OR-ing the collider's layer bit into the mask leaves the mask unchanged only when that
        // layer is already in it; for example, layer 8 with mask 256 passes.
        if (isCollected || collisionMask != (collisionMask | (1 << collider.gameObject.layer))) {
            return;
        }

        if (GameplayStateController.Instance.gameState != GameplayStateController.GameState.PLAYING) {
            return;
        }

        isCollected = true;
        gameObject.layer = LayerMask.NameToLayer(activatedLayer);
        AudioController.instance.PlayTicketCollected();
    }
    private void FixedUpdate() {

        Update();

        if (isCollected) {
            // The target is recomputed each step, so it follows the collectable camera if it
            // moves.
            Vector3 targetPosition = collectableCam.ScreenToWorldPoint(new Vector3(ticketsCollectedPosition.x, ticketsCollectedPosition.y, collectableCam.transform.position.z));
            targetPosition.z = 0;
            flyAccum += Time.deltaTime;
            // Lerp starts from the current position, so each step closes part of the remaining
            // gap. The clamp reaches 1 after flyDuration, which places the ticket exactly on the
            // target.
            flyPosition = Vector3.Lerp(transform.position, targetPosition, Mathf.Clamp01(flyAccum / flyDuration));
            flyPosition.z = 0;
            transform.position = flyPosition;

            // The flag makes the fade coroutine start only once.
            if (HasReachedTarget(targetPosition) && !hasReachedTarget) {
                hasReachedTarget = true;
                StartCoroutine(ReachedTarget());
            }
        }
    }

    System.Collections.IEnumerator ReachedTarget() {
        GameObject.FindGameObjectWithTag("Ticket Collector").GetComponent<TicketCollector>().OnReachedTarget(ticketValue);

        float accum = 0;
        while (accum <= fadeDuration) {
            accum += Time.unscaledDeltaTime;
            // Scale and alpha drop together; for example, with fadeDuration 0.5, both are 0.5
            // after 0.25 s. Unscaled time keeps the fade independent of the time scale.
            float progress = 1.0f - Mathf.Clamp01(accum / fadeDuration);
            gameObject.transform.localScale = Vector3.one * progress;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, progress);
            yield return null;
        }

        gameObject.SetActive(false);
    }

    bool HasReachedTarget(Vector3 targetPos) {
        return Vector3.Distance(transform.position, targetPos) < distanceThreshold;
    }
}
