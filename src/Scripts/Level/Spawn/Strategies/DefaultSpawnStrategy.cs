/*
 * Picks prefabs in groups: with 3 per prefab, indices 0–2 use prefab 0 and 3–5 use prefab 1.
 * Indices past the array reuse the last prefab.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Default Spawn Strategy", menuName = "Spawn Strategies/Default Spawn Strategy")]
public class DefaultSpawnStrategy : SpawnStrategy
{
    #region Fields
    
    [SerializeField]
    private GameObject[] _spawnPrefabs;
    [SerializeField]
    private int _spawnQuantityPerPrefab = 3;

    #endregion

    #region Methods

    /// <inheritdoc />
    public override GameObject GetSpawnPrefab(int spawnIndex)
    {
        return _spawnPrefabs[spawnIndex / _spawnQuantityPerPrefab < _spawnPrefabs.Length ? spawnIndex / _spawnQuantityPerPrefab : (_spawnPrefabs.Length - 1)];
    }
	
	#endregion
}
