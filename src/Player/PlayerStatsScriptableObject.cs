/*
 * Defines the asset of named float stats, created from the Player/Stats menu, that PlayerStats
 * reads and writes by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    [Serializable]
    public class PlayerStatsItem
    {
        public string name;
        public float value;
    }
    
    [Serializable]
    [CreateAssetMenu(fileName = "PlayerStats", menuName = "Player/Stats", order = 0)]
    public class PlayerStatsObject : ScriptableObject
    {
        public List<PlayerStatsItem> stats = new List<PlayerStatsItem>();
    }
}
