using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    /// <summary>
    /// Saved star state; Position is (column, row) within its panel.
    /// </summary>
    [Serializable]
    public class StarData
    {
        public Vector2Int Position;
        public Vector3 WorldPosition;
        public Vector3 Rotation;
    }
}
