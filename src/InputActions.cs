/*
 * Builds the game's two input maps in code, each bound to keyboard and mouse control paths, and
 * wraps them so scripts reach actions by property. Movement is a 2D vector made from W, A, S and
 * D. The number keys, E, Q and the scroll wheel drive the inventory. Each wrapper switches its
 * whole map on or off together.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: the Player map (movement, item use, Esc, any key) and the Inventory
/// map (slot keys 1 to 9, next and previous item, mouse scroll).
/// </summary>
public class InputActions
{
    public PlayerActions Player { get; }
    public InventoryActions Inventory { get; }

    public InputActions()
    {
        var player = new InputActionMap("Player");
        // The composite turns W, S, A and D into a single 2D vector value.
        player.AddAction("Movement", InputActionType.Value).AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/w")
            .With("Down", "<Keyboard>/s")
            .With("Left", "<Keyboard>/a")
            .With("Right", "<Keyboard>/d");
        player.AddAction("UseItem", InputActionType.Button, "<Mouse>/leftButton");
        player.AddAction("SecondaryUse", InputActionType.Button, "<Mouse>/rightButton");
        player.AddAction("Esc", InputActionType.Button, "<Keyboard>/escape");
        player.AddAction("AnyKey", InputActionType.Button, "<Keyboard>/anyKey");
        Player = new PlayerActions(player);

        var inventory = new InputActionMap("Inventory");
        // Item1 to Item9 are bound to the digit keys. InventoryActions has no property for them,
        // so they are reached through Get() by name.
        for (var i = 1; i <= 9; i++)
            inventory.AddAction($"Item{i}", InputActionType.Button, $"<Keyboard>/{i}");
        inventory.AddAction("NextItem", InputActionType.Button, "<Keyboard>/e");
        inventory.AddAction("PrevItem", InputActionType.Button, "<Keyboard>/q");
        inventory.AddAction("ItemSelection", InputActionType.Value, "<Mouse>/scroll/y");
        Inventory = new InventoryActions(inventory);
    }

    /// <summary>One map's actions, switched on and off together.</summary>
    public class ActionMap
    {
        /// <summary>
        /// Actions are looked up by name in this map on every property access.
        /// </summary>
        protected readonly InputActionMap Map;

        public ActionMap(InputActionMap map)
        {
            Map = map;
        }

        public InputActionMap Get() => Map;
        public void Enable() => Map.Enable();
        public void Disable() => Map.Disable();
    }

    public class PlayerActions : ActionMap
    {
        public PlayerActions(InputActionMap map) : base(map)
        {
        }

        public InputAction Movement => Map["Movement"];
        public InputAction UseItem => Map["UseItem"];
        public InputAction SecondaryUse => Map["SecondaryUse"];
        public InputAction Esc => Map["Esc"];
        public InputAction AnyKey => Map["AnyKey"];
    }

    public class InventoryActions : ActionMap
    {
        public InventoryActions(InputActionMap map) : base(map)
        {
        }

        public InputAction NextItem => Map["NextItem"];
        public InputAction PrevItem => Map["PrevItem"];
        public InputAction ItemSelection => Map["ItemSelection"];
    }
}
