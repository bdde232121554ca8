/*
 * Checks the game's scene flow, deaths, damage feedback, healing, pausing and audio settings end
 * to end from the shared GameTest start. Each test builds the play scenes with Play, then spawns
 * or hurts objects directly and advances time with wait lines. Afterwards it inspects the loaded
 * scenes, named or tagged objects and engine state. Destroyed objects are checked with
 * UnityEngine.Object equality, which reports a destroyed object as null once the frame that
 * destroys it has run.
 */
using System.Linq;
using Cinemachine;
using Enemies;
using Inventory;
using Menu;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Counts blood sprites lying exactly at a position, so a blood sprite spawned at any other
    /// offset is not counted.
    /// </summary>
    private static int Bloods(Vector3 at) =>
        Engine.All<Choose_Blood_sprite>().Count(b => b.transform.position == at);

    [Fact]
    public void PlayLoadsUiAndGameAndDropsMenuAndLoadingScreen()
    {
        Assert.NotNull(Play());
        // The order is part of the check: the UI scene must come before Game, and the menu scene
        // must be gone.
        Assert.Equal(new[] { "PlayerUI", "Game" }, Engine.LoadedScenes);
        Assert.Empty(Engine.All<LoadingScreen>());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void QuitFromMenuOrPauseOverlayAsksHostToStop(bool paused)
    {
        // The false case quits straight from the main menu. The true case first opens the pause
        // overlay during play, because Quit must work from both.
        if (paused)
        {
            Play();
            Input("esc");
        }
        Input("click Quit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void HitToZeroDiesAndIsGoneAfterFrameWithBloodUnderIt()
    {
        Play();
        var skull = Object.Instantiate(Scenes.Skull, new Vector3(8, 1), Quaternion.identity);
        skull.GetComponent<Health.Health>().TakeDamage(60);
        // Right after the killing hit the skull still exists as an object, and its blood lies 0.2
        // below it at (8, 0.8). Only after one more wait does it compare equal to null.
        Assert.True(skull != null);
        Assert.Equal(1, Bloods(new Vector3(8, 0.8f)));
        Input("wait 1");
        Assert.True(skull == null);
    }

    [Fact]
    public void HealZoneEnteredHealsUpToMaxOnly()
    {
        var health = Play().GetComponent<Health.Health>();
        health.TakeDamage(3);
        // Walking 30 left and 25 down takes the player from the start into the heal zone. From 97
        // health, healing must stop at 100 rather than overshoot.
        Input("a 30");
        Input("s 25");
        Input("wait 60");
        Assert.Equal(100, health.currentHealth);
    }

    [Fact]
    public void DeathKeepsObjectWithoutDestroyOnDeathAndBloodNeedsPrefab()
    {
        Play();
        var skeleton = Object.Instantiate(Scenes.Skeleton, new Vector3(8, 1), Quaternion.identity);
        var tree = Engine.All<TreeLayerFix>()[0].gameObject;
        skeleton.GetComponent<Health.Health>().TakeDamage(80);
        tree.GetComponent<Health.Health>().TakeDamage(100);
        Input("wait 1");
        // The skeleton dies but stays and the tree is destroyed, and of the two deaths exactly one
        // leaves a blood sprite.
        Assert.True(skeleton != null);
        Assert.True(tree == null);
        Assert.Single(Engine.All<Choose_Blood_sprite>());
    }

    [Fact]
    public void PlayerHitBleedsAndShakesAndKillingHitShowsGameOver()
    {
        var player = Play();
        var health = player.GetComponent<Health.Health>();
        var noise = One<CinemachineBasicMultiChannelPerlin>();
        health.TakeDamage(10);
        // A 10 damage hit bleeds at the player's spot at the origin and sets the camera noise
        // amplitude to 10.
        Assert.Equal(1, Bloods(Vector3.zero));
        Assert.Equal(10, noise.m_AmplitudeGain);
        PlayerCam.Instance.ShakeCamera(10, 0.1f);
        // After a further shake and 300 waits, the noise must have decayed to at most 0.1.
        Input("wait 300");
        Assert.InRange(noise.m_AmplitudeGain, 0, 0.1f);
        Input("wait 1");
        Assert.Null(GameObject.Find("GameOverScreen"));
        // Added to the earlier 10, this hit takes the player from 90 to 0, so the game over screen
        // appears and the player is destroyed after one wait.
        health.TakeDamage(90);
        Input("wait 1");
        Assert.NotNull(GameObject.Find("GameOverScreen"));
        Assert.True(player == null);
    }

    [Fact]
    public void AnyKeyAfterGameOverReturnsToClearedMenuAndPlayAgainBuildsOnce()
    {
        Play().GetComponent<Health.Health>().TakeDamage(100);
        Input("wait 1");
        // Any key, here x, leaves the game over screen.
        Input("x");
        Input("wait 1");
        Assert.Equal(new[] { "MainMenu" }, Engine.LoadedScenes);
        // Objects from the first run must not linger into the menu.
        Assert.Null(GameObject.Find("PlayerCam"));
        Assert.Null(GameObject.Find("LevelUpUI"));
        Assert.Null(GameObject.Find("Item-Manager"));
        Play();
        // The extra wait gives any duplicated setup time to appear before the test counts that
        // each manager, spawner and UI exists once.
        Input("wait 5");
        Assert.Equal(new[] { "PlayerUI", "Game" }, Engine.LoadedScenes);
        Assert.Single(Engine.All<PlayerInventory>());
        Assert.Single(Engine.All<SpawnSkull>());
        Assert.Equal(2, Engine.All<TreeLayerFix>().Count);
        Assert.Equal(3, Engine.All<GroundItem>().Count);
        Assert.Single(Engine.All<PlayerCam>());
        Assert.Single(Engine.All<PlayerLevelUpUI>());
        Assert.Single(Engine.All<LoadPrefabs>());
        Assert.Equal(1, Engine.All<Transform>().Count(t => t.name == "Item-Manager"));
    }

    [Fact]
    public void ASecondPlayerSceneLeavesTheFirstPlayerInCharge()
    {
        Play();
        // Loads a second copy of Game on top of the running one.
        SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
        Input("wait 3");
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Exception"));
        Assert.Single(Engine.All<PlayerInventory>());
        var stats = PlayerStats.Instance;
        // Casting each handler's target to UnityEngine.Object uses Unity's null check, so a
        // destroyed subscriber that is still registered fails here.
        Assert.All(stats.OnXpGained.GetInvocationList().Concat(stats.OnLevelUp.GetInvocationList()),
            handler => Assert.True((Object) handler.Target != null));
    }

    [Fact]
    public void EscPausesWithOverlayAndEscAgainResumes()
    {
        Play();
        Input("esc");
        Assert.NotNull(GameObject.Find("EscMenu"));
        Assert.Equal(0, Time.timeScale);
        Input("esc");
        Assert.Null(GameObject.Find("EscMenu"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EachSliderSetsItsMixerParameter()
    {
        Play();
        Input("esc");
        // Slider names do not match the mixer fields one to one. Music maps to Musik, Effects to
        // the Player mixer's musicVolEf, and Player to Soundefect's musicVol, as the asserted
        // values show.
        Input("slider Music -10");
        Input("slider Effects -20");
        Input("slider Player -30");
        var mixers = One<changeAudioMixer>();
        Assert.True(mixers.Musik.GetFloat("MyExposedParam", out var music));
        Assert.True(mixers.Player.GetFloat("musicVolEf", out var effects));
        Assert.True(mixers.Soundefect.GetFloat("musicVol", out var player));
        Assert.Equal(new[] { -10f, -20f, -30f }, new[] { music, effects, player });
    }
}
