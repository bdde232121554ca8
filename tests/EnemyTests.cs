using System.Linq;
using Enemies;
using Inventory;
using Pathfinding;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;

public class EnemyTests : GameTest
{
    private static readonly int Hit = Shader.PropertyToID("hit"), Fade = Shader.PropertyToID("Fade");
    private GameObject _player;

    private void Begin(bool spawner = false)
    {
        _player = Play();
        GameObject.Find("SkullSpawner").SetActive(spawner);
    }

    private GameObject Skeleton(float x, float y, bool walk = true)
    {
        var s = Object.Instantiate(Scenes.Skeleton, new Vector3(x, y), Quaternion.identity);
        if (walk) s.GetComponent<AIDestinationSetter>().target = _player.transform;
        return s;
    }

    private float PlayerHealth => _player.GetComponent<Health.Health>().currentHealth;

    private static int Drops(ItemDetails item) => Engine.All<GroundItem>().Count(g => g.itemDetails == item);

    [Fact]
    public void SkullSpawnsSkeletonNearItselfAfterTwoSeconds()
    {
        Begin();
        var skull = Object.Instantiate(Scenes.Skull, new Vector3(4, 4), Quaternion.identity);
        Input("wait 95");
        Assert.Empty(Engine.All<Enemy>());
        Input("wait 10");
        var e = One<Enemy>();
        Assert.InRange(e.transform.position.x, 3, 5);
        Assert.InRange(e.transform.position.y, 3, 5);
        Assert.Same(_player.transform, e.GetComponent<AIDestinationSetter>().target);
    }

    [Fact]
    public void SkullStopsWhenTurnedOffOrPlayerIsGone()
    {
        Begin();
        Object.Instantiate(Scenes.Skull, new Vector3(4, 4), Quaternion.identity).GetComponent<SkullBahaviour>().turnoff = true;
        Object.Instantiate(Scenes.Skull, new Vector3(-4, -6), Quaternion.identity);
        Input("wait 110");
        Assert.Single(Engine.All<Enemy>());
        _player.GetComponent<Health.Health>().TakeDamage(100);
        Input("wait 300");
        Assert.Single(Engine.All<Enemy>());
    }

    [Fact]
    public void SkeletonWalksToPlayerAndHitsOncePerDelay()
    {
        Begin();
        var s = Skeleton(0, -3);
        Input("wait 40");
        Assert.Equal(100, PlayerHealth);
        Assert.True(s.transform.position.y > -2.5f);
        Input("wait 10");
        Assert.Equal(90, PlayerHealth);
        Input("wait 45");
        Assert.Equal(90, PlayerHealth);
        Input("wait 10");
        Assert.Equal(80, PlayerHealth);
    }

    [Fact]
    public void ClubHitStopsBlinksAndSoundsSkeleton()
    {
        Begin();
        var s = Skeleton(0, -3);
        var ai = s.GetComponent<AIPath>();
        var mat = s.transform.GetChild(0).GetComponent<SpriteRenderer>().material;
        Input("wait 20");
        Input("lmb");
        Assert.Equal(30, s.GetComponent<Health.Health>().currentHealth);
        Assert.False(ai.canMove);
        Assert.Equal(1, mat.GetInt(Hit));
        Assert.Equal(2, s.GetComponent<AudioSource>().played.Count);
        Input("wait 10");
        Assert.Equal(0, mat.GetInt(Hit));
        Input("wait 25");
        Assert.False(ai.canMove);
        Input("wait 5");
        Assert.True(ai.canMove);
    }

    [Fact]
    public void HitSkeletonHoldsItsAttackAndOutOfReachIsSafe()
    {
        Begin();
        Skeleton(0, -1).GetComponent<Enemy>().TakeDamage(1, Vector2.zero);
        Input("wait 30");
        Assert.Equal(100, PlayerHealth);
        Input("wait 20");
        Assert.Equal(90, PlayerHealth);
        _player.transform.position = new Vector3(0, 30);
        Input("wait 150");
        Assert.Equal(90, PlayerHealth);
    }

    [Fact]
    public void ClubKillDissolvesAndDestroysSkeletonAndDropsItems()
    {
        Begin();
        var s = Skeleton(0, -2.2f, false);
        s.GetComponent<Health.Health>().currentHealth = 20;
        var mat = s.transform.GetChild(0).GetComponent<SpriteRenderer>().material;
        Input("wait 1");
        Input("lmb");
        Input("wait 5");
        var fade = mat.GetFloat(Fade);
        Assert.InRange(fade, 0.1f, 0.9f);
        Assert.False(s.GetComponent<Rigidbody2D>().simulated);
        Input("wait 1");
        Assert.True(mat.GetFloat(Fade) < fade);
        Assert.InRange(Drops(Scenes.Xp), 2, 3);
        Input("wait 20");
        Assert.False(s == null);
        Input("wait 20");
        Assert.True(s == null);
    }

