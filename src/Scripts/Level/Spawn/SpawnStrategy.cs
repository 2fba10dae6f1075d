using UnityEngine;

/// <summary>
/// Use this class as a template for spawn strategies.
/// </summary>
public abstract class SpawnStrategy : ScriptableObject
{
    #region Fields
    
    [SerializeField]
    protected SpawnSettings spawnSettings;
    /// <summary>
    /// This state carries over between blocks. lastSpawnPositionX is a schedule that advances by
    /// SpawnDistance on each accepted block; it is not the block's actual x.
    /// </summary>
    protected QuickTerrain2D.Block lastSpawnBlock;
    protected float lastSpawnPositionX;
	
    #endregion

    #region Properties

    /// <summary>
    /// Get spawn settings.
    /// </summary>
    public SpawnSettings _SpawnSettings
    {
        get
        {
            return spawnSettings;
        }
    }

    /// <summary>
    /// Get last spawn block.
    /// </summary>
    public QuickTerrain2D.Block _LastSpawnBlock
    {
        get
        {
            return lastSpawnBlock;
        }
    }

    /// <summary>
    /// Get last spawn position X.
    /// </summary>
    public float _LastSpawnPositionX
    {
        get
        {
            return lastSpawnPositionX;
        }
    }
	
    #endregion

    #region Methods


    /// <summary>
    /// Get spawn prefab using spawn index.
    /// </summary>
    /// <param name="spawnIndex">Spawn index to get spawn prefab by.</param>
    /// <returns>Return spawn prefab.</returns>
    public abstract GameObject GetSpawnPrefab(int spawnIndex);

    /// <summary>
    /// Reset the <see cref="SpawnStrategy"/> data
    /// </summary>
    public virtual void Reset()
    {
        lastSpawnBlock = null;
        lastSpawnPositionX = 0f;
        
        // Subclasses overriding Reset without calling base must repeat these steps
        // (CoinBagSpawnStrategy does).
        spawnSettings.SpawnDistance = spawnSettings._InitialSpawnDistance;

        spawnSettings.RecalculateSpawnQuantity(this);
    }

    /// <summary>
    /// Calculate Y spawn height. Used for custom blocks.
    /// </summary>
    /// <param name="xPosition">Position at the X axis.</param>
    /// <returns>Return calculated Y spawn height.</returns>
    protected float GetSpawnHeight(float xPosition) {
        // Linearly interpolates y between consecutive custom points, which must be sorted by
        // ascending x. Example: points (0,0) and (10,4) at x=5 give 2. Mathf.Lerp clamps, so x
        // before the first point gives its y. Beyond the last point, or with fewer than two
        // points, the result is 0.
        for (int i = 1; i < lastSpawnBlock.customBlock._CustomSpawnPoints.Count; i++)
        {
            if (lastSpawnBlock.customBlock._CustomSpawnPoints[i].x >= xPosition)
            {
                return Mathf.Lerp(lastSpawnBlock.customBlock._CustomSpawnPoints[i - 1].y, lastSpawnBlock.customBlock._CustomSpawnPoints[i].y, (xPosition - lastSpawnBlock.customBlock._CustomSpawnPoints[i - 1].x) / Mathf.Abs(lastSpawnBlock.customBlock._CustomSpawnPoints[i].x - lastSpawnBlock.customBlock._CustomSpawnPoints[i - 1].x));
            }
        }

        return 0f;
    }

    /// <summary>
    /// Calculate spawn quantity.
    /// </summary>
    /// <returns>Return calculated spawn quantity.</returns>
    public virtual int CalculateSpawnQuantity()
    {
        return _SpawnSettings._SpawnQuantity;
    }

    /// <summary>
    /// Validate if spawn is possible.
    /// </summary>
    /// <param name="block">Spawn block.</param>
    /// <returns>Return true if spawn is possible, otherwise, false.</returns>
    public virtual bool ValidateSpawn(QuickTerrain2D.Block block)
    {		
        // Rejects custom blocks marked None, and blocks lying less than SpawnDistance past the
        // scheduled position. Example with 50: the first block accepted is at x≥50, the next at
        // x≥100.
        if ((block.custom && (block.customBlock._SpawnActionType == QuickTerrain2D.CustomBlock.SpawnActionType.None)) || block.transform.position.x - lastSpawnPositionX < spawnSettings.SpawnDistance) return false;

        lastSpawnBlock = block;
        lastSpawnPositionX += spawnSettings.SpawnDistance;
        // Starts this strategy after objects already placed in the block by earlier strategies,
        // plus one spacing gap. An empty block (0) gets no gap.
        lastSpawnBlock.SpawnPositionOffsetX = lastSpawnBlock.BlockInternalLastSpawnMaxPositionX + (lastSpawnBlock.BlockInternalLastSpawnMaxPositionX == 0f ? 0f : _SpawnSettings._SpawnSpaceDistance);

        // The slot is consumed before the roll, so a failed roll still advances the schedule.
        return Random.value <= spawnSettings._SpawnProbability;
    }

    /// <summary>
    /// Get spawn position for new spawn object.
    /// </summary>
    /// <param name="spawnIndex">Spawn object index.</param>
    /// <returns>Return spawn position.</returns>
    public virtual Vector3 GetSpawnPosition(int spawnIndex)
    {
        Vector3 position;
        float x;

        if(lastSpawnBlock.custom && lastSpawnBlock.customBlock._SpawnActionType == QuickTerrain2D.CustomBlock.SpawnActionType.Custom)
        {
            x = lastSpawnBlock.SpawnPositionOffsetX + (_SpawnSettings._ApplyOffsetOnObstacleSpawn ? _SpawnSettings._SpawnOffset.x : 0f);

            // Column = index % length and row = index / length. For example, length 5 and index 7
            // give column 2, row 1. Height is sampled at the column's x, then each row is raised
            // by one spacing.
            position = new Vector3(lastSpawnBlock.customBlock._CustomSpawnPoints[0].x + x, GetSpawnHeight(spawnSettings._SpawnSpaceDistance * (spawnIndex % _SpawnSettings._SpawnLength) + x) + lastSpawnBlock.customBlock.starting_height + spawnSettings._SpawnSpaceDistance * (spawnIndex / _SpawnSettings._SpawnLength));
        }
        else
        {
            x = _SpawnSettings._SpawnOffset.x + lastSpawnBlock.SpawnPositionOffsetX;
            // x / width is mapped onto the points array. Mathf.Lerp clamps, so x past the width
            // samples the last point.
            position = new Vector3(x, lastSpawnBlock.points[(int)Mathf.Lerp(0f, lastSpawnBlock.points.Length - 1, (spawnSettings._SpawnSpaceDistance * (spawnIndex % _SpawnSettings._SpawnLength) + x) / lastSpawnBlock.width)].y + spawnSettings._SpawnSpaceDistance * (spawnIndex / _SpawnSettings._SpawnLength));
        }

        // The column spacing is added to x only here. The earlier terms used it only to sample
        // height.
        Vector3 result = position + new Vector3(spawnSettings._SpawnSpaceDistance * (spawnIndex % _SpawnSettings._SpawnLength), _SpawnSettings._SpawnOffset.y);

        // Records the furthest x so the next strategy in this block starts after it.
        if (result.x > lastSpawnBlock.BlockInternalLastSpawnMaxPositionX) lastSpawnBlock.BlockInternalLastSpawnMaxPositionX = result.x;

        return result;
    }
	
	#endregion
}
