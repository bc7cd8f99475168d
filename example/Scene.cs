/*
 * Wires the level's and the shop's components by hand, with no scene file. Make records only the
 * objects meant to start active, and the constructor's last loop activates them in creation order.
 * Activation runs each behaviour's Awake and then its OnEnable, so the Managers object's
 * singletons are set before any later object wakes. Objects made inactive (the alert circle, the
 * enemy pistol and the selected mark) stay hidden until game code shows them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One small level and weapon shop, set up as a scene file would be: each object is built inactive
/// with its fields set, and all are activated at the end, so Awake and OnEnable see the whole scene.
/// The player walks in along +z: a cover at z 8, the inner zone from z 14, the enemy patrolling
/// from z 30.
/// </summary>
public class Scene
{
    public Player player;
    public Character character;
    public Enemy enemy;
    public Room room;
    public Waypoint pointB;
    public CharacterCamera cameraRig;
    public Database database;
    public MenuCharacter menuCharacter;
    public WeaponStats panel;
    public WeaponSlot slot;

    private readonly List<GameObject> loaded = new List<GameObject>();

    public Scene()
    {
        // Clears every object, timer, coroutine, held key, contact and PlayerPrefs value from any
        // earlier Scene, so each new Scene starts alone at time 0.
        Host.Reset();
        // Made first, so at activation its Awake calls set each static instance before any object
        // made later runs Awake or OnEnable.
        var managers = Make("Managers", Vector3.zero);
        var game = managers.AddComponent<GameManager>();
        // This AudioSource is the one SoundManager.PlayDeath plays.
        managers.AddComponent<SoundManager>().DeathSound = managers.AddComponent<AudioSource>();
        var level = managers.AddComponent<LevelManager>();
        var covers = managers.AddComponent<CoverManager>();
        database = managers.AddComponent<Database>();
        managers.AddComponent<Account>();
        managers.AddComponent<ConfirmPurchase>();
        var menu = managers.AddComponent<MenuManager>();
        var dealer = managers.AddComponent<WeaponDealer>();

        // List order gives the index: Database.Awake writes it into myIndex, slot.WeaponIndex
        // picks by it, and the save keys hold it. So the Pistol is 0 and the Rifle is 1.
        database.Weapons.Add(new Weapon { Name = "Pistol", Unlocked = true, Damage = 10, Speed = 0.5f, ClipSize = 6, AmmoPerShot = 1, ReloadSpeed = 1.5f, hitChance = 80, UpgradePrices = new List<int> { 500, 1000, 2000, 4000 }, FullUpgradeGoldPrice = 100, Stars = 1.5f });
        // Unlocked is left false here, so the Rifle starts locked and needs level 3.
        database.Weapons.Add(new Weapon { Name = "Rifle", WeaponType = Weapon.Type.Rifle, Damage = 25, Speed = 0.25f, ClipSize = 20, AmmoPerShot = 1, ReloadSpeed = 2, hitChance = 60, UpgradePrices = new List<int> { 1500, 3000, 6000, 12000 }, FullUpgradeGoldPrice = 300, SoftPrice = 12500, HardPrice = 120, LevelRequirement = 3, Stars = 2.5f });
        database.Enemies.Add(new Database.CharacterStats { MoveSpeed = 2, HealthList = new List<float> { 100, 150 }, WeaponList = new List<int> { 0, 1 } });

        var playerObject = Make("Player", Vector3.zero);
        playerObject.tag = "Player";
        // Layer 8 is the only bit in the enemy's LockOnLayers, 1 << 8 = 256.
        playerObject.layer = 8;
        // Host.Contacts reports a pair only when one side has a Rigidbody. The zones and the cover
        // have none, so the player's Rigidbody is what makes their triggers fire.
        playerObject.AddComponent<Rigidbody>();
        // A 1 by 2 by 1 box centred on the player, reaching z 0.5 past its position.
        Box(playerObject, new Vector3(1, 2, 1), false);
        game.player = player = playerObject.AddComponent<Player>();
        player.Health = 100;
        player.animationCharacter = character = Animated<Character>(playerObject);

        var cameraObject = Make("Main Camera", new Vector3(0, 2, -4));
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        var rigObject = Make("CameraRig", new Vector3(0, 2, -4));
        covers.playerCamera = cameraRig = rigObject.AddComponent<CharacterCamera>();
        cameraRig.myRigidbody = rigObject.AddComponent<Rigidbody>();
        cameraRig.thisCamera = cameraObject.transform;
        cameraRig.NormalPoint = Make("NormalPoint", new Vector3(0, 2, -4)).transform;
        cameraRig.CoverPoint = Make("CoverPoint", new Vector3(1, 1, -2)).transform;
        cameraRig.CoverPoint.rotation = Quaternion.Euler(10, 350, 0);

        // Point A links forward to B and B links back to A, so the patrol runs between z-30 points
        // 10 apart on x, with a 1 second wait at each.
        var pointA = Make("PointA", new Vector3(0, 0, 30)).AddComponent<Waypoint>();
        pointB = Make("PointB", new Vector3(10, 0, 30)).AddComponent<Waypoint>();
        pointA.WaitTime = pointB.WaitTime = 1;
        pointA.WaypointConnections.Add(pointB);
        pointB.ReverseWaypointConnections.Add(pointA);

        // The enemy starts on point A, the waypoint that Room.Start passes to SetData through
        // toPoint.
        var enemyObject = Make("Enemy", pointA.transform.position);
        enemyObject.layer = 9;
        enemy = enemyObject.AddComponent<Enemy>();
        enemy.myBox = Box(enemyObject, new Vector3(1, 2, 1), false);
        enemy.animationCharacter = Animated<Character>(enemyObject);
        enemy.toPoint = pointA;
        enemy.LockOnLayers = 1 << 8;
        enemy.IgnoreLayers = 1;
        // Left inactive and outside loaded; Room.SetAlertCircles shows and hides it.
        enemy.AlertCircle = Make("AlertCircle", Vector3.zero, false);
        enemy.hitObject = enemyObject.AddComponent<ParticleSystem>();
        // This gun's WeaponModel muzzle flash starts playing when it fires, and Program reads
        // isPlaying to report that the enemy has fired.
        var gun = Make("EnemyPistol", Vector3.zero, false);
        gun.AddComponent<WeaponModel>().MuzzleFlash = gun.AddComponent<ParticleSystem>();
        enemy.WeaponMeshes.Add(gun);
        enemy.WeaponSounds.Add(enemyObject.AddComponent<AudioSource>());
        level.currentRoom = room = Make("Room", Vector3.zero).AddComponent<Room>();
        room.Enemies.Add(enemy);

        // The outer box spans z 5 to 35, so the player's box touches it once the player passes z
        // 4.5. The inner box spans z 14 to 26, reached at z 13.5. The player stops at 16, inside
        // both.
        Zone("OuterZone", new Vector3(40, 4, 30), false);
        Zone("InnerZone", new Vector3(30, 4, 12), true);
        // The 2 by 2 by 1 cover spans z 7.5 to 8.5, so the walking player enters it at z 7 and
        // leaves after z 9.
        var cover = Make("Cover", new Vector3(0, 0, 8));
        cover.AddComponent<Cover>();
        Box(cover, new Vector3(2, 2, 1), true);

        menu.menuCharacter = menuCharacter = Animated<MenuCharacter>(Make("MenuCharacter", Vector3.zero));
        dealer.weaponStats = panel = Make("WeaponStats", Vector3.zero).AddComponent<WeaponStats>();
        // Each public field of the panel gets its own object. A GameObject field takes the object
        // itself, and any other field takes a new component of the field's type, so none is left
        // null.
        foreach (var field in typeof(WeaponStats).GetFields())
        {
            var part = Make(field.Name, Vector3.zero);
            field.SetValue(panel, field.FieldType == typeof(GameObject) ? part : part.AddComponent(field.FieldType));
        }
        slot = Make("WeaponSlot", Vector3.zero).AddComponent<WeaponSlot>();
        // Index 1 is the locked Rifle.
        slot.WeaponIndex = 1;
        slot.SelectedMark = Make("SelectedMark", Vector3.zero, false);

        foreach (var o in loaded)
        {
            o.SetActive(true);
        }
    }

    private GameObject Make(string name, Vector3 position, bool active = true)
    {
        var o = new GameObject(name);
        // Deactivated before any component is added, so AddComponent runs no Awake until the final
        // activation loop.
        o.SetActive(false);
        o.transform.position = position;
        if (active)
        {
            loaded.Add(o);
        }
        return o;
    }

    private T Animated<T>(GameObject o) where T : Character
    {
        var animated = o.AddComponent<T>();
        // The Animator is stored on the character because the game sets its parameters through it.
        animated.animator = o.AddComponent<Animator>();
        return animated;
    }

    /// <summary>
    /// Triggers sit on layer 2, which no enemy's shot looks at.
    /// </summary>
    private BoxCollider Box(GameObject o, Vector3 size, bool trigger)
    {
        var box = o.AddComponent<BoxCollider>();
        // Size is the full extent around the object's position: a depth of 1 reaches 0.5 on either
        // side.
        box.size = size;
        box.isTrigger = trigger;
        if (trigger)
        {
            o.layer = 2;
        }
        return box;
    }

    /// <summary>
    /// Both zones sit at z 20 and face -z, toward the player coming in.
    /// </summary>
    private void Zone(string name, Vector3 size, bool inner)
    {
        var zone = Make(name, new Vector3(0, 0, 20)).AddComponent<Detection>();
        zone.isInnerCircle = inner;
        // The stub's boxes ignore rotation, so this turn leaves the trigger's extent unchanged.
        zone.transform.rotation = Quaternion.Euler(0, 180, 0);
        Box(zone.gameObject, size, true);
    }
}
