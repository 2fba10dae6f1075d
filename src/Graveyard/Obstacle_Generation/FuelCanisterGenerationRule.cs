/*
 * Thins out the fuel canisters QuickTerrain generates so they appear at growing intervals.
 * InitiateGeneration subscribes to the terrain's item event and takes the candidate spacing from
 * the fuel item set. The handler keeps a canister only when the spacing skipped since the last
 * kept one reaches a threshold, destroying the rest. The threshold is startDistance plus
 * incrementDistance times incrementCounter, and incrementCounter rises after every
 * incrementInterval kept canisters.
 */
using UnityEngine;
using QuickTerrain2D;

public class FuelCanisterGenerationRule : MonoBehaviour, ICustomGenerator
{
    public static FuelCanisterGenerationRule instance;
    [Tooltip("The minimum distance at which the first fuel should spawn at.")]
    public float startDistance;
    [Tooltip("The distance by which the interval between fuel canisters increases.")]
    public float incrementDistance;
    [Tooltip("Increment the fuel distance after this amount of times the fuel with the last increment has been shown. Ex: 3 with increment of 50 and min distance 100- spawn at 100, 100, 100, then 150, 150, 150 etc.")]
    [Range(1, 10)]
    public int incrementInterval;

    /// <summary>
    /// Counts down the canisters kept at the current threshold; at zero the threshold grows and the
    /// count reloads.
    /// </summary>
    private int spawnsUntilIncrement;
    private float spawnInterval;
    private float currentDistance;
    /// <summary>
    /// Grows by spawnInterval for each destroyed candidate and resets to 0 when one is kept.
    /// </summary>
    private float distanceFromLastSpawn;
    private float nextSpawnDistance;

    private readonly int randomGenerationSeed;
    private QuickTerrain quick_terrain;
    private ItemGenerator fuelGenerator;

    public int incrementCounter;
    private float nextFuelPosition;

    private void Awake()
    {
        instance = this;
    }

    public void InitiateGeneration(QuickTerrain _quick_terrain)
    {
        quick_terrain = _quick_terrain;   
        quick_terrain.on_item_generated += MyItemGenerationHandler;

        // The reset runs for each fuel generator found; with several, the last one's spacing is
        // used.
        foreach (ItemGenerator iGenerator in quick_terrain.item_generators)
        {
            if (iGenerator.itemset.collectableItemType == ItemSet.CollectableItemType.FUEL_CANISTER)
            {
                incrementCounter = 0;
                currentDistance = 0;
                distanceFromLastSpawn = 0;
                nextSpawnDistance = startDistance;
                spawnsUntilIncrement = incrementInterval;
                spawnInterval = iGenerator.itemset.distance;
            }
        }
    }

    private void MyItemGenerationHandler(ItemGenerationData item_generation_data)
    {
        // Fuel items on blocks with a negative index are destroyed without touching the counters;
        // other items are left as generated.
        if (item_generation_data.block.index < 0)
        {
            if (item_generation_data.set.collectableItemType == ItemSet.CollectableItemType.FUEL_CANISTER)
            {
                Destroy(item_generation_data.item);
            }
            return;
        }

        if (item_generation_data.set.collectableItemType == ItemSet.CollectableItemType.FUEL_CANISTER)
        {
            // Example with startDistance 100, spawnInterval 50, incrementInterval 3,
            // incrementDistance 50: two candidates are destroyed (0, then 50), the third is kept
            // at 100; after three kept canisters the threshold becomes 150.
            if (distanceFromLastSpawn >= nextSpawnDistance)
            {
                spawnsUntilIncrement--;
                if(spawnsUntilIncrement == 0)
                {
                    incrementCounter++;
                    spawnsUntilIncrement = incrementInterval;
                }
                nextSpawnDistance = startDistance + incrementDistance * incrementCounter;
                distanceFromLastSpawn = 0;
                print("Spwaned fuel canister at: " + currentDistance + "m");
                nextFuelPosition = item_generation_data.item.transform.position.x;
            }
            else
            {
                distanceFromLastSpawn += spawnInterval;
                currentDistance += spawnInterval;
                Destroy(item_generation_data.item);
            }
        }
    }

    /// <summary>
    /// Read-and-clear: later calls return 0 until another canister is kept.
    /// </summary>
    public float GetNextFuelSpawnPosition()
    {
        float temp = nextFuelPosition;
        nextFuelPosition = 0;
        return temp;
    }
}
