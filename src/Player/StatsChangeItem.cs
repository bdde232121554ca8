/*
 * Serializable data record pairing a button label with a stat name and a minimum and maximum
 * value.
 */
using System;

namespace Player
{
    [Serializable]
    public class StatsChangeItem
    {
        public string buttonText;
        public string statName;
        public float minValue;
        public float maxValue;
    }
}
