/*
 * Checks the player's fighting: shots and explosive rounds, reloads, the bayonet, weapon
 * switching, interacting with the ammo box and cannon, death and spectating, the build marker,
 * riding, and two scenery behaviours. Tests that need targets use Armies, which moves the player
 * to x 300 so the red soldiers set in front by Enemy meet the player alone; the others start a
 * plain battle at the blue spawn. Frame counts given to Program.Line set how long inputs are held,
 * so most asserts check state after a set number of frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FightTests : GameTest
{
    /// <summary>Stops a red soldier of the army at a spot ahead of the player, so the player meets it there.</summary>
    static AI Enemy(int index, Vector3 ahead) => Put(Count.team1List[index], Player.transform.position + ahead);

    /// <summary>
    /// Looked up afresh on every read, so after a switch it gives the newly found Weapon rather
    /// than a cached one.
    /// </summary>
    static Weapon Held => Object.FindObjectOfType<Weapon>();

    /// <summary>Into the battle, on until the red army has spawned, then away from the fighting.</summary>
    static void Armies(string menu = "")
    {
        Battle(menu);
        Program.Line("100");
        Player.transform.position = new Vector3(300, 1, -75);
    }

    [Fact]
    public void ShotSpendsARoundKicksTheViewAndKillsTheSoldierItHits()
    {
        Armies();
        // An enemy 15 units ahead; three frames of Shoot spend the single round, kick the view
        // upward, record a kill and leave a ragdoll and blood.
        AI enemy = Enemy(0, new Vector3(0, 0, 15));
        string screen = Program.Line("Shoot 3");
        Assert.Contains("ClipAmmo: 0", screen);
        Assert.True(Object.FindObjectOfType<MouseLook>().mouseLook.y > 0);
        Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
        Assert.Equal("Dead", enemy.tag);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.DoesNotContain(enemy, Count.team1List);
        Assert.NotNull(GameObject.Find("RedRagdoll"));
        Assert.NotNull(GameObject.Find("Blood"));

        // After a reload, a shot aimed down at the ground leaves dust and no new kill.
        Program.Line("Reload 510");
        Program.Line("Mouse_Y=-30 10");
        Program.Line("Shoot 10");
        Assert.NotNull(GameObject.Find("Dust"));
        Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
    }

    [Fact]
    public void ExplosiveRoundKillsEveryoneWithinItsRadius()
    {
        PlayerPrefs.SetInt("PrimaryWeapon", 2);
        Armies();
        // Enemies 20 units ahead at 0, 3 and 12 across; the hand mortar's blast must reach the
        // first two and spare the one at 12.
        AI near = Enemy(0, new Vector3(0, 0, 20)), beside = Enemy(1, new Vector3(3, 0, 20)), far = Enemy(2, new Vector3(12, 0, 20));
        Program.Line("Shoot 3");
        Assert.Equal(2, PlayerPrefs.GetInt("Kills"));
        Assert.Equal("Dead", near.tag);
        Assert.Equal("Dead", beside.tag);
        Assert.Equal("Team1", far.tag);
    }

    [Fact]
    public void ReloadTakesTheMissingRoundsFromTheReserveAndEndsAiming()
    {
        Battle();
        Program.Line("Shoot");
        Program.Line("Aim 10");
        // One shot empties the one-round clip; reloading takes it from the reserve of 20, leaving
        // 19, and ends aiming.
        string screen = Program.Line("Reload 2");
        Assert.Contains("ClipAmmo: 1", screen);
        Assert.Contains("TotalAmmo: 19", screen);
        Assert.True(Held.isReload);
        Assert.False(Object.FindObjectOfType<Aim>().isAiming);
        // The reload sound is heard at 150 frames and the hammer at 450, still reloading, and the
        // reload ends by 500.
        Program.Line("150");
        Assert.Equal("Reload", Held.shots.clip.name);
        Program.Line("300");
        Assert.Equal("Hammer", Held.shots.clip.name);
        Assert.True(Held.isReload);
        Program.Line("50");
        Assert.False(Held.isReload);
    }

    [Fact]
    public void PartialReserveFillsOnlyWhatItHolds()
    {
        PlayerPrefs.SetInt("PrimaryWeapon", 2);
        Battle();
        // The hand mortar holds 6; after all six are fired, reloading moves the whole reserve of 4
        // into the clip, leaving it at 4 of 6.
        Assert.Equal(6, Held.bulletsInClip);
        for (int i = 0; i < 6; i++) Program.Line("Shoot");
        Assert.Contains("TotalAmmo: 0", Program.Line("Reload 2"));
        Assert.Equal(4, Held.bulletsInClip);
        Assert.Equal(0, Player.GetComponent<AmmoCount>().explosiveRounds);
        // With an empty reserve the clip stays at 4 and Reload must not start reloading.
        Program.Line("501");
        Assert.Equal(4, Held.bulletsInClip);
        Program.Line("Reload");
        Assert.False(Held.isReload);
    }

    [Fact]
    public void BayonetKillsWithinReachAfterTheSwingThenCoolsDown()
    {
        Armies();
        // An enemy 3 units ahead lives through the first 20 frames of the swing and is killed
        // within 10 more.
        AI enemy = Enemy(0, new Vector3(0, 0, 3));
        Program.Line("X 20");
        Assert.Equal("Team1", enemy.tag);
        Program.Line("10");
        Assert.Equal(1, PlayerPrefs.GetInt("MeleeKills"));
        Assert.Equal("Dead", enemy.tag);
        AI next = Enemy(1, new Vector3(0, 0, 3));
        // A second swing straight away does not kill, as the bayonet is cooling down; after 100
        // frames it does.
        Program.Line("X 30");
        Assert.Equal("Team1", next.tag);
        Program.Line("100");
        Program.Line("X 30");
        Assert.Equal("Dead", next.tag);
        Assert.Equal(2, PlayerPrefs.GetInt("MeleeKills"));
    }

    [Fact]
    public void SwitchingSwapsAfterHalfASecondAndBlocksForPointNine()
    {
        Battle();
        // The switch has not happened after 20 frames and has after 30, showing the blunderbuss
        // with its reserve of 10.
        Program.Line("Weapon2 20");
        Assert.Equal("Musket", Held.name);
        Assert.Contains("TotalAmmo: 10", Program.Line("10"));
        Assert.Equal("Blunderbuss", Held.name);
        // Pressing Weapon1 right after the switch is blocked: 35 frames later the blunderbuss is
        // still held, and only a fresh press swaps back.
        Program.Line("Weapon1 5");
        Assert.True(Player.GetComponent<InputScript>().isSwitching);
        Program.Line("30");
        Assert.Equal("Blunderbuss", Held.name);
        Program.Line("Weapon1 30");
        Assert.Equal("Musket", Held.name);
    }

    [Fact]
    public void InteractRefillsAmmoAndTakesTheCannon()
    {
        Battle();
        Program.Line("Shoot");
        // A spent round and a low reserve of 3 give the ammo box something to refill; turning left
        // for 57 frames faces it.
        Player.GetComponent<AmmoCount>().lowCal = 3;
        Program.Line("Mouse_X=-1 57");
        Assert.Contains("InteractText: [F] To Refill Ammo", Program.Line("25"));
        Assert.Contains("TotalAmmo: 20", Program.Line("Interact 2"));

        // Turning back to the right for 57 frames, twice as fast, faces the blue cannon instead.
        Program.Line("Mouse_X=2 57");
        Program.Line("25");
        Assert.Equal("[F] To Control Cannon", Find<Text>("InteractText").text);
        Program.Line("Interact");
        Assert.Equal("BlueCannon", Game.currentCannon.GetComponentInParent<Cannon>().name);
    }

    [Fact]
    public void MannedCannonTurnsFiresReloadsAndIsLeftWithF()
    {
        Battle();
        Program.Line("Mouse_X=1 57");
        Program.Line("25");
        Program.Line("Interact");
        Assert.NotNull(GameObject.Find("CannonCamera"));
        Assert.False(Player.GetComponent<InputScript>().enabled);
        Assert.False(Player.GetComponentInChildren<Camera>().enabled);
        Cannon cannon = Game.currentCannon.GetComponentInParent<Cannon>();
        Transform barrel = cannon.cannon, wheels = cannon.wheel;
        // Ten frames of both axes turn barrel and wheels to 10 degrees of yaw while the player
        // stays exactly at the spawn.
        Program.Line("Vertical=1 Horizontal=1 10");
        Assert.Equal(10, barrel.localRotation.eulerAngles.y, 0.5);
        Assert.Equal(10, wheels.localRotation.eulerAngles.y, 0.5);
        Assert.Equal(Vector3.zero, Player.transform.position - new Vector3(0, 1, -75));

        Program.Line("Shoot");
        Assert.NotNull(GameObject.Find("CannonBall"));
        Assert.NotNull(GameObject.Find("ReloadBar"));
        // Half way through reloading the bar is at 0.5 scale, and 260 frames later the bar is
        // gone.
        Program.Line("250");
        Assert.Equal(0.5f, GameObject.Find("Bar").transform.localScale.x, 0.02);
        Program.Line("260");
        Assert.Null(GameObject.Find("ReloadBar"));

        Program.Line("F");
        Assert.Null(Game.currentCannon);
        Assert.True(Player.GetComponent<InputScript>().enabled);
        Assert.True(Player.GetComponentInChildren<Camera>().enabled);
    }

    [Fact]
    public void DeadPlayerCanNeitherTurnFireNorLeaveTheCannon()
    {
        Battle();
        Program.Line("Mouse_X=1 57");
        Program.Line("25");
        Program.Line("Interact");
        var damage = Player.GetComponent<PlayerTakeDamage>();
        // Two hits kill the player; turning, firing and leaving with F in the same 10 frames must
        // all do nothing.
        damage.PlayerHit();
        damage.PlayerHit();
        Program.Line("Vertical=1 Shoot F 10");
        Assert.Equal(0, Game.currentCannon.GetComponentInParent<Cannon>().cannon.localRotation.eulerAngles.y, 0.01);
        Assert.Null(GameObject.Find("CannonBall"));
        Assert.NotNull(Game.currentCannon);
    }

    [Fact]
    public void TwoHitsKillThePlayerWhoThenSpectatesAndDeploysOnAFriend()
    {
        Armies();
        GameObject body = Player;
        var damage = body.GetComponent<PlayerTakeDamage>();
        // The first hit leaves the player alive on blue; the second kills, counting one death, and
        // a third hit must not count another.
        damage.PlayerHit();
        Assert.Equal("Team2", body.tag);
        damage.PlayerHit();
        Assert.Equal(1, PlayerPrefs.GetInt("Deaths"));
        Assert.Equal("Dead", body.tag);
        Assert.False(body.GetComponent<PlayerMove>().enabled);
        damage.PlayerHit();
        Assert.Equal(1, PlayerPrefs.GetInt("Deaths"));

        // 150 frames after death the pause menu is up, the body is gone and the spectator view is
        // the main camera.
        Assert.Contains("PauseTitle: Paused", Program.Line("150"));
        Assert.Null(Player);
        Assert.False(body.activeSelf);
        Assert.NotNull(GameObject.Find("Spectator"));
        Assert.Equal(Camera.main, Find<Camera>("SpectatorView"));

        // A blue friend at z -50 is in front of the spectator set 10 units behind it; interacting
        // takes the friend's place, marking it Dead and putting the player at its exact spot.
        AI friend = Put(Count.team2List[0], new Vector3(0, 1, -50));
        GameObject.Find("Spectator").transform.position = new Vector3(0, 1.5f, -60);
        Assert.Contains("InteractText: [F] To Deploy Here", Program.Line("Game.Spectate() 30"));
        Program.Line("Interact");
        Assert.Equal("Dead", friend.tag);
        Assert.Equal(new Vector3(0, 1, -50), Player.transform.position);
        Assert.Null(GameObject.Find("Spectator"));
    }

    [Fact]
    public void SpectatorLooksFliesScrollsAndTurns()
    {
        Battle();
        Program.Line("Game.Spectate()");
        Transform rig = GameObject.Find("Spectator").transform;
        Program.Line("Mouse_X=2 20");
        Assert.True(rig.forward.x > 0.8f);
        Vector3 from = rig.position;
        Program.Line("Vertical=1 Sprint 51");
        // Sprinting forward must cover 40 × 0.7 × 1 = 28 units within 1, and creeping with crouch
        // 3 × 0.7 × 1 = 2.1 within 0.2.
        Assert.Equal(40 * 0.7 * 1, Vector3.Distance(from, rig.position), 1.0);
        Program.Line("");
        from = rig.position;
        Program.Line("Vertical=1 Crouch 51");
        Assert.Equal(3 * 0.7 * 1, Vector3.Distance(from, rig.position), 0.2);
        float height = rig.position.y;
        Program.Line("Mouse_ScrollWheel=0.1 10");
        // Ten frames of 0.1 scroll must raise the rig by 10 × 0.1 × 0.02 × 2000 = 40 units.
        Assert.Equal(height + 10 * 0.1 * 0.02 * 2000, rig.position.y, 0.1);

        Program.Line("M 2");
        Camera map = Find<Camera>("MapView");
        Program.Line("Mouse_ScrollWheel=0.01 5");
        // On the map, five frames of 0.01 scroll grow the size from 100 by 5 × 0.01 × 0.02 × 2000
        // = 2 to 102, and 10 frames of Horizontal turn its camera 10 degrees.
        Assert.Equal(100 + 5 * 0.01 * 0.02 * 2000, map.orthographicSize, 0.1);
        Program.Line("Horizontal=1 10");
        Assert.Equal(10, GameObject.Find("MapCamera").transform.localRotation.eulerAngles.y, 0.5);
    }

    [Fact]
    public void BuildMarkerShowsWhileBIsHeldAndChecksItsBox()
    {
        Armies();
        // The marker is free at first and stays so for 30 frames after an enemy is set 3 units
        // ahead, but is blocked 30 frames later; releasing B hides it and clears canPlace.
        Program.Line("B 2");
        var marker = Object.FindObjectOfType<CanPlaceObject>();
        Assert.True(marker.canPlace);
        Enemy(0, new Vector3(0, 0, 3));
        Program.Line("B 30");
        Assert.True(marker.canPlace);
        Program.Line("B 30");
        Assert.False(marker.canPlace);
        Program.Line("");
        Assert.False(marker.gameObject.activeSelf);
        Assert.False(marker.canPlace);
    }

    [Fact]
    public void PlayerRidesTheHorseUntilLeavingIt()
    {
        Battle();
        Transform horse = GameObject.Find("BlueHorse").transform;
        // Backing up while jumping for 65 frames reaches the blue horse and mounts it, after which
        // the player's body turns kinematic.
        Program.Line("Jump Vertical=-1 65");
        Assert.Same(horse, Player.transform.parent);
        Program.Line("100");
        Assert.True(Player.GetComponent<Rigidbody>().isKinematic);
        // Riding back for 60 frames and waiting 60 more ends the ride, with the player standing at
        // y 1 again.
        Program.Line("Vertical=-1 60");
        Program.Line("60");
        Assert.Null(Player.transform.parent);
        Assert.Equal(1, Player.transform.position.y, 0.01);
    }

    [Fact]
    public void BarricadeLiftsTheSoldierOverIt()
    {
        Armies();
        // A blue soldier set just in front of the barricade, facing along z, is lifted within 60
        // frames so its body stands at y 2.
        AI soldier = Put(Count.team2List[0], new Vector3(0, 1, -40.6f));
        soldier.transform.rotation = Quaternion.identity;
        Transform body = soldier.transform.GetComponentInChildren<SetHeight>().characterPosition;
        Program.Line("60");
        Assert.Equal(2, body.position.y, 0.01);
    }

    [Fact]
    public void SleevesFollowTheTeam()
    {
        Battle();
        // A blue player's sleeve materials are skin, blue and red; after switching team they are
        // skin, red and white.
        Assert.Equal(new[] { "Skin", "Blue", "Red" }, System.Array.ConvertAll(Object.FindObjectOfType<ArmColior>().arm.materials, m => m.name));
        Program.Line("Game.Quit()");
        Battle("Menu.SwitchTeam()");
        Assert.Equal(new[] { "Skin", "Red", "White" }, System.Array.ConvertAll(Object.FindObjectOfType<ArmColior>().arm.materials, m => m.name));
    }
}
