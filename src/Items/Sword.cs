/*
 * Sword item whose Use only writes a debug log message and deals no damage.
 */
using Inventory;
using UnityEngine;

namespace Items
{
    public class Sword : AItem
    {
        public override void Use()
        {
            Debug.Log("Use Sword!");
        }
    }
}
