/*
 * Holds the player's level and XP and a stats asset, as the persistent singleton. IncreaseXp adds
 * XP, reports the gain, and levels up once XP reaches xpToLevel. A level-up resets XP to zero,
 * sets the threshold to level² × 100 and reports the new level. Stats are name/value pairs in the
 * asset, read and written by name.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Player
{
    public class PlayerStats : MonoBehaviour
    {
        public static PlayerStats Instance;

        [SerializeField]
        private PlayerStatsObject statsItem;

        [SerializeField]
        private long level = 1;

        [SerializeField]
        private long xp = 0;

        public long xpToLevel = 100;

        public OnLevelUpDelegate OnLevelUp;
        public OnXpGainedDelegate OnXpGained;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this);
        }

        private void DoLevelUp()
        {
            level++;
            xp = 0;
            // For example, reaching level 3 sets xpToLevel to 900. At level 1 the threshold is the
            // serialized 100.
            xpToLevel = (long) (Math.Pow(level, 2) * 100);

            OnLevelUp?.Invoke(level);
        }

        public void IncreaseXp(long amount)
        {
            xp += amount;
            OnXpGained?.Invoke(amount);

            // A call gives at most one level, and XP above the threshold is not carried over. For
            // example, with 90 of 100, gaining 30 gives level 2 with 0 XP.
            if (xp >= xpToLevel)
            {
                DoLevelUp();
            }
        }

        public void SetStatByName(string statName, float value)
        {
            if (statsItem == null) return;
            
            // Names must match exactly; if a name repeats, the first entry is used.
            var indexOfItem = statsItem.stats.FindIndex(x => x.name == statName);
            if (indexOfItem == -1) return;
            
            statsItem.stats[indexOfItem].value = value;
        }

        public void IncreaseStatByName(string statName, float value)
        {
            if (statsItem == null) return;
            
            var indexOfItem = statsItem.stats.FindIndex(x => x.name == statName);
            
            if (indexOfItem == -1) return;

            
            statsItem.stats[indexOfItem].value += value;
        }

        public float GetStatByName(string statName)
        {
            if (statsItem == null) return 0;

            var indexOfItem = statsItem.stats.FindIndex(x => x.name == statName);
            if (indexOfItem == -1) return 0;

            return statsItem.stats[indexOfItem].value;
        }
    }
}
