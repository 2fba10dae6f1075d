using UnityEngine;

/// <summary>
/// Use this class for spawning.
/// </summary>
public class Spawner : MonoSingletonDestructable<Spawner>
{
    #region Fields
    
    [SerializeField]
    private SpawnStrategy[] _spawnStrategies;
	
	#endregion

    #region Properties
    
    /// <summary>
    /// Get spawn strategies.
    /// </summary>
    public SpawnStrategy[] _SpawnStrategies {
        get {
            return _spawnStrategies;
        }
    }
	
	#endregion

    #region Methods

    /// <summary>
    /// Spawn objects using <see cref="SpawnStrategy"/>
    /// </summary>
    /// <param name="spawnStrategy">Spawn strategy to spawn objects.</param>
    /// <param name="block">Block to spawn object in.</param>
    public void Spawn(SpawnStrategy spawnStrategy, QuickTerrain2D.Block block)
    {
        // ValidateSpawn has side effects: it advances the schedule and can recalculate quantities.
        // Call it once per strategy per block.
        if (spawnStrategy.ValidateSpawn(block))
        {
            for (int i = 0; i < spawnStrategy._SpawnSettings._SpawnQuantity; i++)
            {
                // The prefab is fetched before the position, with indices rising from 0.
                // CoinSpawnStrategy's prefab cursor depends on that order.
                GameObject spawnObject = Instantiate(spawnStrategy.GetSpawnPrefab(i), block.transform);
                spawnObject.transform.localPosition = spawnStrategy.GetSpawnPosition(i);
            }
        }
    }

    /// <summary>
    /// Spawn all initialized spawn strategies.
    /// </summary>
    /// <param name="block">The block to spawn objects in.</param>
    public void SpawnAll(QuickTerrain2D.Block block)
    {
        // Array order decides placement order inside a block, because each strategy starts after
        // the previous one's furthest object.
        for (int i = 0; i < _spawnStrategies.Length; i++)
        {
            Spawn(_spawnStrategies[i], block);
        }
    }

    /// <summary>
    /// Reset all spawn strategies.
    /// </summary>
    public void ResetStrategies()
    {
        for (int i = 0; i < _spawnStrategies.Length; i++)
        {
            _spawnStrategies[i].Reset();
        }
    }
	
	#endregion

    #region MonoBehaviour Methods

    /// <summary>
    /// Reset all spawn strategies.
    /// </summary>
    protected override void Awake()
    {
        // ScriptableObject strategies keep field values while loaded, so their state is reset
        // whenever a new Spawner awakes.
        base.Awake();
        ResetStrategies();
    }
	
    #endregion
}
