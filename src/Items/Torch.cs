/*
 * Torch item that looks up a torch prefab at Start and, on each Use, spawns one copy at the
 * player's current position.
 */
using UnityEngine;

namespace Items
{
    public class Torch : Inventory.AItem
    {
        private GameObject _torchPrefab;

        private void Start()
        {
            _torchPrefab = LoadPrefabs.Instance.GetGameObjectByKey("Torch");
        }

        public override void Use()
        {
            // Nothing is spawned while the prefab is unset, for example if Use runs before Start.
            if (_torchPrefab == null) return;

            Instantiate(_torchPrefab, player.transform.position, Quaternion.identity);
        }
    }
}
