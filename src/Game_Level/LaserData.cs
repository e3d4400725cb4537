/*
 * Serializable laser record: grid cell, world position, Euler rotation and color, which GameLevel
 * restores.
 */
using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class LaserData
    {
        public Vector2Int Position;
        public Vector3 WorldPosition;
        public Vector3 Rotation;
        public Color LaserColor;
    }
}
