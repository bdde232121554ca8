/*
 * Checks each weapon's effect by spawning targets around the player, selecting a slot with a
 * number key and pressing the left mouse button. Thrown axes, meteors and placed torches are found
 * as clones by object name, and damage is read from the targets' Health. Cooldowns are tested by
 * waiting a set number of times between uses and counting what was spawned.
 */
using System;
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WeaponTests : GameTest
{
    /// <summary>
    /// Skeletons start at 50 health, as the untouched one in the club test shows.
    /// </summary>
    private static Health.Health Skeleton(float x, float y) =>
        Object.Instantiate(Scenes.Skeleton, new Vector3(x, y), Quaternion.identity).GetComponent<Health.Health>();

    private static Transform[] Named(string name) => Engine.All<Transform>().Where(t => t.name == name).ToArray();

    /// <summary>
    /// Reads the first text under a slot of Items, which is where the stack count shows.
    /// </summary>
    private static string SlotText(int slot) =>
        GameObject.Find("Items").transform.GetChild(slot).GetComponentInChildren<TextMeshProUGUI>().text;

    [Fact]
    public void ClubHitsAndKnocksBackWhatIsInFrontAndShowsTheSlash()
    {
        var player = Play();
        // With the multiplier at 1.5, the skeleton below the player, which the player faces at the
        // start, loses 30 and drops from 50 to 20. The one above is untouched.
        PlayerStats.Instance.SetStatByName("DamageMultiplier", 1.5f);
        var front = Skeleton(0, -1);
        var behind = Skeleton(0, 1.5f);
        var slash = player.GetChildComponentByName<Animator>("SlashEffect").gameObject;
        Input("lmb");
        Assert.Equal(20f, front.currentHealth);
        Assert.Equal(50f, behind.currentHealth);
        Assert.True(slash.activeSelf);
        Input("wait 10");
        // Knockback moves the hit skeleton further down, past -1.3, within ten waits. The slash is
        // still visible at 10 waits and gone by 16.
        Assert.True(front.transform.position.y < -1.3f);
        Assert.Equal(1.5f, behind.transform.position.y);
        Assert.True(slash.activeSelf);
        Input("wait 6");
        Assert.False(slash.activeSelf);
    }

    [Fact]
    public void ClubSlashFacesEachDirectionAndHitsBareHealthOnEnemyLayer()
    {
        var player = Play();
        var skull = Object.Instantiate(Scenes.Skull, new Vector3(0, -1), Quaternion.identity);
        Input("lmb");
        Assert.Equal(40f, skull.GetComponent<Health.Health>().currentHealth);
        var anchor = player.GetChildByName("SlashAnchor").transform;
        var sprite = anchor.GetChild(0).GetComponent<SpriteRenderer>();
        // Each tuple holds the facing key, the slash anchor's expected local position and whether
        // the sprite is flipped on Y.
        var faces = new[] { ("w", 0.11f, 1.04f, false), ("a", -1f, 0f, false),
            ("d", 1.03f, 0f, true), ("s", 0.1f, -0.81f, true) };
        foreach (var (key, x, y, flip) in faces)
        {
            Input(key);
            Input("wait 20");
            Input("lmb");
            Assert.Equal(new Vector3(x, y), anchor.localPosition);
            Assert.Equal(flip, sprite.flipY);
        }
    }

    [Fact]
    public void AxeChopsTheTreeInFrontAndHitsSkeletonsUnscaled()
    {
        var player = Play();
        // Walking right picks up the Axe into slot 5, which key 5 then selects. The player is then
        // moved to (0, 3), and w 1 turns it to face up.
        Input("d 25");
        Input("5");
        PlayerStats.Instance.SetStatByName("DamageMultiplier", 2);
        player.transform.position = new Vector3(0, 3);
        var skeleton = Skeleton(0.8f, 4);
        Input("w 1");
        Input("lmb");
        var trees = Engine.All<TreeLayerFix>().Select(t => t.GetComponent<Health.Health>()).ToArray();
        // Only the tree in front is hit, losing 35 and gaining three particle effects as children.
        // The skeleton loses 15, from 50 to 35, even with the multiplier at 2.
        Assert.Equal(new[] { 65f, 100f }, trees.Select(h => h.currentHealth));
        Assert.Equal(new[] { "Leaf particles(Clone)", "Random particles(Clone)", "Wood particles(Clone)" },
            Enumerable.Range(0, trees[0].transform.childCount).Select(i => trees[0].transform.GetChild(i).name));
        Assert.Equal(35f, skeleton.currentHealth);
    }

    [Fact]
    public void WandThrowsAxesThatHitASkeletonAndAreGone()
    {
        Play();
        // Slot 2 is the Wand, and d 1 turns the player to face right.
        Input("2");
        Input("d 1");
        var skeleton = Skeleton(2, 2);
        Input("lmb");
        Assert.Equal(3, Named("AxeThrow(Clone)").Length);
        Input("wait 30");
        var left = Named("AxeThrow(Clone)").Length;
        Assert.True(left < 3);
        // Each axe that hits is gone and dealt 10 damage, so with one axe left the skeleton has 50
        // - 10 × 2 = 30.
        Assert.Equal(50f - 10 * (3 - left), skeleton.currentHealth);
    }

    [Fact]
    public void WandWaitsForCooldownRereadsCountAndFarAxesDespawn()
    {
        Play();
        Input("2");
        Input("lmb");
        // At 40 waits a second use spawns nothing, so the count stays at the first three axes.
        PlayerStats.Instance.SetStatByName("AxeCooldown", 1);
        Input("wait 40");
        Input("lmb");
        Assert.Equal(3, Named("AxeThrow(Clone)").Length);
        Input("wait 10");
        // The count is read at each throw, so setting it to 1 adds just one axe to the three still
        // flying.
        PlayerStats.Instance.SetStatByName("AxeCount", 1);
        Input("lmb");
        var axes = Named("AxeThrow(Clone)");
        Assert.Equal(4, axes.Length);
        // Only the axe moved 25 away despawns within 110 waits; the others remain, in the same
        // order.
        axes[0].position = new Vector3(25, 0);
        Input("wait 110");
        Assert.Equal(axes.Skip(1), Named("AxeThrow(Clone)"));
    }

    [Fact]
    public void CrystalFiresMeteorsSpreadAroundTheFacing()
    {
        Play();
        Input("3");
        Input("lmb");
        var angles = Named("Meteor(Clone)").Select(t => t.GetComponent<Rigidbody2D>().velocity)
            .Select(v => Math.Round(Math.Atan2(v.y, v.x) * 180 / Math.PI));
        // The three meteors are spread 40 degrees apart around straight down, -90, which is the
        // facing at the start.
        Assert.Equal(new[] { -130.0, -90, -50 }, angles);
    }

    [Fact]
    public void CrystalWaitsForItsCooldown()
    {
        Play();
        Input("3");
        Input("lmb");
        // At 45 waits the crystal spawns nothing more; by 50 it fires three more.
        Input("wait 45");
        Input("lmb");
        Assert.Equal(3, Named("Meteor(Clone)").Length);
        Input("wait 5");
        Input("lmb");
        Assert.Equal(6, Named("Meteor(Clone)").Length);
    }

    [Fact]
    public void TorchIsPlacedAtThePlayerAndCountsDown()
    {
        var player = Play();
        // Walking 45 right picks up the torch into slot 6, which key 6 then selects.
        Input("d 45");
        Input("6");
        Input("lmb");
        Assert.Equal(player.transform.position, Named("Torch(Clone)").Single().position);
        // One torch is placed at the player's position, and the stack count drops from 3 to 2.
        Assert.Equal("2", SlotText(5));
    }

    [Fact]
    public void TorchSlotEmptiesAfterTheLastOfTheStack()
    {
        Play();
        Input("d 45");
        Input("6");
        for (var i = 0; i < 2; i++)
            Input("lmb");
        // After two uses the count text is empty, yet the slot is still selected with one torch
        // left. The third use empties the slot and hides its icon.
        Assert.Equal("", SlotText(5));
        Assert.True(PlayerInventory.Instance.HasItemSelected());
        Input("lmb");
        Assert.False(PlayerInventory.Instance.HasItemSelected());
        Assert.False(GameObject.Find("Items").transform.GetChild(5).GetChild(0).GetComponent<Image>().enabled);
        Input("lmb");
        // A fourth use places nothing, so three torches exist, and it logs "Nothing to use!".
        Assert.Equal(3, Named("Torch(Clone)").Length);
        Assert.Equal("Nothing to use!", Engine.Log.Last());
    }

    [Fact]
    public void SwordLogsItsUse()
    {
        Play();
        Input("4");
        Input("lmb");
        // Slot 4 holds the Sword, and its use is checked only through the log.
        Assert.Contains("Use Sword!", Engine.Log);
    }
}
