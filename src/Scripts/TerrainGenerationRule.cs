using UnityEngine;
using QuickTerrain2D;

// This class contains the logic for procedural generation of the terrain
[RequireComponent(typeof(QuickTerrain))]
public class TerrainGenerationRule : MonoBehaviour, ICustomGenerator 
{
    private readonly int randomGenerationSeed;

    public CustomBlock bridgeBlock;
    public float minSegmentWidth;
    public float maxSegmentWidth;
    public float firstSegmentWidth;
    public float blockSize;
    public float blockResolution;
    public float minBlockSize;
    public float targetSlopeValue;
    public float targetSlopeDistance;
    public float targetNoiseDistance;
    public NoiseList targetNL;

    private int noiseIndex;
    private float nextSegmentWidth;

    private float currentDistance;
    
    private QuickTerrain quick_terrain;

    // We initiate custom generation
    public void InitiateGeneration( QuickTerrain _quick_terrain) 
    {
        quick_terrain = _quick_terrain;

        // Segments scale with block length. A resolution of 2 with blocks of 10 gives 20 segments
        // per block.
        quick_terrain.block_size = blockSize;
        quick_terrain.segments = Mathf.RoundToInt(blockResolution * blockSize);
        nextSegmentWidth = firstSegmentWidth;

        quick_terrain.on_generation += MyPreGenerationHandler;
        quick_terrain.on_generation_over += MyPostGenerationHandler;
        quick_terrain.on_item_generated += MyItemGenerationHandler;
    }

    // We edit the terrain parameters before generating it
    // Supports 2 custom parameters: block_size (float), segments (int)
    private void MyPreGenerationHandler(int index) 
    {
        // Index 1 starts a fresh generation, so distance, segment width and noise index are reset
        // here.
        if (index == 1)
        {
            currentDistance = blockSize;
            nextSegmentWidth = 0f;
            noiseIndex = 0;
        }
        
        Debug.Log("Index: " + index);
        // Very important! You should not modify anything for script requests before the level is generated!
        if (index < 0) 
        { 
            return;
        }

        quick_terrain.block_size = blockSize;
        quick_terrain.segments = Mathf.RoundToInt(blockSize * blockResolution);

        // insert bridge block, generate the dimensions of the next segment terrain
        if (nextSegmentWidth == 0f)
        {
            // Seeding with the block index makes each segment's width repeatable for the same
            // index.
            Random.InitState(randomGenerationSeed + index);
            nextSegmentWidth = Random.Range(minSegmentWidth, maxSegmentWidth);

            // The first segment starts without a bridge. Every later segment is preceded by one.
            if (index > 1) quick_terrain.InsertCustomBlock(bridgeBlock);
            Debug.Log("Inserted a bridge. New segment width: " + nextSegmentWidth);
            AdjustNoise();
        }
        else if (nextSegmentWidth - quick_terrain.block_size < 0)
        {
            quick_terrain.block_size = Mathf.Clamp(Mathf.RoundToInt(Mathf.Abs(nextSegmentWidth - quick_terrain.block_size)), minBlockSize, blockSize);
            quick_terrain.segments = Mathf.RoundToInt(quick_terrain.block_size * blockResolution);
            nextSegmentWidth = 0f;
            currentDistance += quick_terrain.block_size;
        }
        else
        {
            nextSegmentWidth -= quick_terrain.block_size;
            currentDistance += quick_terrain.block_size;
        }
        
        Debug.Log("Current distance: " + currentDistance + "m");
    }

    /// <summary>
    /// Builds a new three-sample noise list whose amplitude ramps linearly with distance. targetNL
    /// must hold at least three samples.
    /// </summary>
    private void AdjustNoise()
    {
        var noiseSample1 = targetNL.samples[0].clone;
        var noiseSample2 = targetNL.samples[1].clone;
        var noiseSample3 = targetNL.samples[2].clone;
        
        // At 50 of a 100 target distance the amplitude is halved. Beyond the target, Clamp01 keeps
        // the full amplitude.
        noiseSample1.amplitude *= Mathf.Clamp01(currentDistance / targetNoiseDistance);
        noiseSample2.amplitude *= Mathf.Clamp01(currentDistance / targetNoiseDistance);
        noiseSample3.amplitude *= Mathf.Clamp01(currentDistance / targetNoiseDistance);

        NoiseList noiseList = new NoiseList();
        noiseList.samples.Add(noiseSample1);
        noiseList.samples.Add(noiseSample2);
        noiseList.samples.Add(noiseSample3);
        // The slope ramps the same way, but against its own target distance.
        noiseList.slope = targetSlopeValue * Mathf.Clamp01(currentDistance / targetSlopeDistance);
        
        quick_terrain.ReplaceNoise(noiseList, 1);
    }

    // We access the block data after the block has been generated, but still not shown
    private void MyPostGenerationHandler (Block block) 
    {
        // Props for the block are spawned after the block is generated and before it is shown.
        Spawner.Instance.SpawnAll(block);
    }

    // We get notified when an accessory (prop) is generated, world coordinates are supported, so we can add more props by code using this event.
	private void MyItemGenerationHandler(ItemGenerationData item_generation_data) 
    {
    }
}
