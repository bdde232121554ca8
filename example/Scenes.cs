// The host's part that the Unity editor did: the assets, prefabs and scenes (MainMenu, PlayerUI,
// Game) with the serialized values the scripts need. Art and sound are blank placeholders named
// for what they are.
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using Enemies;
using Inventory;
using Items;
using Menu;
using Pathfinding;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These layer numbers are named in Register and assigned to trees, enemies and the player
    /// below.
    /// </summary>
    public const int Trees = 8, Enemies = 9, PlayerLayer = 11;

    // Assets, built anew by Register.
    public static PlayerStatsObject Stats;
    public static ItemDetails Club, Axe, Wand, Crystal, Torch, Sword, Xp, Potion;
    public static GameObject Blood, Skeleton, Skull, XpDrop, PotionDrop, AxeThrow, Meteor;

    /// <summary>Builds the assets and registers the three scenes.</summary>
    public static void Register()
    {
        Engine.SetLayerName(0, "Default");
        Engine.SetLayerName(Trees, "Trees");
        Engine.SetLayerName(Enemies, "Enemies");
        Engine.SetLayerName(PlayerLayer, "Player");
        // Assets come first because the scene builders use these prefabs. Builders only run when
        // their scene loads.
        BuildAssets();
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        Engine.RegisterScene("PlayerUI", BuildPlayerUi);
        Engine.RegisterScene("Game", BuildGame);
    }

    // Assets and prefabs

    private static GameObject _slot, _bar, _button, _loadingScreen, _torchPlaced;
    private static GameObject _clubHeld, _axeHeld, _wandHeld, _crystalHeld, _leaf, _random, _wood;
    private static AudioClip _swing, _footstep, _bone;
    private static RuntimeAnimatorController _slash, _walk;
    private static Material _dissolve;

    /// <summary>
    /// No scene is being built while this runs, so Engine.Created marks every object made here as
    /// an asset. Assets are never woken or updated and serve only as originals for Instantiate.
    /// </summary>
    private static void BuildAssets()
    {
        Stats = ScriptableObject.CreateInstance<PlayerStatsObject>();
        // These stat names are the ones the level-up choices in BuildGame target through their
        // statName.
        Stats.stats = new List<PlayerStatsItem>
        {
            Stat("DamageMultiplier", 1), Stat("AxeCount", 3), Stat("AxeCooldown", 0.5f),
            Stat("CrystalBalls", 3), Stat("CrystalCooldown", 1)
        };
        Club = Item("Club", "Club");
        Axe = Item("Axe", "Axe");
        Wand = Item("Wand", "Wand");
        Crystal = Item("Crystal", "Crystal");
        Torch = Item("Torch", "Torch");
        // Only the torch among these items is stackable and consumable; it starts with a count of
        // 3 and drops 2 to 3 at a time.
        Torch.isStackable = Torch.isConsumable = true;
        Torch.count = 3;
        Torch.minDropCount = 2;
        Torch.maxDropCount = 3;
        Sword = Item("Sword", "Sword");
        // XP and Potion get no behaviour object and are used on pickup: XP drops between 80 and
        // 120, a potion always 20.
        Xp = Item("XP", null);
        Xp.isInstantUse = true;
        Xp.instantType = InstantType.Exp;
        Xp.minDropCount = 80;
        Xp.maxDropCount = 120;
        Potion = Item("Potion", null);
        Potion.isInstantUse = true;
        Potion.instantType = InstantType.Health;
        Potion.minDropCount = Potion.maxDropCount = 20;

        _swing = new AudioClip { name = "swing sound" };
        _footstep = new AudioClip { name = "footstep sound" };
        _bone = new AudioClip { name = "bone hit sound" };
        _slash = new RuntimeAnimatorController { name = "slash animation" };
        _slash.states.Add(("SwordSlash", 0.3f));
        _walk = new RuntimeAnimatorController { name = "walk animation" };
        _walk.states.Add(("Walk", 0.5f));
        _dissolve = new Material(Shader.Find("Dissolve"));
        // Fade is set on the one material that every skeleton copy shares through sharedMaterial.
        _dissolve.SetFloat(Shader.PropertyToID("Fade"), 1);

        Blood = Make("Blood");
        Blood.AddComponent<SpriteRenderer>();
        Blood.AddComponent<Choose_Blood_sprite>().BloodTypes =
            new[] { Art("blood splat 1"), Art("blood splat 2"), Art("blood splat 3") };

        // Slot layout is a background Image on the root, then child Icon (Image) and Count (text).
        // Program.Print depends on this order and these names.
        _slot = Make("Slot");
        _slot.AddComponent<Image>().sprite = Art("slot background");
        _slot.AddComponent<Outline>();
        Make("Icon", _slot).AddComponent<Image>();
        Make("Count", _slot).AddComponent<TextMeshProUGUI>();

        _bar = Make("Bar");
        _bar.AddComponent<Slider>();
        Make("Fill", Make("Fill Area", _bar)).AddComponent<Image>();

        _button = Make("LevelUpButton");
        _button.AddComponent<Button>();
        Make("Text", _button).AddComponent<TextMeshProUGUI>();

        _loadingScreen = Make("LoadingScreen");
        // The loading screen is told to load the Game scene.
        _loadingScreen.AddComponent<LoadingScreen>().Set("playScene", "Game");

        _clubHeld = Sprite("Club held");
        _axeHeld = Sprite("Axe held");
        _wandHeld = Sprite("Wand held");
        _crystalHeld = Sprite("Crystal held");
        _leaf = Sprite("Leaf particles");
        _random = Sprite("Random particles");
        _wood = Sprite("Wood particles");
        _torchPlaced = Sprite("Torch");
        // The placed torch is registered as "Torch" in the item manager, so placing a torch copies
        // this lit object.
        _torchPlaced.AddComponent<Light2D>();
        _torchPlaced.AddComponent<TorchLightEffect>();
        AxeThrow = Thrown("AxeThrow");
        Meteor = Thrown("Meteor");

        // Drop prefabs sit at the origin; the real position is given when they are instantiated.
        XpDrop = GroundItem(Xp, Vector3.zero);
        PotionDrop = GroundItem(Potion, Vector3.zero);

        Skeleton = Make("Skeleton");
        Skeleton.layer = Enemies;
        // The 50 maximum and 50 current health make a skeleton start full.
        Skeleton.AddComponent<Health.Health>().Set("bloodPrefab", Blood).Set("maxHealth", 50f).Set("currentHealth", 50f);
        Skeleton.AddComponent<Enemy>().Set("damage", 10f).Set("attackDelay", 1f)
            .Set("hitSounds", new List<AudioClip> { _bone }).Set("footstepSounds", new[] { _footstep });
        // The capsule, rigidbody and AIPath read here are never added in this file. They must come
        // from RequireComponent attributes on the scripts added above, which Engine.AddComponent
        // adds first. The same holds for the player's AudioSource and BoxCollider2D, the pickup
        // and heal-zone circles.
        Skeleton.GetComponent<CapsuleCollider2D>().size = new Vector2(0.6f, 1f);
        Skeleton.GetComponent<Rigidbody2D>().drag = 10;
        var ai = Skeleton.GetComponent<AIPath>();
        ai.maxSpeed = 2;
        ai.endReachedDistance = 0.6f;
        // The trigger circle is a second collider on the skeleton, kept apart from the solid
        // capsule.
        var reach = Skeleton.AddComponent<CircleCollider2D>();
        reach.isTrigger = true;
        reach.radius = 0.8f;
        var gfx = Make("GFX", Skeleton);
        var gfxSprite = gfx.AddComponent<SpriteRenderer>();
        gfxSprite.sprite = Art("skeleton");
        gfxSprite.sharedMaterial = _dissolve;
        gfx.AddComponent<Animator>().runtimeAnimatorController = _walk;
        // The sprite lives on the GFX child, so the blink and dissolve scripts are handed that
        // child's renderer rather than looking on the root.
        Skeleton.AddComponent<BlinkOnDamage>().Set("spriteRenderer", gfxSprite);
        Skeleton.AddComponent<DissolveOnDeath>().Set("spriteRenderer", gfxSprite).Set("destroyFalloff", 0.05f);
        Skeleton.AddComponent<PlayAudioOnDamage>().Set("audioClips", new List<AudioClip> { _bone });
        // Every skeleton drops 2 to 4 XP pickups (chance 100), and with chance 30 it also drops 1
        // or 2 potions.
        Skeleton.AddComponent<ItemDropper>().Set("dropPool", new List<Drop>
        {
            new Drop { min = 2, max = 4, chance = 100, prefab = XpDrop },
            new Drop { min = 1, max = 2, chance = 30, prefab = PotionDrop }
        });

        Skull = Sprite("Skull");
        Skull.layer = Enemies;
        Skull.AddComponent<Health.Health>().Set("bloodPrefab", Blood).Set("maxHealth", 60f).Set("currentHealth", 60f);
        Skull.AddComponent<BoxCollider2D>();
        // A skull's enemies list holds the skeleton prefab.
        Skull.AddComponent<SkullBahaviour>().enemies = new[] { Skeleton };
    }

    // Scenes

    private static void BuildMainMenu()
    {
        var menu = Make("MainMenu");
        var mainMenu = menu.AddComponent<MainMenu>().Set("loadingScreen", _loadingScreen);
        // Buttons are named by their label, which is what Program's click command matches.
        Button(menu, "Play").onClick.AddListener(mainMenu.PlayGame);
        Button(menu, "Quit").onClick.AddListener(mainMenu.QuitGame);
    }

    private static void BuildPlayerUi()
    {
        var canvas = Make("PlayerUI");
        // Program.Print finds this canvas by its tag, then the Bars and Items children by name.
        canvas.tag = "PlayerUI";
        Make("Bars", canvas);
        Make("Items", canvas);
        var overlay = Make("EscMenu", canvas);
        // The pause overlay starts hidden; hideAndShow is given it to show and hide.
        overlay.SetActive(false);
        canvas.AddComponent<hideAndShow>().EscShowItem = overlay;
        var mixers = overlay.AddComponent<changeAudioMixer>();
        mixers.Musik = Mixer("Music mixer", "MyExposedParam");
        mixers.Player = Mixer("Player mixer", "musicVolEf");
        mixers.Soundefect = Mixer("Effects mixer", "musicVol");
        // Each slider's listener ignores the value and calls the mixer method passed with it.
        mixers.M = Slider(overlay, "Music", mixers.SetMusik);
        mixers.P = Slider(overlay, "Effects", mixers.SetEfect);
        mixers.E = Slider(overlay, "Player", mixers.SetPlayer);
        Button(overlay, "Quit").onClick.AddListener(mixers.OnQuitPressed);
    }

    private static void BuildGame()
    {
        var cam = Make("PlayerCam");
        cam.AddComponent<CinemachineVirtualCamera>();
        cam.AddComponent<CinemachineBasicMultiChannelPerlin>();
        cam.AddComponent<PlayerCam>();

        // The game-over screen starts inactive, so Returntomenu on it is not woken until the
        // screen is shown.
        var gameOver = Make("GameOverScreen");
        gameOver.AddComponent<Returntomenu>();
        gameOver.SetActive(false);

        var player = Make("Player");
        player.tag = "Player";
        player.layer = PlayerLayer;
        var playerSprite = player.AddComponent<SpriteRenderer>();
        playerSprite.sprite = Art("player");
        // The player's Health sets only the blood prefab, keeping whatever health the script
        // starts with.
        player.AddComponent<Health.Health>().Set("bloodPrefab", Blood);
        player.AddComponent<PlayerStats>().Set("statsItem", Stats);
        var movement = player.AddComponent<PlayerMovement>();
        movement.Set("footstepSounds", new[] { _footstep }).Set("audioSource", player.GetComponent<AudioSource>())
            .Set("lookingDirection", Direction.Down);
        var mainHand = Make("MainHand", player);
        var slashAnchor = Make("SlashAnchor", player);
        var slash = Make("SlashEffect", slashAnchor);
        slash.AddComponent<SpriteRenderer>().sprite = Art("slash");
        slash.AddComponent<Animator>().runtimeAnimatorController = _slash;
        // The slash effect starts inactive under its anchor.
        slash.SetActive(false);
        player.AddComponent<PlayerInventory>().Set("itemPrefab", _slot).Set("mainHand", mainHand)
            .Set("slashAnchor", slashAnchor).Set("items", new List<ItemDetails> { Club, Wand, Crystal, Sword });
        player.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        player.AddComponent<PlayerActions>();
        player.AddComponent<PlayerUI>().Set("barPrefab", _bar).Set("healthColor", Color.red)
            .Set("xpColor", Color.green);
        player.AddComponent<PlayerDamageHandler>().Set("bloodEffect", new List<GameObject> { Blood })
            .GameOverScreen = gameOver;

        var levelUp = Make("LevelUpUI");
        var buttons = Make("LevelUpButtons", levelUp);
        // Level-up buttons are made inside this container, which stays hidden until a level-up.
        buttons.SetActive(false);
        levelUp.AddComponent<PlayerLevelUpUI>().Set("buttonPrefab", _button).Set("buttonContainer", buttons)
            .Set("dropableItems", new List<ItemDetails> { Torch, Sword, Axe })
            .Set("stats", new List<StatsChangeItem>
            {
                Choice("Damage", "DamageMultiplier", 0.1f, 0.5f), Choice("Axes", "AxeCount", 1, 2),
                Choice("Axe cooldown", "AxeCooldown", -0.2f, -0.05f), Choice("Crystal balls", "CrystalBalls", 1, 2),
                Choice("Crystal cooldown", "CrystalCooldown", -0.3f, -0.1f)
            });

        // The item manager maps names to prefabs, sounds and particle objects, so scripts can find
        // them by name.
        var manager = Make("Item-Manager").AddComponent<LoadPrefabs>();
        manager.Items = new List<ItemInfo>
        {
            new() { name = "Club", obj = _clubHeld }, new() { name = "Axe", obj = _axeHeld },
            new() { name = "Wand", obj = _wandHeld }, new() { name = "Crystal", obj = _crystalHeld },
            new() { name = "Torch", obj = _torchPlaced }, new() { name = "AxeThrow", obj = AxeThrow }
        };
        manager.Audios = new List<AudioInfo> { new() { name = "SwordSwing", audio = _swing } };
        manager.Particle = new List<Particle>
        {
            new() { name = "Leaf", obj = _leaf }, new() { name = "Random", obj = _random },
            new() { name = "Wood", obj = _wood }, new() { name = "Meteor", obj = Meteor }
        };

        Make("EnemyManager").AddComponent<EnemyManager>();

        var spawner = Make("SkullSpawner").AddComponent<SpawnSkull>();
        // Skulls spawn in the box from x 12 to 16 and y 6 to -6, with at most 2 at once.
        spawner.topLeft = new Vector3(12, 6);
        spawner.bottomRight = new Vector3(16, -6);
        spawner.skull = Skull;
        spawner.Set("maxItems", 2);

        // The player, the torch light and the orbiter are the sprites handed to the LayerManager.
        var sprites = new List<SpriteRenderer> { playerSprite };
        foreach (var position in new[] { new Vector3(0, 4), new Vector3(-4, 2) })
        {
            var tree = Sprite("Tree", null, position);
            tree.layer = Trees;
            // Trees get sorting order 4 and a Health with no blood prefab, so hitting them spills
            // none.
            tree.GetComponent<SpriteRenderer>().sortingOrder = 4;
            tree.AddComponent<Health.Health>().Set("bloodPrefab", null);
            // The small box is the solid trunk. The larger trigger circle of radius 1.2 covers the
            // canopy.
            tree.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            var canopy = tree.AddComponent<CircleCollider2D>();
            canopy.isTrigger = true;
            canopy.radius = 1.2f;
            tree.AddComponent<TreeLayerFix>();
        }

        var heal = Sprite("HealZone", null, new Vector3(-4, -3));
        // The heal zone heals 5 through a trigger circle of radius 1.5.
        heal.AddComponent<HealOnStay>().Set("healAmount", 5f);
        var healArea = heal.GetComponent<CircleCollider2D>();
        healArea.isTrigger = true;
        healArea.radius = 1.5f;

        // One axe and two torches lie on the ground at the start.
        GroundItem(Axe, new Vector3(3, 0));
        GroundItem(Torch, new Vector3(5, 0));
        GroundItem(Torch, new Vector3(6, -1));

        var torchLight = Sprite("TorchLight", null, new Vector3(-2, -2));
        torchLight.AddComponent<Light2D>();
        torchLight.AddComponent<TorchLightEffect>();
        sprites.Add(torchLight.GetComponent<SpriteRenderer>());

        var orbiter = Sprite("Orbiter");
        // The orbiter circles the player about the z axis at an offset of 1.5, with speed 10.
        var orbit = orbiter.AddComponent<RotateAround>().Set("offset", new Vector3(1.5f, 0)).Set("speed", 10f)
            .Set("axis", new Vector3(0, 0, 1));
        orbit.target = player;
        sprites.Add(orbiter.GetComponent<SpriteRenderer>());

        Make("LayerManager").AddComponent<LayerManager>().Set("sprites", sprites);
        Make("PhysicsSettings").AddComponent<PhysicsSettings>();
    }

    // Helpers

    private static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        // The position is applied after SetParent as localPosition, so it counts from the parent
        // when there is one.
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.localPosition = position;
        return g;
    }

    private static GameObject Sprite(string name, GameObject parent = null, Vector3 position = default)
    {
        var g = Make(name, parent, position);
        g.AddComponent<SpriteRenderer>().sprite = Art(name);
        return g;
    }

    private static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>Sets a serialized field, private or not, as the editor's saved values do.</summary>
    private static T Set<T>(this T target, string field, object value) where T : Object
    {
        // GetField with DeclaredOnly does not see private fields of base classes, so each base
        // type is searched in turn. The most derived match wins.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var info = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                         BindingFlags.DeclaredOnly);
            if (info == null) continue;
            info.SetValue(target, value);
            return target;
        }

        // A misspelt field name fails here when the scene is built, instead of leaving a default
        // value.
        throw new System.MissingFieldException(target.GetType().Name, field);
    }

    private static PlayerStatsItem Stat(string name, float value) => new() { name = name, value = value };

    private static StatsChangeItem Choice(string text, string stat, float min, float max) =>
        new() { buttonText = text, statName = stat, minValue = min, maxValue = max };

    private static ItemDetails Item(string name, string behaviour)
    {
        var item = ScriptableObject.CreateInstance<ItemDetails>();
        // item.name and the cast to Object are assigned separately, so the asset name is set as
        // well as whatever item.name binds to.
        item.name = name;
        ((Object) item).name = name;
        item.sprite = Art(name);
        if (behaviour != null) item.itemBehaviour = new Object { name = behaviour };
        return item;
    }

    /// <summary>A pickup: a prefab, or an object of the scene being built.</summary>
    private static GameObject GroundItem(ItemDetails item, Vector3 position)
    {
        var g = Make(item.name + " on the ground", null, position);
        // The tag and Print's "ground items" line both find pickups.
        g.tag = "GroundItem";
        var renderer = g.AddComponent<SpriteRenderer>();
        // The pickup script is handed its own renderer and the item it stands for.
        g.AddComponent<GroundItem>().Set("spriteRenderer", renderer).itemDetails = item;
        g.GetComponent<CircleCollider2D>().radius = 0.4f;
        return g;
    }

    private static GameObject Thrown(string name)
    {
        var g = Sprite(name);
        g.AddComponent<Rigidbody2D>().drag = 1;
        var hit = g.AddComponent<CircleCollider2D>();
        hit.isTrigger = true;
        hit.radius = 0.3f;
        g.AddComponent<Projectile>();
        return g;
    }

    private static Button Button(GameObject parent, string label)
    {
        // The button's object is named by its label, and its Text child shows the same label.
        var g = Make(label, parent);
        Make("Text", g).AddComponent<TextMeshProUGUI>().text = label;
        return g.AddComponent<Button>();
    }

    private static Slider Slider(GameObject parent, string label, UnityEngine.Events.UnityAction onChange)
    {
        var slider = Make(label, parent).AddComponent<Slider>();
        // The range runs from -80 up to 0.
        slider.minValue = -80;
        slider.maxValue = 0;
        // The new value is dropped; onChange is expected to read the slider itself.
        slider.onValueChanged.AddListener(_ => onChange());
        return slider;
    }

    private static AudioMixer Mixer(string name, string parameter)
    {
        // Each mixer exposes one parameter name, which the scripts set by that name.
        var mixer = new AudioMixer { name = name };
        mixer.exposedParameters.Add(parameter);
        return mixer;
    }
}
