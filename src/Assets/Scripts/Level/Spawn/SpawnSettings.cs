using System;
using UnityEngine;

/// <summary>
/// Use this class as a storage for spawn settings.
/// </summary>
[Serializable]
public class SpawnSettings
{
    #region Fields

    [SerializeField]
    private Vector3 _spawnOffset;

    [SerializeField]
    private bool _applyOffsetOnObstacleSpawn;

    /// <summary>
    /// RecalculateSpawnQuantity overwrites this on every strategy Reset. The inspector value only
    /// holds until then.
    /// </summary>
    [Header("Non-Consistent")]
    [SerializeField, Tooltip("Value can be changed automatically via code. Setting the quantity does not guarantee that results will be as expected.")]
    private int _spawnQuantity = 1;
    
    [Header("Consistent")]
    [SerializeField, Range(0, 1f)]
    private float _spawnProbability = 1f;

    /// <summary>
    /// This is the number of objects per row. GetSpawnPosition uses index % length for the column
    /// and index / length for the row, so it must not be zero.
    /// </summary>
    [SerializeField]
    private int _spawnLength = 5;
    
    [SerializeField]
    private int _maxSpawnLevel = 2;

    [SerializeField]
    private float _spawnSpaceDistance = 1f;

    [SerializeField]
    private float _initialSpawnDistance = 50f;
	
	#endregion

    #region Properties

    /// <summary>
    /// Get object spawn quantity.
    /// </summary>
    public int _SpawnQuantity
    {
        get
        {
            return _spawnQuantity;
        }
    }

    /// <summary>
    /// Get object spawn probability.
    /// </summary>
    public float _SpawnProbability
    {
        get
        {
            return _spawnProbability;
        }
    }

    /// <summary>
    /// Get object spawn length.
    /// </summary>
    public int _SpawnLength
    {
        get
        {
            return _spawnLength;
        }
    }

    /// <summary>
    /// Get spawn level max quantity.
    /// </summary>
    public int _MaxSpawnLevel
    {
        get
        {
            return _maxSpawnLevel;
        }
    }

    /// <summary>
    /// Get spawn maximum quantity.
    /// </summary>
    public int _MaxQuantity
    {
        get
        {
            // With the defaults, 5 per row × 2 rows gives at most 10 objects.
            return _spawnLength * _maxSpawnLevel;
        }
    }

    /// <summary>
    /// Calculate and set new spawn quantity in <see cref="SpawnSettings"/>.
    /// </summary>
    /// <param name="spawnStrategy">Spawn strategy to receive spawn quantity from.</param>
    public void RecalculateSpawnQuantity(SpawnStrategy spawnStrategy)
    {
        _spawnQuantity = spawnStrategy.CalculateSpawnQuantity();
        // There is only an upper cap. For example, a strategy returning 14 with the defaults is
        // cut to 10. Zero or negative values pass through and spawn nothing.
        if (_spawnQuantity > _MaxQuantity) {
            _spawnQuantity = _MaxQuantity;
        }
    }

    /// <summary>
    /// Get spawn space distance. Used between objects.
    /// </summary>
    public float _SpawnSpaceDistance
    {
        get
        {
            return _spawnSpaceDistance;
        }
    }

    /// <summary>
    /// Get initial spawn distance. Used at the beginning of a block.
    /// </summary>
    public float _InitialSpawnDistance
    {
        get
        {
            return _initialSpawnDistance;
        }
    }

    /// <summary>
    /// Get or set current spawn distance.
    /// </summary>
    public float SpawnDistance
    {
        // This is runtime state and is not serialized. Reset restores it to _InitialSpawnDistance,
        // and FuelSpawnStrategy grows it after each spawn.
        get;
        set;
    }

    /// <summary>
    /// Get spawn offset. Used at to offset a start position of objects.
    /// </summary>
    public Vector3 _SpawnOffset
    {
        get
        {
            return _spawnOffset;
        }
    }

    /// <summary>
    /// Returns true if offset must be applied when spawning objects in obstacles, otherwise, false.
    /// </summary>
    public bool _ApplyOffsetOnObstacleSpawn
    {
        get
        {
            return _applyOffsetOnObstacleSpawn;
        }
    }
	
	#endregion
}
