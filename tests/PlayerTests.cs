/*
 * Checks movement, the nine-slot item bar, pickups, levelling up and the heal zone as a player
 * sees them. Helpers read state back from the PlayerUI object by child name: slot icons, stack
 * counts, the white outline that marks the selected slot, the XP slider and the button labels.
 * Drop puts any ItemDetails on the ground under the player by reusing the XP drop prefab, then
 * waits so the pickup can happen. DropNew makes fresh items whose sprite names show up in Icons.
 */
using System.Collections.Generic;
using System.Linq;
using Inventory;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Looks up a child of the object tagged PlayerUI by name.
    /// </summary>
    private static GameObject Ui(string child) => GameObject.FindWithTag("PlayerUI").GetChildByName(child);

    /// <summary>
    /// Slot order is the child order of Items, so index 0 is slot 1.
    /// </summary>
    private static List<Transform> Slots => Ui("Items").transform.Cast<Transform>().ToList();

    /// <summary>
    /// Takes the second Image under each slot as its icon. A disabled icon prints "-", so an empty
    /// bar reads as nine dashes.
    /// </summary>
    private static string Icons() => string.Join(" ", Slots.Select(s => s.GetComponentsInChildren<Image>()[1])
        .Select(i => i.enabled ? i.sprite?.name : "-"));

    private static string Count(int slot) => Slots[slot].gameObject.GetChildComponentByName<TMPro.TextMeshProUGUI>("Count").text;

    /// <summary>
    /// Slot numbers are 1-based to match the number keys. More than one white outline would show as
    /// a comma list.
    /// </summary>
    private static string Selected() => string.Join(",", Slots.Select((s, i) => (s, i))
        .Where(x => x.s.GetComponent<Outline>().effectColor.Equals(Color.white)).Select(x => x.i + 1));

    /// <summary>
    /// Lists the full type names of the AItem components under the player, and is empty when the
    /// selected slot holds nothing.
    /// </summary>
    private static string Held(GameObject player) =>
        string.Join(",", player.GetComponentsInChildren<AItem>().Select(i => i.GetType().FullName));

    /// <summary>
    /// The XP bar is the second slider under Bars.
    /// </summary>
    private static Slider XpBar => Ui("Bars").GetComponentsInChildren<Slider>()[1];

    /// <summary>
    /// Joins every Button's text in engine order, which is how the level-up choices are compared.
    /// </summary>
    private static string Labels() =>
        string.Join("|", Engine.All<Button>().Select(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>().text));

    /// <summary>A ground item of the given kind dropped where the player stands.</summary>
    private static void Drop(ItemDetails item, GameObject player)
    {
        // The XP drop prefab serves as a carrier; overriding itemDetails turns it into any item.
        var g = Object.Instantiate(Scenes.XpDrop, player.transform.position, Quaternion.identity);
        g.GetComponent<GroundItem>().itemDetails = item;
        // Two waits let the pickup run before the caller checks the bar.
        Input("wait 2");
    }

    [Fact]
    public void WalkingMovesAndFacesAndPlaysFootsteps()
    {
        var player = Play();
        Input("d 10");
        // Ten steps right end with x between 0.8 and 1 and y still at 0.
        Assert.InRange(player.transform.position.x, 0.8f, 1f);
        Assert.Equal(0f, player.transform.position.y);
        Assert.Equal(Direction.Right, player.GetComponent<PlayerMovement>().GetPlayerDirection());
        Assert.Contains(player.GetComponent<AudioSource>().played, c => c.name == "footstep sound");
    }

    [Fact]
    public void FacingAndFootstepRules()
    {
        var player = Play();
        var movement = player.GetComponent<PlayerMovement>();
        var played = player.GetComponent<AudioSource>().played;
        Input("w 5");
        Assert.Equal(Direction.Up, movement.GetPlayerDirection());
        var start = player.transform.position;
        // Adding d while facing Up keeps the facing Up, yet the player still moves right and up by
        // more than 0.3 each.
        Input("w+d 5");
        Assert.Equal(Direction.Up, movement.GetPlayerDirection());
        Assert.True(player.transform.position.x > 0.3f && player.transform.position.y > start.y + 0.3f);
        played.Clear();
        // Standing still for 20 waits plays no footstep, while walking left for 50 plays between
        // four and six.
        Input("wait 20");
        Assert.Empty(played);
        Input("a 50");
        Assert.Equal(Direction.Left, movement.GetPlayerDirection());
        Assert.InRange(played.Count, 4, 6);
    }

    [Fact]
    public void ItemBarShowsSlotsAndSelectionAttachesBehaviour()
    {
        var player = Play();
        // The bar starts with four items and five empty slots, with slot 1, the Club, both
        // selected and held.
        Assert.Equal("Club Wand Crystal Sword - - - - -", Icons());
        Assert.Equal("1", Selected());
        Assert.Equal("Items.Club", Held(player));
        Input("2");
        Assert.Equal("2", Selected());
        Assert.Equal("Items.Wand", Held(player));
    }

    [Fact]
    public void SelectionKeysWrapAndEmptySlotsHoldNothing()
    {
        var player = Play();
        // From slot 1, q wraps back to the empty slot 9, so nothing is held. From 9, e wraps to 1,
        // and scroll -1 and 1 act like q and e.
        Input("q");
        Assert.Equal("9", Selected());
        Assert.Equal("", Held(player));
        Input("e");
        Assert.Equal("1", Selected());
        Input("scroll -1");
        Assert.Equal("9", Selected());
        Input("scroll 1");
        Assert.Equal("1", Selected());
        Input("e");
        Assert.Equal("2", Selected());
        Input("q");
        Assert.Equal("1", Selected());
        Input("4");
        Assert.Equal("Items.Sword", Held(player));
        // Wrapping from slot 9 with e lands on slot 1 again and re-attaches the Club.
        Input("9");
        Input("e");
        Assert.Equal("1", Selected());
        Assert.Equal("Items.Club", Held(player));
    }

    [Fact]
    public void WalkingOverAnItemPicksItUp()
    {
        Play();
        // Walking 25 right reaches the Axe on the ground, which moves into the first free slot, 5,
        // and leaves the ground.
        Input("d 25");
        Assert.Equal("Club Wand Crystal Sword Axe - - - -", Icons());
        Assert.DoesNotContain(Engine.All<GroundItem>(), g => g.itemDetails == Scenes.Axe);
    }

    [Fact]
    public void PickupRules()
    {
        var player = Play();
        var health = player.GetComponent<Health.Health>();
        Drop(Scenes.Torch, player);
        // Slot index 4 is the fifth slot. The first torch shows a count of 3, and a second torch
        // raises it to 5.
        Assert.Equal("3", Count(4));
        Drop(Scenes.Torch, player);
        Assert.Equal("5", Count(4));
        // A Club is already in the bar, so the second one is not taken and stays on the ground.
        Drop(Scenes.Club, player);
        Assert.Contains(Engine.All<GroundItem>(), g => g.itemDetails == Scenes.Club);
        health.TakeDamage(50);
        // Fixing both bounds at 30 makes the XP drop worth exactly 30. The potion heals 50 health
        // to 70, and neither the XP nor the potion takes a slot.
        Scenes.Xp.minDropCount = Scenes.Xp.maxDropCount = 30;
        Drop(Scenes.Xp, player);
        Drop(Scenes.Potion, player);
        Assert.Equal("Club Wand Crystal Sword Torch - - - -", Icons());
        Assert.Equal(30, XpBar.value);
        Assert.Equal(70, health.currentHealth);
    }

    private static void DropNew(GameObject player, params string[] names)
    {
        foreach (var name in names)
        {
            // Builds a new ItemDetails whose sprite is named after the item, so Icons prints that
            // name.
            var item = ScriptableObject.CreateInstance<ItemDetails>();
            item.name = name;
            item.sprite = new Sprite { name = name };
            Drop(item, player);
        }
    }

    [Fact]
    public void FullBarTakesNothing()
    {
        var player = Play();
        // The four starting items plus A to E fill all nine slots, so the torch has no place and
        // must be refused without an exception.
        DropNew(player, "A", "B", "C", "D", "E");
        Drop(Scenes.Torch, player);
        Assert.Equal("Club Wand Crystal Sword A B C D E", Icons());
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void BarFullWithAStackTakesNoNewItemAndLeavesItOnTheGround()
    {
        var player = Play();
        Drop(Scenes.Torch, player);
        // The torch takes slot 5, so A to D fill the rest and E must stay on the ground.
        DropNew(player, "A", "B", "C", "D", "E");
        Assert.Equal("Club Wand Crystal Sword Torch A B C D", Icons());
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));
        Assert.Contains(Engine.All<GroundItem>(), g => g.itemDetails.name == "E");
    }

    [Fact]
    public void LevelUpPanelAppliesTheChosenStat()
    {
        var player = Play();
        // At 60 per drop, the first drop stays below the level threshold. The second brings the
        // total to 120 and levels up: the bar resets to 0 of the new 400, time is paused and five
        // choices appear.
        Scenes.Xp.minDropCount = Scenes.Xp.maxDropCount = 60;
        Drop(Scenes.Xp, player);
        Assert.Equal(60, XpBar.value);
        Drop(Scenes.Xp, player);
        Assert.Equal(400, PlayerStats.Instance.xpToLevel);
        Assert.Equal((0f, 400f), (XpBar.value, XpBar.maxValue));
        Assert.Equal(0, Time.timeScale);
        // The choice labels and their order come from the random state that the base constructor
        // seeds.
        Assert.Equal("Increase Axes ++|Increase Crystal balls +|Increase Damage ++|Get Item Axe|Get Item Axe", Labels());
        Input("click Increase Axes");
        // Only a range of 4 to 5 is pinned for AxeCount after the choice. The panel closes and
        // time runs again.
        Assert.InRange(PlayerStats.Instance.GetStatByName("AxeCount"), 4f, 5f);
        Assert.Null(GameObject.Find("LevelUpButtons"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LevelUpRules()
    {
        var player = Play();
        Scenes.Xp.minDropCount = Scenes.Xp.maxDropCount = 100;
        Drop(Scenes.Xp, player);
        // While the level-up panel is open, a left click must not use the held item.
        Input("lmb");
        Assert.DoesNotContain(Engine.Log, l => l.EndsWith("used Primary Input"));
        Input("click Get Item Axe");
        Assert.Equal("Club Wand Crystal Sword Axe - - - -", Icons());
        Assert.Equal(1, Time.timeScale);
        Input("lmb");
        Assert.Contains("Club used Primary Input", Engine.Log);
        // A drop of 1000 levels up again, moving the threshold to 900 with an empty bar and once
        // more five choice buttons.
        Scenes.Xp.minDropCount = Scenes.Xp.maxDropCount = 1000;
        Drop(Scenes.Xp, player);
        Assert.Equal(900, PlayerStats.Instance.xpToLevel);
        Assert.Equal((0f, 900f), (XpBar.value, XpBar.maxValue));
        Assert.Equal(5, Engine.All<Button>().Count);
    }

    /// <summary>The player at half health, placed in the heal zone.</summary>
    private static Health.Health HurtInHealZone()
    {
        // At half health, 50, the player is moved straight to (-4, -3), inside the heal zone.
        var health = Play().GetComponent<Health.Health>();
        health.TakeDamage(50);
        health.transform.position = new Vector3(-4, -3);
        return health;
    }

    [Fact]
    public void HealZoneHealsEveryIntervalWhileInside()
    {
        var health = HurtInHealZone();
        // Entering heals 5 at once, taking 50 to 55. Nothing more comes until between 47 and 52
        // waits, when health reaches 60. After walking 40 up and out of the zone, healing stops.
        Input("wait 2");
        Assert.Equal(55, health.currentHealth);
        Input("wait 45");
        Assert.Equal(55, health.currentHealth);
        Input("wait 5");
        Assert.Equal(60, health.currentHealth);
        Input("w 40");
        Input("wait 100");
        Assert.Equal(60, health.currentHealth);
    }

    [Fact]
    public void HealZoneTracksOnlyThePlayer()
    {
        var health = HurtInHealZone();
        // The last ground item is moved into the zone and back out while the player stays inside.
        // If the item's exit were taken as the player's, the second heal would not come and health
        // would stay at 55.
        var torch = Engine.All<GroundItem>().Last().transform; // enters the zone, not the player's reach
        torch.position = new Vector3(-5.2f, -3);
        Input("wait 2");
        torch.position = Vector3.zero;
        Input("wait 50");
        Assert.Equal(60, health.currentHealth);
    }
}
