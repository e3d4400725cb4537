/*
 * Serializable player profile holding the id, name, balance (100 for new players), unlocked and
 * completed level indices, and the last level, which GameLevel reselects on start. Level 0 starts
 * unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class PlayerData
    {
        public uint ID;
        public string Name;
        [Space(10f)]
        public uint Balance = 100;
        [Space(10f)]
        public List<int> UnlockedLevels = new List<int> { 0 };

        public List<int> CompletedLevels = new List<int>();

        public int LastLevel = 0;
    }
}
