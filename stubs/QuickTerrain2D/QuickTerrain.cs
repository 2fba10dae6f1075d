// Replacement for QuickTerrain2D's QuickTerrain: each frame generates Block children along x, a few
// blocks ahead of the agent, from the current noise list, runs the ICustomGenerator components,
// raises the generation events, takes inserted custom blocks and places the item sets' items.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuickTerrain2D
{
    public interface ICustomGenerator
    {
        void InitiateGeneration(QuickTerrain quick_terrain);
    }

    public class QuickTerrain : MonoBehaviour
    {
        private const int BlocksAhead = 3;

        public Transform agent;
        public float block_size = 20f;
        public int segments = 20;
        public NoiseList noise;
        public List<ItemGenerator> item_generators;

        public event Action<int> on_generation;
        public event Action<Block> on_generation_over;
        public event Action<ItemGenerationData> on_item_generated;

        private readonly Queue<CustomBlock> customBlocks = new Queue<CustomBlock>();
        private NoiseList previousNoise;
        private int blendBlocks;
        private int blendDone;
        private int nextIndex;
        private float length;
        private float height;

        public void InsertCustomBlock(CustomBlock custom_block)
        {
            customBlocks.Enqueue(custom_block);
        }

        /// <summary>Uses <paramref name="noise_list"/> from the next block on, blended in over <paramref name="blend_blocks"/> blocks.</summary>
        public void ReplaceNoise(NoiseList noise_list, int blend_blocks)
        {
            previousNoise = blend_blocks > 0 ? noise : null;
            noise = noise_list;
            blendBlocks = blend_blocks;
            blendDone = 0;
        }

        private void Start()
        {
            foreach (ICustomGenerator generator in GetComponents<ICustomGenerator>())
            {
                generator.InitiateGeneration(this);
            }
        }

        private void Update()
        {
            float x = agent != null ? agent.position.x - transform.position.x : 0f;
            for (int i = 0; i < BlocksAhead && length < x + BlocksAhead * block_size; i++)
            {
                Generate();
            }
        }

        private void Generate()
        {
            int index = nextIndex++;
            on_generation?.Invoke(index);

            GameObject go = new GameObject("Block " + index);
            go.transform.SetParent(transform);
            go.transform.localPosition = new Vector3(length, 0f, 0f);
            Block block = go.AddComponent<Block>();
            block.index = index;
            block.width = block_size;
            block.custom = customBlocks.Count > 0;
            if (block.custom)
            {
                block.customBlock = customBlocks.Dequeue().Copy();
                block.customBlock.starting_height = height;
            }

            int n = Math.Max(1, segments);
            float start = Surface(length, 0f);
            block.points = new Vector2[n + 1];
            for (int i = 0; i <= n; i++)
            {
                float x = block.width * i / n;
                block.points[i] = new Vector2(x, block.custom ? height : height + Surface(length + x, (float)i / n) - start);
            }
            height = block.points[n].y;
            if (previousNoise != null && ++blendDone >= blendBlocks)
            {
                previousNoise = null;
            }

            foreach (ItemGenerator generator in item_generators)
            {
                ItemSet set = generator.itemset;
                if (set.distance <= 0f)
                {
                    continue;
                }
                for (int k = Math.Max(1, Mathf.CeilToInt(length / set.distance)); k * set.distance < length + block.width; k++)
                {
                    GameObject item = Instantiate(set.prefab, go.transform);
                    float x = k * set.distance - length;
                    item.transform.localPosition = new Vector3(x, HeightAt(block, x), 0f);
                    on_item_generated?.Invoke(new ItemGenerationData { block = block, set = set, item = item });
                }
            }

            length += block.width;
            on_generation_over?.Invoke(block);
        }

        private float Surface(float x, float along)
        {
            float target = noise.Height(x);
            return previousNoise == null ? target : Mathf.Lerp(previousNoise.Height(x), target, Mathf.Clamp01((blendDone + along) / blendBlocks));
        }

        private static float HeightAt(Block block, float x)
        {
            float f = x / block.width * (block.points.Length - 1);
            int i = Math.Min((int)f, block.points.Length - 2);
            return Mathf.Lerp(block.points[i].y, block.points[i + 1].y, f - i);
        }
    }
}
