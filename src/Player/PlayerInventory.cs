/*
 * Single persistent player inventory. It holds a list of item details, shows one UI slot per index
 * up to maxItems, and equips the selected item by adding its behaviour component to the player.
 * Awake sets the singleton and binds input. Start builds the slots and selects the starting slot.
 * Selection goes through OnItemSelected, pickups through HandleItemPickup, and removals through
 * RemoveItemFromInventory, each refreshing a single slot with UpdateItem. The list can be shorter
 * than maxItems, and a null entry marks an empty slot.
 */
using System;
using System.Collections.Generic;
using Inventory;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class PlayerInventory : MonoBehaviour
    {
        /// <summary>
        /// Index of the selected slot. Several methods treat -1 as no selection.
        /// </summary>
        [SerializeField] private int currentItem = 0;
        /// <summary>
        /// Sets both the number of UI slots and the number of Item1…ItemN input actions bound in
        /// Awake, so the input asset must define that many.
        /// </summary>
        [SerializeField] private int maxItems = 9;

        // Item List
        [Header("Player Items")] [SerializeField]
        private List<ItemDetails> items;

        [SerializeField] private GameObject itemPrefab;

        // Item Containers
        [Header("Item Containers")] [SerializeField]
        private GameObject mainHand;

        [SerializeField] private GameObject slashAnchor;

        // Ui Containers
        [Header("Slot Colors")] [SerializeField]
        private Color selectedColor = Color.white;

        [SerializeField] private Color unselectedColor = Color.black;

        private GameObject _uiItemContainer = null;

        // UI Slots
        private List<GameObject> _uiItems = new();

        // Input Actions
        private InputActions _inputActions;

        /// <summary>
        /// Behaviour component currently added to the player for the selected slot. It is destroyed
        /// and replaced on every selection.
        /// </summary>
        [CanBeNull] private AItem _currentItemBehaviourInstance;
        private AudioSource _audioSource;

        public static PlayerInventory Instance;

        public void Awake()
        {
            // A second inventory destroys its whole GameObject; the first one persists across
            // scene loads.
            if (Instance != null)
                Destroy(this.gameObject);
            else
            {
                Instance = this;
                DontDestroyOnLoad(this);
                _inputActions = new InputActions();

                for (var i = 0; i < maxItems; ++i)
                {
                    _inputActions.Inventory.Get()[$"Item{i + 1}"].performed +=
                        ctx =>
                        {
                            // Reads the single character after "Item", so "Item3" gives "3" and
                            // selects index 2. This works only for one-digit action names.
                            var itemIndex = ctx.action.name.Substring(4, 1);
                            OnItemSelected(Int32.Parse(itemIndex) - 1);
                        };
                }

                _inputActions.Inventory.NextItem.performed += _ => OnNextItem();
                _inputActions.Inventory.PrevItem.performed += _ => OnPreviousItem();
                // Scroll input: a positive value moves to the next slot, and zero or negative
                // moves to the previous one.
                _inputActions.Inventory.ItemSelection.performed += ctx =>
                {
                    var value = ctx.ReadValue<float>();
                    if (value > 0)
                        OnNextItem();
                    else
                        OnPreviousItem();
                };
            }
        }

        // Init shit
        public void Start()
        {
            // Start needs an object tagged PlayerUI with an "Items" child to hold the slots.
            GameObject playerUiObject = GameObject.FindWithTag("PlayerUI");
            _uiItemContainer = playerUiObject.GetChildByName("Items");
            _audioSource = GetComponent<AudioSource>();
            FillInventory();

            // Selecting the starting slot both highlights it and equips its behaviour.
            OnItemSelected(currentItem);
        }

        private void OnEnable()
        {
            // The null check covers a duplicate being destroyed in Awake before _inputActions is
            // created, since OnEnable still runs for it.
            _inputActions?.Inventory.Enable();
        }

        private void OnDisable()
        {
            _inputActions?.Inventory.Disable();
        }

        // Set initial inventory slots
        private void FillInventory()
        {
            for (var i = 0; i < maxItems; ++i)
            {
                var newItemSlot = Instantiate(itemPrefab, _uiItemContainer.transform);
                // The slot prefab needs at least two Image components; the second one found shows
                // the item icon.
                var itemSprite = newItemSlot.GetComponentsInChildren<Image>()[1];
                // Slots past the end of the list, or with a null entry, get a hidden icon.
                var item = items.Count > i ? items[i] : null;
                if (items.Count >= i + 1 && item != null)
                {
                    itemSprite.enabled = true;
                    itemSprite.sprite = item.sprite;
                    itemSprite.preserveAspect = true;
                }
                else
                {
                    itemSprite.enabled = false;
                }

                _uiItems.Add(newItemSlot);
            }
        }

        // Show Outline for selected slot
        private void OnItemSelected(int index)
        {
            // The previous slot's outline is reset and its behaviour component destroyed before
            // the new slot is equipped.
            if (currentItem != -1)
            {
                _uiItems[currentItem].GetComponentInChildren<Outline>().effectColor = unselectedColor;
                Destroy(_currentItemBehaviourInstance);
            }

            GameObject item = _uiItems[index];
            item.GetComponentInChildren<Outline>().effectColor = selectedColor;

            // Only slots whose details have a non-null itemBehaviour get a component; other slots
            // are just highlighted.
            if (items.Count - 1 >= index && items[index] != null && items[index].itemBehaviour != null)
            {
                // The component type is found by name in the Items namespace. For example, a
                // behaviour named "Axe" resolves to Items.Axe.
                var Class = Type.GetType($"Items.{items[index].itemBehaviour.name}");
                // as AItem yields null for a type that is not an AItem, and the wiring below is
                // then skipped.
                _currentItemBehaviourInstance = gameObject.AddComponent(Class) as AItem;
                if (_currentItemBehaviourInstance != null)
                {
                    // Unity runs the new component's Start after this point, so these fields are
                    // set before the item's Start uses them.
                    _currentItemBehaviourInstance.player = gameObject;
                    _currentItemBehaviourInstance.mainHand = mainHand;
                    _currentItemBehaviourInstance.slashAnchor = slashAnchor;
                    _currentItemBehaviourInstance.audioSource = _audioSource;
                }
            }


            // Updated last because the deselect step above needs the old index.
            currentItem = index;
        }

        //remove item from the player inventory
        public void RemoveItemFromInventory(string itemName)
        {
            // Matches by ItemDetails name and skips empty slots.
            var itemIndex = items.FindIndex((i) => i != null && i.name == itemName);
            if (itemIndex == -1) return;
            var item = items[itemIndex];
            // Stackables lose one per call; the last of a stack clears the slot.
            if (item.isStackable && item.count > 1)
                item.count--;
            else
            {
                // Clearing a slot also destroys the behaviour component that is currently
                // equipped.
                Destroy(_currentItemBehaviourInstance);
                items[itemIndex] = null;
            }

            // UpdateItem hides the icon for a cleared slot, or refreshes the count text of a
            // stack.
            UpdateItem(itemIndex);
        }

        // Equip New Item
        private void OnNextItem()
        {
            int index = currentItem + 1;

            // Wraps from the last slot to the first. With maxItems 9, slot 8 goes to 0. From -1
            // the index is 0.
            if (currentItem == maxItems - 1 && index == maxItems)
            {
                index = 0;
            }

            var newItemIndex = Mathf.Clamp(index, 0, maxItems - 1);
            OnItemSelected(newItemIndex);
        }

        // Equip New Item
        private void OnPreviousItem()
        {
            int index = currentItem - 1;

            // Wraps from the first slot to the last, so slot 0 goes to 8 when maxItems is 9. From
            // -1 the index is -2, which the clamp turns into 0.
            if (currentItem == 0 && !(index > 0))
            {
                index = maxItems - 1;
            }

            var newItemIndex = Mathf.Clamp(index, 0, maxItems - 1);

            OnItemSelected(newItemIndex);
        }

        // Set UI Slot Values

        private void UpdateItem(int index)
        {
            var item = items.Count > index ? items[index] : null;
            // Same empty-slot rule as FillInventory: past the end of the list, or a null entry.
            var hasItem = items.Count >= index + 1 && item != null;
            GameObject itemSlot = _uiItems[index];
            var itemSprite = itemSlot.GetComponentsInChildren<Image>()[1];
            if (!hasItem)
            {
                itemSprite.enabled = false;
                return;
            }

            if (item.isStackable)
            {
                // The Count text child is optional. A stack of 1 shows blank text, and 4 shows
                // "4".
                var itemCount = itemSlot.GetChildComponentByName<TextMeshProUGUI>("Count");
                if (itemCount != null) itemCount.text = item.count > 1 ? item.count.ToString() : "";
            }

            itemSprite.enabled = true;
            itemSprite.sprite = item.sprite;
            itemSprite.preserveAspect = true;
        }


        // Test if player has an item selected
        public bool HasItemSelected()
        {
            if (currentItem == -1) return false;
            // A selected index past the end of the list, or pointing at a null entry, counts as no
            // item.
            return items.Count >= currentItem + 1 && items[currentItem] != null;
        }


        // Get Selected Item from Inventory
        [CanBeNull]
        public ItemDetails GetSelectedItem()
        {
            return currentItem != -1 ? items[currentItem] : null;
        }

        // Get InventoryItem Reference 

        [CanBeNull]
        public AItem GetSelectedItemBehaviourReference()
        {
            return _currentItemBehaviourInstance;
        }


        public int GetCurrentItemSlot()
        {
            return currentItem;
        }

        // Check if the inventory is full
        private bool IsInventoryFull()
        {
            // Full means the list has reached maxItems with no null or stackable entry. Otherwise
            // HandleItemPickup goes on and decides case by case.
            return items.Count >= maxItems && items.TrueForAll(details => details != null && !details.isStackable);
        }

        // Find stackable to add count 
        private int FindStackableItemIndex(string itemName)
        {
            return items.FindIndex(details =>
                details != null && details.name == itemName && details.isStackable);
        }

        // try to find empty item slot
        private int FindEmptySlot()
        {
            return items.FindIndex(details => details == null);
        }


        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (!collision.gameObject.CompareTag("GroundItem"))
            {
                return;
            }

            // Objects tagged GroundItem are expected to carry a GroundItem component.
            var item = collision.GetComponent<GroundItem>();
            // The callback destroys the pickup after instant use; a pickup the bag took is
            // destroyed too, and one it rejected stays on the ground.
            if (HandleItemPickup(item.itemDetails, item.dropCount, () => Destroy(collision.gameObject)))
                Destroy(collision.gameObject);
        }

        // add to inventory
        public bool HandleItemPickup(ItemDetails item, int dropCount = 1, Action onInstantUse = null)
        {
            // Looked up before the instant-use check, but used only for items that go into the
            // bag.
            var existingItemAt = FindStackableItemIndex(item.name);
            if (item.isInstantUse)
            {
                // Instant-use items never enter the list and report success even when the bag is
                // full.
                item.UseInstant(gameObject, dropCount);
                onInstantUse?.Invoke();
                return true;
            }

            if (IsInventoryFull())
                return false;
            if (existingItemAt != -1)
            {
                // Stacking adds the dropped amount: a count of 3 plus a drop of 2 gives 5.
                items[existingItemAt].count += dropCount;
                UpdateItem(existingItemAt);
            }
            else
            {
                // if we have the item already don't add it.
                var alreadyHasIndex = items.FindIndex(details => details != null && details.name == item.name);
                // A non-stackable item that is already held is rejected and stays on the ground.
                if (alreadyHasIndex != -1)
                    return false;
                // Add item in empty slot
                var emptySlot = FindEmptySlot();
                if (emptySlot != -1)
                {
                    items[emptySlot] = item;
                    UpdateItem(emptySlot);
                    // When the filled slot is the selected one, it is selected again so the new
                    // item's behaviour is equipped.
                    if (currentItem == emptySlot)
                    {
                        OnItemSelected(emptySlot);
                    }
                }
                else if (items.Count < maxItems)
                {
                    // Appending happens only when there are no null entries and the list is
                    // shorter than maxItems. The new slot's index is items.Count - 1.
                    items.Add(item);
                    UpdateItem(items.Count - 1);
                }
                else
                    return false;
            }

            return true;
        }
    }
}
