using UnityEngine;

// The fuel pickup: the vehicle touching it during the run fills its tank again.
public class FuelCanister : CollectableItem
{
    public LayerMask collisionMask;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (!IsTakenBy(collider, collisionMask))
        {
            return;
        }

        isCollected = true;
        GameStateManager.Instance.CurrentVehicleController.fuelController.FuelCollected();
        AudioController.instance.PlayFuelSound();
        gameObject.SetActive(false);
    }
}
