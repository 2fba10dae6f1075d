/*
 * Shows this run's tickets on top of the saved total. collectedTickets is static, is reset in
 * Start and grows as each flying ticket arrives; nothing here saves it.
 */
using UnityEngine;
using TMPro;

public class TicketCollector : MonoBehaviour {

    public static int collectedTickets;
    private int existingTickets;
    public TextMeshProUGUI ticketText;
    public Animator animator;

    void Start() {
        collectedTickets = 0;
        existingTickets = GamePreferences.Instance.GetTickets();
        ticketText.text = (collectedTickets + existingTickets).FormatToString();
    }

    public void OnReachedTarget(int ticketValue) {
        // Adds the value passed by Ticket, which is 2 for a doubled ticket and 1 otherwise.
        collectedTickets += ticketValue;
        AddTickets(ticketValue);
    }

    private void AddTickets(int amount) {
        animator.Play("CoinCollectedAnimation");
        ticketText.text = (collectedTickets + existingTickets).FormatToString();
    }
}
