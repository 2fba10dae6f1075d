/*
 * Spawns fuel canisters at gaps that widen with every few spawns. It records the world X of each
 * canister in a queue, and GetNextFuelSpawnDistance reads that queue using the vehicle's position.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Fuel Spawn Strategy", menuName = "Spawn Strategies/Fuel Spawn Strategy")]
public class FuelSpawnStrategy : SpawnStrategy
{
    #region Fields
    
    [Header("Strategy")]
    [SerializeField]
    private FuelCanister _fuelCanisterPrefab;

    /// <summary>
    /// Queued world X positions of spawned canisters, oldest first.
    /// </summary>
    private Queue<float> _fuelSpawnDistances;
    private int _spawnDistanceGrowthIndex;

    [SerializeField]
    private float _spawnDistanceGrowthAmount = 40;

    [SerializeField]
    private int _spawnDistanceGrowthStepsRequiredQuantity = 3;
	
	#endregion

    #region Methods

    /// <summary>
    /// Calculate and get next fuel spawn distance.
    /// </summary>
    /// <param name="vehicleXPosition">Current vehicle X position.</param>
    /// <returns>Return next fuel spawn distance.</returns>
    public float GetNextFuelSpawnDistance(float vehicleXPosition)
    {
        if (_fuelSpawnDistances.Count > 0)
        {
            float fuelSpawnDistance = _fuelSpawnDistances.Peek();

            // Passed entries are dropped, but the last one is kept even when it is behind the
            // vehicle.
            while (_fuelSpawnDistances.Count > 1 && fuelSpawnDistance < vehicleXPosition) {
                _fuelSpawnDistances.Dequeue(); fuelSpawnDistance = _fuelSpawnDistances.Peek();
            }

            return fuelSpawnDistance;
        }

        // An empty queue yields float.MinValue.
        return float.MinValue;
    }

    /// <inheritdoc />
    public override void Reset()
    {
        _spawnDistanceGrowthIndex = 0;
        _fuelSpawnDistances = new Queue<float>(4);
        // The queue and growth index are reset before base.Reset restores SpawnDistance to the
        // initial value.
        base.Reset();
    }

    /// <inheritdoc />
    public override bool ValidateSpawn(QuickTerrain2D.Block block)
    {
        if (base.ValidateSpawn(block))
        {
            // This distance governs the next spawn, because the base check already used the old
            // one. For example, with initial 50, growth 40 and steps 3, spawns 0–2 give 50 and
            // spawns 3–5 give 90.
            spawnSettings.SpawnDistance = spawnSettings._InitialSpawnDistance + _spawnDistanceGrowthAmount * (_spawnDistanceGrowthIndex / _spawnDistanceGrowthStepsRequiredQuantity);
            _spawnDistanceGrowthIndex++;
            Debug.Log("Fuel Canister was spawned at: " + spawnSettings.SpawnDistance + " Last Spawn Position X: " + lastSpawnPositionX);
            Debug.Log("Fuel: " + lastSpawnBlock.SpawnPositionOffsetX);
            // Stores the canister's world X, which is the block position plus its in-block offset.
            _fuelSpawnDistances.Enqueue(lastSpawnBlock.SpawnPositionOffsetX + lastSpawnBlock.transform.position.x);
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    public override GameObject GetSpawnPrefab(int spawnIndex)
    {
        return _fuelCanisterPrefab.gameObject;
    }
	
	#endregion
}
