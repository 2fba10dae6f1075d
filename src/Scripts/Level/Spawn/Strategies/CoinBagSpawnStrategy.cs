/*
 * Spawns coin bags, always from a single prefab.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "Coin Bag Spawn Strategy", menuName = "Spawn Strategies/Coin Bag Spawn Strategy")]
public class CoinBagSpawnStrategy : SpawnStrategy
{
    #region Fields
    
    [SerializeField]
    private CoinBag _coinBagPrefab;

    #endregion

    #region Methods

    public override void Reset()
    {
        lastSpawnBlock = null;
        // The first bag is measured from the distance stored for this scene rather than from zero,
        // so the next bag lands SpawnDistance beyond it.
        lastSpawnPositionX = GamePreferences.Instance.GetCoinBagCollected(SceneManager.GetActiveScene().name);
        
        spawnSettings.SpawnDistance = spawnSettings._InitialSpawnDistance;

        spawnSettings.RecalculateSpawnQuantity(this);
    }

    /// <inheritdoc />
    public override GameObject GetSpawnPrefab(int spawnIndex)
    {
        return _coinBagPrefab.gameObject;
    }
	
	#endregion
}
