/*
 * Spawns coins in a mix of prefabs whose values add up to a target. The target grows with distance
 * travelled. ValidateSpawn sets the target and prefab counts, and Spawner then asks GetSpawnPrefab
 * for indices 0, 1, 2 and so on. Prefabs are ordered from highest to lowest value.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Coin Spawn Strategy", menuName = "Spawn Strategies/Coin Spawn Strategy")]
public class CoinSpawnStrategy : SpawnStrategy
{
	#region Datatypes

	[Serializable]
	public struct CoinSpawnData
    {
		#region Fields

		[SerializeField]
		private Coin _spawnPrefab;
		
		#endregion

        #region Properties

        /// <summary>
        /// How many coins of this prefab one spawn uses. CalculateSpawnQuantity adjusts it as it
        /// trades small coins for larger ones.
        /// </summary>
        public int SpawnQuantity
        {
            get;
            set;
        }

        public Coin _SpawnPrefab {
            get {
                return _spawnPrefab;
            }
        }
		
		#endregion

		#region Constructors
		
		/// <summary>
		/// Construct an instance of the <see cref="CoinSpawnData"/> datatype.
		/// </summary>
		/// <param name="spawnQuantity">Coin spawn prefab quantity.</param>
		/// <param name="spawnPrefab">Coin spawn prefab.</param>
		public CoinSpawnData(int spawnQuantity, Coin spawnPrefab) : this()
        {
            SpawnQuantity = spawnQuantity;
            _spawnPrefab = spawnPrefab;
        }
		
		#endregion
	}
	
	#endregion

    #region Fields
    
    [Header("Strategy")]
    [SerializeField]
    private Coin[] _spawnPrefabs;

    /// <summary>
    /// _coinSpawnData, _coinSpawnIndex and _coinPreviousSpawnQuantitiesSum are shared state.
    /// CalculateSpawnQuantity fills the data, ValidateSpawn resets the cursor, and GetSpawnPrefab
    /// advances it.
    /// </summary>
    private CoinSpawnData[] _coinSpawnData;
    private int _coinSpawnIndex;
    private int _coinPreviousSpawnQuantitiesSum;

    [SerializeField]
    private int _increaseRate = 1;

    [SerializeField]
    private int _increaseFrequency = 2; // Every x-th spawn
    /// <summary>
    /// Total coin value for the current spawn. It is overwritten in ValidateSpawn after each
    /// accepted block.
    /// </summary>
    private int _coinSpawnValue = 5;

    [SerializeField]
    private int _minTotalCoinValue = 5;

    [SerializeField]
    private int _maxTotalCoinValue = 100;

    [SerializeField]
    private int _minCoinQuantity = 3;
	
	#endregion

    #region Methods

    /// <inheritdoc />
    public override bool ValidateSpawn(QuickTerrain2D.Block block)
    {
        if (base.ValidateSpawn(block))
        {
            _coinSpawnIndex = 0;
            _coinPreviousSpawnQuantitiesSum = 0;
            // base.ValidateSpawn has already advanced lastSpawnPositionX. For example, with min 5,
            // rate 1, frequency 2 and SpawnDistance 50, position 50 gives 5 + 1·(100/100) − 1 = 5,
            // and position 150 gives 5 + 1·(200/100) − 1 = 6.
            _coinSpawnValue = _minTotalCoinValue + _increaseRate * (int)((lastSpawnPositionX + spawnSettings.SpawnDistance) / (spawnSettings.SpawnDistance * _increaseFrequency)) - _increaseRate;
            
            if (_coinSpawnValue > _maxTotalCoinValue) _coinSpawnValue = _maxTotalCoinValue;
            
            // The count returned here is then capped at SpawnSettings._MaxQuantity.
            spawnSettings.RecalculateSpawnQuantity(this);
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    public override int CalculateSpawnQuantity()
    {
        // Starts by paying the whole value in the last, cheapest prefab.
        int spawnQuantity = _coinSpawnValue / _spawnPrefabs[_spawnPrefabs.Length - 1].coinValue;

        _coinSpawnData = new CoinSpawnData[_spawnPrefabs.Length];
        _coinSpawnData[_coinSpawnData.Length - 1] = new CoinSpawnData(spawnQuantity, _spawnPrefabs[_spawnPrefabs.Length - 1]);

        for (int i = _spawnPrefabs.Length - 2; i >= 0; i--)
        {
            _coinSpawnData[i] = new CoinSpawnData(0, _spawnPrefabs[i]);
			
			
            // Each pass trades ratio-many smaller coins for one larger coin. It stops when no more
            // large coins fit, when too few small coins remain, or when the object count would
            // drop below _minCoinQuantity. For example, with values [5,1], value 12 and minimum 3,
            // the 12 ones become 2 fives and 2 ones, which is 4 objects.
            for (int j = 0; j < _coinSpawnValue / _spawnPrefabs[i].coinValue && (_coinSpawnData[i + 1].SpawnQuantity >= _spawnPrefabs[i].coinValue / _spawnPrefabs[i + 1].coinValue) && spawnQuantity - (_spawnPrefabs[i].coinValue / _spawnPrefabs[i + 1].coinValue - 1) >= _minCoinQuantity; j++)
            {
                spawnQuantity -= _spawnPrefabs[i].coinValue / _spawnPrefabs[i + 1].coinValue - 1;
                _coinSpawnData[i].SpawnQuantity++;
                _coinSpawnData[i + 1].SpawnQuantity -= _spawnPrefabs[i].coinValue / _spawnPrefabs[i + 1].coinValue;
            }
        }

        return spawnQuantity;
    }

    /// <inheritdoc />
    public override GameObject GetSpawnPrefab(int spawnIndex)
    {
        // Moves to the next prefab once the index reaches the running total of earlier counts.
        // Using while skips prefabs whose count is zero. For example, with counts [2,2], index 2
        // moves the cursor to entry 1.
        while (spawnIndex == _coinSpawnData[_coinSpawnIndex].SpawnQuantity + _coinPreviousSpawnQuantitiesSum) {
            _coinPreviousSpawnQuantitiesSum += _coinSpawnData[_coinSpawnIndex].SpawnQuantity;
            _coinSpawnIndex++;
        }
        return _coinSpawnData[_coinSpawnIndex]._SpawnPrefab.gameObject;
    }
	
	#endregion
}
