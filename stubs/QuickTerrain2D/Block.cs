// Replacement for QuickTerrain2D's Block and CustomBlock: a generated piece of terrain (its surface
// points in local space) and a custom piece a rule inserts, with the game's spawn additions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuickTerrain2D
{
    public class Block : MonoBehaviour
    {
        public int index;
        public float width;
        public Vector2[] points;
        public bool custom;
        public CustomBlock customBlock;

        public float SpawnPositionOffsetX { get; set; }
        public float BlockInternalLastSpawnMaxPositionX { get; set; }
    }

    [Serializable]
    public class CustomBlock
    {
        public enum SpawnActionType
        {
            None,
            Default,
            Custom
        }

        public float starting_height;
        public List<Vector2> _CustomSpawnPoints = new List<Vector2>();
        public SpawnActionType _SpawnActionType;

        internal CustomBlock Copy()
        {
            return (CustomBlock)MemberwiseClone();
        }
    }
}
