// Builds the battle scene, the same layout for each map: the blue (Colonist, Team2, layer 13) side to the south
// and the red (British, Team1, layer 12) side to the north, three flags between them. Each side has a player
// spawn facing north with an ammo cache to the left, a cannon to the right and a horse behind; a barricade
// crosses the blue side's way north, a formation trigger the red side's way south.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    public const int Red = 12, Blue = 13, RideLayer = 9, BarricadeLayer = 10;
    static readonly LayerMask RedMask = 1 << Red, BlueMask = 1 << Blue;

    static GameObject Prefab(GameObject g) { Host.MakePrefab(g); return g; }
    static Material Paint(string name) => Blank<Material>(name);
    static AudioSource Sound(GameObject g) => g.AddComponent<AudioSource>();
    static ParticleSystem Particles(string name, GameObject parent) => Make(name, parent).AddComponent<ParticleSystem>();

    static T Collider<T>(GameObject g, Vector3 center, bool trigger = false) where T : Collider
    {
        T c = g.AddComponent<T>();
        c.center = center;
        c.isTrigger = trigger;
        return c;
    }
    static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
    {
        BoxCollider b = Collider<BoxCollider>(g, Vector3.zero, trigger);
        b.size = size;
        return b;
    }
    static SphereCollider Sphere(GameObject g, float radius, bool trigger = false)
    {
        SphereCollider s = Collider<SphereCollider>(g, Vector3.zero, trigger);
        s.radius = radius;
        return s;
    }

    static void BuildBattle()
    {
        GameObject ground = Make("Ground", null, new Vector3(0, -0.5f, 0));
        Box(ground, new Vector3(1000, 1, 1000));
        ground.AddComponent<Terrain>();
        Make("Quality").AddComponent<SetQuality>();
        GameObject aiCount = Make("AIcount");
        aiCount.AddComponent<AIcount>();

        GameObject blood = Prefab(Make("Blood")), dust = Prefab(Make("Dust"));
        blood.AddComponent<ParticleSystem>();
        dust.AddComponent<ParticleSystem>();

        // HUD, menus and cameras that ToggleCursor refers to.
        GameObject canvas = Make("Canvas");
        GameObject hud = Make("HUD", canvas);
        Text blueScore = Label("BlueScore", hud, "0"), redScore = Label("RedScore", hud, "0");
        GameObject squad = Make("SquadPanel", canvas);
        Text squadCount = Label("SquadCount", squad, "0");
        GameObject ammoPanel = Make("AmmoPanel", canvas);
        Text clip = Label("ClipAmmo", ammoPanel), total = Label("TotalAmmo", ammoPanel);
        GameObject prompt = Make("InteractPrompt", canvas);
        Label("InteractText", prompt);
        GameObject reloadBar = Make("ReloadBar", canvas, default, false);
        GameObject bar = Make("Bar", reloadBar);
        GameObject pauseMenu = Make("PauseMenu", canvas, default, false);
        GameObject pauseButtons = Make("PauseButtons", pauseMenu);
        Label("PauseTitle", pauseButtons, "Paused");
        GameObject weaponsMenu = Make("WeaponsMenu", pauseMenu, default, false);
        GameObject current = Make("CurrentWeapons", weaponsMenu);
        Image primary = Picture("PrimaryPreview", current), secondary = Picture("SecondaryPreview", current);
        GameObject available = Make("AvailableWeapons", weaponsMenu, default, false);
        GameObject map = Make("Map", canvas, default, false);
        Add<ComandingMap>(map, ("redAlive", Label("RedAlive", map)), ("blueAlive", Label("BlueAlive", map)));
        GameObject blueWin = Make("BlueVictory", canvas, default, false), redWin = Make("RedVictory", canvas, default, false);
        GameObject overlay = Make("HitOverlay", canvas);

        GameObject mapCamera = Make("MapCamera", null, new Vector3(0, 150, 0), false);
        mapCamera.AddComponent<Rigidbody>().useGravity = false;
        Add<SpectateCamMove>(mapCamera, ("canScroll", false));
        mapCamera.AddComponent<SpectateCamMove1>();
        GameObject mapView = Make("MapView", mapCamera);
        mapView.tag = "MainCamera";
        mapView.transform.localRotation = Quaternion.Euler(90, 0, 0);
        mapView.AddComponent<Camera>().orthographicSize = 100;

        GameObject spectator = Make("Spectator", null, new Vector3(0, 20, -60), false);
        spectator.AddComponent<Rigidbody>().useGravity = false;
        spectator.AddComponent<SpectateCamMove>();
        GameObject spectatorView = Make("SpectatorView", spectator);
        spectatorView.tag = "MainCamera";
        Camera spectatorCamera = spectatorView.AddComponent<Camera>();
        Add<SpectateCam>(spectatorView, ("camHold", spectator));
        Interact deploy = Add<Interact>(spectatorView, ("cam", spectatorCamera), ("uis", prompt), ("team1", RedMask), ("team2", BlueMask));

        GameObject[] weapons = { Musket(blood, dust), Blunderbuss(blood, dust), HandMortar(blood, dust) };
        for (int i = 0; i < weapons.Length; i++)
            Add<WeaponSelect>(Make("Pick" + weapons[i].name, available), ("weaponId", i));

        GameObject game = Make("Game");
        Add<ToggleCursor>(game,
            ("victoryBlue", blueWin), ("victoryRed", redWin),
            ("victoryText", Label("BlueVictoryText", blueWin)), ("victoryTexts", Label("RedVictoryText", redWin)),
            ("squadCount", squadCount), ("mapCamera", mapCamera), ("Map", map),
            ("hasSquad", Indicator("HasSquad", squad)), ("isguardMode", Indicator("GuardMode", squad)), ("formLine", Indicator("FormLine", squad)),
            ("isAIWander", Indicator("Wander", squad)), ("isLooseWandering", Indicator("LooseFollow", squad)), ("isGoing", Indicator("Going", squad)),
            ("allWeapons", weapons), ("weaponsMenu", weaponsMenu), ("currentWeaponMenu", current), ("avalableWeaponMenu", available),
            ("pause", pauseButtons), ("blueText", blueScore), ("redText", redScore), ("Player", Player(blood)),
            ("pauseMenu", pauseMenu), ("cam", spectator), ("music", Sound(Make("Music")).gameObject),
            ("weaponPreview", System.Array.ConvertAll(weapons, w => Blank<Sprite>(w.name))), ("primary", primary), ("secondary", secondary),
            ("overLay", overlay.AddComponent<Animator>()), ("interactUI", deploy), ("ui", hud), ("ui2", squad),
            ("clipAmmo", clip), ("totalAmmo", total), ("uis", prompt), ("ammoUI", ammoPanel), ("reloadBar", reloadBar), ("Bar", bar));

        // Flags, spawns and the armies.
        var flags = new List<GameObject>();
        foreach (var (name, x) in new[] { ("FlagWest", -40f), ("FlagCenter", 0f), ("FlagEast", 40f) })
        {
            GameObject flag = Make(name, null, new Vector3(x, 0, 0));
            flag.tag = "White";
            Sphere(flag, 5, true);
            GameObject cloth = Make("Cloth", flag, new Vector3(-8.8173f, -0.3f, -0.03571922f));
            Add<FlagManagers>(flag, ("Teams1", RedMask), ("Teams2", BlueMask), ("blue", Paint("Blue")), ("red", Paint("Red")),
                ("white", Paint("White")), ("rend", cloth.AddComponent<MeshRenderer>()), ("flag", cloth));
            flags.Add(flag);
        }
        Add<LevelObjects>(Make("Level"), ("flags", flags.ToArray()),
            ("blueSpawn", Make("BluePlayerSpawn", null, new Vector3(0, 1, -75)).transform),
            ("redSpawn", Make("RedPlayerSpawn", null, new Vector3(0, 1, 75)).transform));
        Army(Red, 80, flags, blood);
        Army(Blue, -80, flags, blood);

        // What the player meets near each spawn.
        foreach (var (team, z) in new[] { (Red, 75f), (Blue, -75f) })
        {
            GameObject cache = Make(team == Red ? "RedAmmoCache" : "BlueAmmoCache", null, new Vector3(-6, 1, z));
            cache.layer = team;
            Box(cache, new Vector3(1, 2, 1));
            Add<AmmoCache>(cache, ("aud", Sound(cache)));
            Cannon(team, new Vector3(6, 0, z), Shot("CannonBall", blood, dust, true, 0.5f, true));
            GameObject horse = Make(team == Red ? "RedHorse" : "BlueHorse", null, new Vector3(0, 0.6f, z - 4));
            horse.layer = RideLayer;
            Box(horse, new Vector3(1, 1.2f, 2));
            horse.AddComponent<HorseWalk>();
        }
        GameObject barricade = Make("Barricade", null, new Vector3(0, 0.5f, -40));
        barricade.layer = BarricadeLayer;
        Box(barricade, new Vector3(120, 1, 1));

        GameObject lineEnd = Make("LineEnd", null, new Vector3(0, 1, 10));
        Box(lineEnd, new Vector3(60, 2, 2), true);
        Add<LineEnder>(lineEnd, ("teamsTag", "Team1"));
        GameObject formation = Make("Formation", null, new Vector3(0, 1, 60));
        Box(formation, new Vector3(60, 2, 4), true);
        Add<FormationManager>(formation, ("endPoint", lineEnd.transform), ("targetWaypoint", 1), ("layerNum", Red));
        GameObject waypoint = Make("Waypoint", null, new Vector3(20, 1, -30));
        Sphere(waypoint, 4, true);
        Add<Waypoint>(waypoint, ("possiblePoints", new[] { 0, 1, 2 }));
        GameObject cover = Make("Cover", null, new Vector3(-20, 1, -30));
        Sphere(cover, 6, true);
        Add<CoverPosition>(cover, ("myTeam", "Team2"), ("otherTeam", "Team1"),
            ("standPositions", new[] { Make("CoverStand1", cover, new Vector3(-1, 0, 1)).transform, Make("CoverStand2", cover, new Vector3(1, 0, 1)).transform }));
    }

    static GameObject Indicator(string name, GameObject parent) => Picture(name, parent).gameObject;

    static GameObject Player(GameObject blood)
    {
        GameObject player = Make("Player");
        player.AddComponent<Rigidbody>().mass = 70;
        CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
        player.AddComponent<NavMeshObstacle>();
        Animator animator = player.AddComponent<Animator>();
        player.AddComponent<PlayerTakeDamage>().deathanim = animator;

        GameObject view = Make("PlayerCamera", player, new Vector3(0, 0.6f, 0));
        view.tag = "MainCamera";
        Camera camera = view.AddComponent<Camera>();
        GameObject weaponView = Make("WeaponCamera", view);
        weaponView.AddComponent<Empty>();
        Camera weaponCamera = weaponView.AddComponent<Camera>();
        GameObject bob = Make("Bob", view);
        GameObject kick = Make("Kick", bob);
        GameObject holder = Make("WeaponHolder", kick);
        Add<ArmColior>(Make("Arm", holder), ("white", Paint("White")), ("blue", Paint("Blue")), ("red", Paint("Red")), ("skin", Paint("Skin")))
            .gameObject.AddComponent<SkinnedMeshRenderer>();
        GameObject marker = Make("BuildMarker", player, new Vector3(0, 0, 3), false);
        Add<CanPlaceObject>(marker, ("size", new Vector3(0.5f, 0.5f, 0.5f)), ("detectionlayers", (LayerMask)(RedMask | BlueMask | 1 << BarricadeLayer)));

        Add<Weapons>(player, ("weaponHolder", holder));
        Add<PlayerMove>(player, ("MainCam", view), ("capsule", capsule), ("jump", 7f));
        Add<InputScript>(player, ("switchAnim", animator));
        Add<LocalAnimation>(player, ("anim", animator));
        player.AddComponent<AmmoCount>();
        Add<Recoil>(player, ("kick", kick));
        Add<AiCommanding>(player, ("blue", BlueMask), ("red", RedMask), ("commandPosition", player.transform));
        Add<BuildingSystem>(player, ("buildPoint", marker.transform), ("baricade", Prefab(Make("BuiltBarricade"))), ("buildMarker", marker),
            ("green", Paint("Green")), ("red", Paint("Red")));
        Add<Ride>(player, ("rideLayer", (LayerMask)(1 << RideLayer)), ("rayPosition", Make("Feet", player, new Vector3(0, -0.9f, 0)).transform));

        Add<MouseLook>(view);
        Add<Interact>(view, ("cam", camera), ("team1", RedMask), ("team2", BlueMask));
        bob.AddComponent<HeadBobs>();
        Add<Aim>(holder, ("cam", camera), ("cam2", weaponCamera));
        return Prefab(player);
    }

    /// <summary>A weapon whose muzzle and bayonet face the player's view, since Weapons turns it 93 degrees.</summary>
    static GameObject Weapon(string name, GameObject bullet, GameObject blood, params (string, object)[] stats)
    {
        GameObject weapon = Make(name);
        Transform Muzzle(string part)
        {
            GameObject g = Make(part, weapon);
            g.transform.localRotation = Quaternion.Euler(0, -93, 0);
            return g.transform;
        }
        var fields = new List<(string, object)>(stats)
        {
            ("shots", Sound(weapon)), ("shoot", new[] { Blank<AudioClip>("Shot") }), ("melee", Blank<AudioClip>("Stab")),
            ("reload", Blank<AudioClip>("Reload")), ("hammer", Blank<AudioClip>("Hammer")), ("reloadAnim", weapon.AddComponent<Animator>()),
            ("smoke", Particles("Smoke", weapon)), ("muzzleFlash", Particles("MuzzleFlash", weapon)),
            ("shotPosition", Muzzle("ShotPosition")), ("meleePosition", Muzzle("MeleePosition")), ("bullet", bullet), ("blood", blood),
        };
        Add<Weapon>(weapon, fields.ToArray());
        return Prefab(weapon);
    }
    static GameObject Musket(GameObject blood, GameObject dust) => Weapon("Musket", Shot("MusketBall", blood, dust, false, 0.5f), blood,
        ("hasBayonet", true), ("bulletType", 2), ("projectileCount", 1), ("hasZoom", true));
    static GameObject Blunderbuss(GameObject blood, GameObject dust) => Weapon("Blunderbuss", Shot("Buckshot", blood, dust, false, 20), blood,
        ("bulletType", 3), ("projectileCount", 6));
    static GameObject HandMortar(GameObject blood, GameObject dust) => Weapon("HandMortar", Shot("Shell", blood, dust, true, 0.5f), blood,
        ("bulletType", 1), ("projectileCount", 1), ("magazineSize", 6));

    static GameObject Shot(string name, GameObject blood, GameObject dust, bool explosive, float spread, bool canKillPlayer = false)
    {
        GameObject shot = Make(name);
        shot.tag = "Bullet";
        Rigidbody rb = shot.AddComponent<Rigidbody>();
        rb.mass = 0.01f;
        Sphere(shot, 0.05f);
        shot.AddComponent<MeshRenderer>().enabled = false;
        Add<Bullet>(shot, ("rb", rb), ("blood", blood), ("dust", dust), ("isExplosive", explosive), ("canKillPlayer", canKillPlayer),
            ("bulletVelocity", 500f), ("spread", spread), ("hitLayer", RedMask), ("hitLayers", BlueMask), ("impact", Sound(shot)));
        return Prefab(shot);
    }

    static void Cannon(int team, Vector3 position, GameObject ball)
    {
        GameObject root = Make(team == Red ? "RedCannon" : "BlueCannon", null, position);
        Collider<SphereCollider>(root, new Vector3(0, 1, 0), true).radius = 4;
        Sound(root);
        GameObject barrel = Make("Barrel", root, new Vector3(0, 1, 0)), wheels = Make("Wheels", root, new Vector3(0, 0.5f, 0));
        GameObject controls = Make("Controls", root, new Vector3(0, 1, 0));
        controls.layer = team;
        Box(controls, new Vector3(1.5f, 2, 1.5f));
        GameObject view = Make("CannonCamera", controls, new Vector3(0, 1, -3), false);
        view.tag = "MainCamera";
        view.AddComponent<Camera>();
        view.AddComponent<ControlCannon>();
        Add<CannonControl>(controls, ("wheels", wheels), ("cannon", barrel), ("cam", view));
        controls.AddComponent<CannonInteract>();
        Add<Cannon>(root, ("shotPosition", Make("Mouth", barrel, new Vector3(0, 0, 1.5f)).transform), ("cannonBall", ball),
            ("cannon", barrel.transform), ("wheel", wheels.transform), ("smoke", Particles("CannonSmoke", root)), ("team1", RedMask), ("team2", BlueMask),
            ("standPositions", new[] { Make("Stand1", root, new Vector3(-1, 0, -1.5f)).transform, Make("Stand2", root, new Vector3(1, 0, -1.5f)).transform }));
    }

    /// <summary>One side: its spawn points (the second a flag spawn), regroup point, soldier prefabs and spawner.</summary>
    static void Army(int team, float z, List<GameObject> flags, GameObject blood)
    {
        bool red = team == Red;
        string side = red ? "Red" : "Blue";
        GameObject ragdoll = Make(side + "Ragdoll");
        Add<RandomDeath>(ragdoll, ("anim", ragdoll.AddComponent<Animator>()));
        ragdoll.AddComponent<DestroyObject>();
        Prefab(ragdoll);
        GameObject leader = Make(side + "CavLeader");
        leader.tag = red ? "Team1" : "Team2";
        NavMeshAgent agent = leader.AddComponent<NavMeshAgent>();
        agent.speed = 8;
        CavLeader cav = Add<CavLeader>(leader, ("agent", agent));
        Prefab(leader);

        GameObject flag = flags[red ? 2 : 0];
        GameObject main = Make(side + "SpawnPoint", null, new Vector3(-30, 1, z * 1.1f));
        Add<SpawnPoint>(main, ("flag", flag), ("otherTeam", red ? "Blue" : "Red"));
        GameObject byFlag = Make(side + "FlagSpawn", null, flag.transform.position + new Vector3(0, 1, z / 16));
        Add<SpawnPoint>(byFlag, ("flag", flag), ("otherTeam", red ? "Blue" : "Red"), ("isFlagSpawn", true));
        GameObject regroup = Make(side + "Regroup", null, new Vector3(-30, 1, z * 1.2f));

        string prefix = red ? "team1" : "team2";
        var fields = new List<(string, object)>
        {
            ("pointss", flags.ToArray()), ("reGroup", new[] { regroup }), ("spawnPoints", new[] { main.transform, byFlag.transform }),
            ("cav", cav), ("wayPoint", flags[1]),
        };
        foreach (string kind in new[] { "Bot", "Flag", "Drum", "Fife", "Officer", "Cavalry" })
            fields.Add((prefix + kind, Soldier(team, kind, ragdoll)));
        GameObject army = Make(side + "Army");
        if (red) Add<TeamOne>(army, fields.ToArray());
        else Add<TeamTwo>(army, fields.ToArray());
    }

    static AI Soldier(int team, string kind, GameObject ragdoll)
    {
        bool red = team == Red, mounted = kind == "Cavalry";
        GameObject soldier = Make((red ? "Red" : "Blue") + kind);
        soldier.tag = red ? "Team1" : "Team2";
        soldier.layer = team;
        CapsuleCollider capsule = soldier.AddComponent<CapsuleCollider>();
        capsule.radius = 0.4f;
        soldier.AddComponent<NavMeshAgent>();
        Animator animator = soldier.AddComponent<Animator>();
        GameObject body = Make("Body", soldier);
        AI ai = Add<AI>(soldier, ("Teams1", RedMask), ("Teams2", BlueMask), ("aiSmoke", Particles("Smoke", soldier)),
            ("aiFlash", Particles("Flash", soldier)), ("shotPositions", Make("ShotPosition", soldier, new Vector3(0, 0.6f, 0.3f)).transform),
            ("shotSound", Sound(soldier)), ("aiAnim", animator), ("walkAnim", animator), ("shoot", new[] { Blank<AudioClip>("Volley") }),
            ("ragDoll", new[] { ragdoll }), ("isMounted", mounted), ("inGroup", mounted), ("coliderMelee", mounted));
        if (mounted)
        {
            Box(soldier, new Vector3(1.5f, 2, 3), true);
            GameObject lance = Make("Lance", soldier, new Vector3(0, 0.5f, 1.5f));
            Sphere(lance, 0.5f, true);
            Add<Lance>(lance, ("ais", ai));
        }
        else
        {
            Add<Interactable>(soldier, ("messages", "[F] To Deploy Here"));
            Add<SetHeight>(soldier, ("rayPosition", Make("HeightRay", soldier, new Vector3(0, 2, 0.8f)).transform),
                ("characterPosition", body.transform), ("cap", capsule), ("baricade", (LayerMask)(1 << BarricadeLayer)));
        }
        if (kind == "Officer") Add<BuffUnits>(soldier, ("team1", RedMask), ("team2", BlueMask));
        Prefab(soldier);
        return ai;
    }
}
