/*
 * Asset describing an item's display data, stacking flags, drop bounds and an optional instant
 * effect. UseInstant applies that effect with a caller-supplied amount, sending experience to the
 * PlayerStats singleton and health to the given player's Health component.
 */
using Health;
using Player;
using UnityEngine;

namespace Inventory
{
    [CreateAssetMenu(fileName = "ItemDetail", menuName = "Items/New Item Detail", order = 0)]
    [System.Serializable]
    public class ItemDetails : ScriptableObject
    {
        [Header("Item Details")]
        public string name;
        public Sprite sprite;
        public string description;
        public int weight;
        public int value;

        [Header("Stack Behaviour")]
        public int count = 0;
        public bool isStackable = false;
        public bool isConsumable = false;

        [Header("Instant Use")] 
        public bool isInstantUse = false;
        
        [Header("Pls put in Scripts/Items thx")]
        public Object itemBehaviour;

        public InstantType instantType;

        [Header("Drop Behaviour")]
        public int minDropCount = 1;
        public int maxDropCount = 1;

        public void UseInstant(GameObject player, int useValue)
        {
            if (!isInstantUse) return;
            // Any other instant type falls through and does nothing; the Health case requires the
            // player object to have a Health component.
            switch (instantType)
            {
                case InstantType.Exp:
                    PlayerStats.Instance.IncreaseXp(useValue);
                    break;
                case InstantType.Health:
                    player.GetComponent<Health.Health>().IncreaseHealth(useValue);
                    break;
            }
        }
    }
}
