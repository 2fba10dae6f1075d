// Replacement for QuickTerrain2D's item types: item sets whose prefab is placed every `distance`
// along x, the data raised when one is placed, and the weighted entry the game's sorter groups.
using System;
using UnityEngine;

namespace QuickTerrain2D
{
    [Serializable]
    public class ItemGenerator
    {
        public ItemSet itemset;
    }

    [Serializable]
    public class ItemSet
    {
        public enum CollectableItemType
        {
            NONE,
            FUEL_CANISTER
        }

        public GameObject prefab;
        public float distance;
        public CollectableItemType collectableItemType;
    }

    public class ItemGenerationData
    {
        public Block block;
        public ItemSet set;
        public GameObject item;
    }

    public class ItemInstantiationData
    {
        public int weight;
    }
}
