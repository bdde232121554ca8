/*
 * Routes the player's item input to the selected inventory item. Awake makes the first instance
 * the persistent singleton and subscribes to the UseItem and SecondaryUse actions, and
 * OnEnable/OnDisable switch those actions on and off. On each press, the selected item's behaviour
 * and details are fetched together and the matching Use or SecondaryUse runs. Consumable items are
 * then removed from the inventory by name.
 */
using System;
using Inventory;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Player
{
    [RequireComponent(typeof(PlayerMovement))]
    [RequireComponent(typeof(PlayerInventory))]
    public class PlayerActions : MonoBehaviour
    {
        private PlayerInventory _inventory;

        private InputActions _inputActions;

        public static PlayerActions Instance;
        
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
            DontDestroyOnLoad(this);
            
            _inventory = GetComponent<PlayerInventory>();
            _inputActions = new InputActions();

            _inputActions.Player.UseItem.performed += _ => OnUseItem();
            _inputActions.Player.SecondaryUse.performed += _ => OnSecondaryUse();
        }

        public void OnEnable()
        {
            // The null-conditional is needed because Unity calls OnEnable right after Awake, and a
            // duplicate destroyed in Awake never creates _inputActions. The level-up screen also
            // calls these two methods directly to pause item input.
            _inputActions?.Player.UseItem.Enable();
            _inputActions?.Player.SecondaryUse.Enable();
        }

        public void OnDisable()
        {
            _inputActions?.Player.UseItem.Disable();
            _inputActions?.Player.SecondaryUse.Disable();
        }

        private void OnUseItem()
        {
            var itemMetaData = GetItemMetaData();

            if (itemMetaData == null) return;

            Debug.Log(itemMetaData.Item2.name + " used Primary Input");

            // Item1 is the item's behaviour and Item2 is its details, which hold the name and
            // consumable flag.
            itemMetaData.Item1.Use();

            // Remove item
            if (itemMetaData.Item2.isConsumable)
                _inventory.RemoveItemFromInventory(itemMetaData.Item2.name);
        }

        /// <summary>
        /// Returns null when nothing is selected or either lookup comes back null, so each caller
        /// needs only one check.
        /// </summary>
        [CanBeNull]
        private Tuple<AItem, ItemDetails> GetItemMetaData()
        {
            // Null Checks
            if (!_inventory.HasItemSelected())
            {
                Debug.Log("Nothing to use!");
                return null;
            }

            // Get Item
            var item = _inventory.GetSelectedItemBehaviourReference();
            var itemDetails = _inventory.GetSelectedItem();

            // Null Check again to be safe
            if (item == null || itemDetails == null)
            {
                return null;
            }

            return new Tuple<AItem, ItemDetails>(item, itemDetails);
        }

        private void OnSecondaryUse()
        {
            var itemMetaData = GetItemMetaData();
            if (itemMetaData == null) return;

            Debug.Log(itemMetaData.Item2.name + " used Secondary Input");
            itemMetaData.Item1.SecondaryUse();
            
            // Remove item
            if (itemMetaData.Item2.isConsumable)
                _inventory.RemoveItemFromInventory(itemMetaData.Item2.name);
        }
    }
}
