/*
 * Serializable mirror record: grid cell, world position, Euler rotation and mirror type, which
 * GameLevel restores.
 */
using System;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class MirrorData
    {
        public Vector2Int Position;
        public Vector3 WorldPosition;
        public Vector3 Rotation;
        public MirrorType MirrorType;
    }
}