    [Fact]
    public void DropsRollTheirChanceOnlyOnFirstDeath()
    {
        Begin();
        for (var i = 0; i < 10; i++)
        {
            var h = Skeleton(i, -8, false).GetComponent<Health.Health>();
            Input("wait 1");
            h.TakeDamage(50);
            h.TakeDamage(50);
        }
        Assert.InRange(Drops(Scenes.Xp), 20, 30);
        Assert.InRange(Drops(Scenes.Potion), 1, 9);
    }

    [Fact]
    public void SpawnerKeepsUpToTwoSkullsInItsArea()
    {
        Begin(true);
        _player.SetActive(false);
        Input("wait 95");
        Assert.Empty(Engine.All<SkullBahaviour>());
        Input("wait 10");
        Assert.Single(Engine.All<SkullBahaviour>());
        Input("wait 1100");
        var skulls = Engine.All<SkullBahaviour>();
        Assert.Equal(2, skulls.Count);
        Assert.All(skulls, k => Assert.InRange(k.transform.position.x, 12, 16));
        Assert.All(skulls, k => Assert.InRange(k.transform.position.y, -6, 6));
        Object.Destroy(skulls[0].gameObject);
        Input("wait 25");
        Assert.Equal(2, Engine.All<SkullBahaviour>().Count);
        Assert.DoesNotContain(skulls[0], Engine.All<SkullBahaviour>());
    }

    [Fact]
    public void SpritesSortByHeightAndTreesLiftOverThePlayer()
    {
        Begin();
        var tree = Engine.All<TreeLayerFix>().Single(t => t.transform.position.y == 4).GetComponent<SpriteRenderer>();
        var sprite = _player.GetComponent<SpriteRenderer>();
        Input("w 30");
        Input("wait 10");
        Assert.Equal(200, GameObject.Find("TorchLight").GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal((int)(_player.transform.position.y * -100), sprite.sortingOrder);
        Assert.True(sprite.sortingOrder < -200);
        Assert.Equal(10, tree.sortingOrder);
        Input("s 30");
        Assert.Equal(4, tree.sortingOrder);
    }

    [Fact]
    public void TorchFlickersOrbiterCirclesBloodVariesPhysicsSet()
    {
        Physics2D.reuseCollisionCallbacks = true;
        Begin();
        Assert.False(Physics2D.reuseCollisionCallbacks);
        var light = GameObject.Find("TorchLight").GetComponent<Light2D>();
        var seen = new System.Collections.Generic.HashSet<float>();
        for (var i = 0; i < 150; i++)
        {
            Input("wait 1");
            seen.Add(light.intensity);
        }
        Assert.Equal(new[] { 2f, 3f }, seen.OrderBy(v => v));
        var a = -100 * Time.time * Mathf.Deg2Rad;
        var orbit = GameObject.Find("Orbiter").transform.position - _player.transform.position;
        Assert.Equal(1.5f * Mathf.Cos(a), orbit.x, 3);
        Assert.Equal(1.5f * Mathf.Sin(a), orbit.y, 3);
        for (var i = 0; i < 3; i++) _player.GetComponent<Health.Health>().TakeDamage(1);
        Input("wait 1");
        var blood = Engine.All<Choose_Blood_sprite>().Select(b => b.GetComponent<SpriteRenderer>().sprite).ToList();
        Assert.Equal(6, blood.Count);
        Assert.Subset(Scenes.Blood.GetComponent<Choose_Blood_sprite>().BloodTypes.ToHashSet(), blood.ToHashSet());
        Assert.True(blood.Distinct().Count() > 1);
    }

    [Fact]
    public void TreeLiftsForEnemiesButNotOtherLayers()
    {
        Begin();
        var tree = Engine.All<TreeLayerFix>().Single(t => t.transform.position.x == -4).GetComponent<SpriteRenderer>();
        Object.Instantiate(Scenes.XpDrop, new Vector3(-4, 2), Quaternion.identity);
        Input("wait 2");
        Assert.Equal(4, tree.sortingOrder);
        var s = Skeleton(-4, 2.5f, false);
        Input("wait 2");
        Assert.Equal(10, tree.sortingOrder);
        s.transform.position = new Vector3(-4, 8);
        Input("wait 2");
        Assert.Equal(4, tree.sortingOrder);
    }
}
