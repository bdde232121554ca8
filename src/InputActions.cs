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
        for (var i = 1; i <= 9; i++)
            inventory.AddAction($"Item{i}", InputActionType.Button, $"<Keyboard>/{i}");
        inventory.AddAction("NextItem", InputActionType.Button, "<Keyboard>/e");
        inventory.AddAction("PrevItem", InputActionType.Button, "<Keyboard>/q");
        inventory.AddAction("ItemSelection", InputActionType.Value, "<Mouse>/scroll/y");
        Inventory = new InventoryActions(inventory);
    }

    public class PlayerActions
    {
        private readonly InputActionMap _map;

        public PlayerActions(InputActionMap map)
        {
            _map = map;
        }

        public InputAction Movement => _map["Movement"];
        public InputAction UseItem => _map["UseItem"];
        public InputAction SecondaryUse => _map["SecondaryUse"];
        public InputAction Esc => _map["Esc"];
        public InputAction AnyKey => _map["AnyKey"];

        public InputActionMap Get() => _map;
        public void Enable() => _map.Enable();
        public void Disable() => _map.Disable();
    }

    public class InventoryActions
    {
        private readonly InputActionMap _map;

        public InventoryActions(InputActionMap map)
        {
            _map = map;
        }

        public InputAction NextItem => _map["NextItem"];
        public InputAction PrevItem => _map["PrevItem"];
        public InputAction ItemSelection => _map["ItemSelection"];

        public InputActionMap Get() => _map;
        public void Enable() => _map.Enable();
        public void Disable() => _map.Disable();
    }
}
