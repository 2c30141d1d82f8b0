/*
 * Checks the match setup and the player's own controls: the chosen map, the spawn point with its
 * HUD and key toggles, the pause menu and its buttons, the saved loadout, movement heights and
 * speeds, and mouse look with aiming. Each test starts a battle through the GameTest base, feeds
 * key and axis names with frame counts to Program.Line, and asserts on the returned screen text,
 * scene objects, component flags, Time.timeScale and PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BattleTests : GameTest
{
    [Fact]
    public void BattleLoadsTheChosenMap()
    {
        // Choosing the next map before the battle must load a level with LevelObjects and remove
        // the menu.
        Program.Line("Menu.NextMap()");
        string screen = Battle();
        Assert.Contains("BlueScore: 0", screen);
        Assert.NotNull(Object.FindObjectOfType<LevelObjects>());
        Assert.Null(GameObject.Find("Menu"));
    }

    [Fact]
    public void MatchStartsAtTheTeamSpawnWithTheHudAndItsKeys()
    {
        string screen = Battle();
        Assert.Equal(new Vector3(0, 1, -75), Player.transform.position);
        foreach (string line in new[] { "ClipAmmo: 1", "TotalAmmo: 20", "SquadCount: 0", "RedScore: 0" })
            Assert.Contains(line, screen);
        Assert.Equal(Color.grey, Find<Image>("HasSquad").color);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // O hides the HUD and ammo panel and a second O brings them back; N removes the music
        // object.
        Program.Line("O");
        Assert.Null(GameObject.Find("HUD"));
        Assert.Null(GameObject.Find("AmmoPanel"));
        Assert.Contains("ClipAmmo: 1", Program.Line("O"));
        Program.Line("N");
        Assert.Null(GameObject.Find("Music"));

        // While the map is open the player's movement and camera are off; a second M closes it and
        // turns movement back on.
        Assert.Contains("RedAlive", Program.Line("M 2"));
        Assert.NotNull(GameObject.Find("MapCamera"));
        Assert.False(Player.GetComponent<PlayerMove>().enabled);
        Assert.False(Player.GetComponentInChildren<Camera>().enabled);
        Program.Line("M");
        Assert.Null(GameObject.Find("Map"));
        Assert.True(Player.GetComponent<PlayerMove>().enabled);

        // SlowMotion toggles the time scale between 0.3 and 1.
        Program.Line("SlowMotion");
        Assert.Equal(0.3f, Time.timeScale);
        Program.Line("SlowMotion");
        Assert.Equal(1f, Time.timeScale);

        Program.Line("Game.Quit()");
        // After quitting, switching team puts the player on red: spawn at z 75 instead of -75, tag
        // Team1 and the red layer.
        Battle("Menu.SwitchTeam()");
        Assert.Equal(new Vector3(0, 1, 75), Player.transform.position);
        Assert.Equal("Team1", Player.tag);
        Assert.Equal(Scenes.Red, Player.layer);
    }

    [Fact]
    public void PauseMenuStopsTimeAndItsButtonsWork()
    {
        Battle();
        // Pausing stops time and player input, and Escape again restores both and closes the menu.
        Assert.Contains("PauseTitle: Paused", Program.Line("Escape"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Player.GetComponent<InputScript>().enabled);
        Program.Line("Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PauseMenu"));
        Assert.True(Player.GetComponent<InputScript>().enabled);

        // Redeploying from the pause menu makes a new player object, deactivates the old one and
        // sets time back to 1.
        GameObject first = Player;
        Program.Line("Escape");
        Program.Line("Game.ReDeploy()");
        Assert.NotSame(first, Player);
        Assert.False(first.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Program.Line("Escape");
        Program.Line("Game.CursorToggle()");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Leaving disables the player's movement; spectating then leaves no player, shows the
        // spectator rig and closes the pause menu.
        Program.Line("Game.Leave()");
        Assert.False(Player.GetComponent<PlayerMove>().enabled);
        Program.Line("Game.Spectate()");
        Assert.Null(Player);
        Assert.NotNull(GameObject.Find("Spectator"));
        Assert.Null(GameObject.Find("PauseMenu"));

        Program.Line("Game.Quit()");
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void LoadoutIsSavedAndLoadedAtTheNextSpawn()
    {
        Battle();
        Assert.Equal("Musket", Player.GetComponentInChildren<Weapon>().name);
        Program.Line("Escape");
        Program.Line("Game.WeaponsMenu()");
        Assert.Null(GameObject.Find("PauseButtons"));
        Program.Line("Game.PrimaryWeaponsMenu()");
        // Picking the hand mortar saves 2 as PrimaryWeapon and the musket 0 as SecondaryWeapon,
        // with previews to match.
        Program.Line("PickHandMortar.Pick()");
        Assert.Equal(2, PlayerPrefs.GetInt("PrimaryWeapon"));
        Assert.Equal("HandMortar", Find<Image>("PrimaryPreview").sprite.name);
        Program.Line("Game.SecondaryWeaponsMenu()");
        Program.Line("PickMusket.Pick()");
        Assert.Equal(0, PlayerPrefs.GetInt("SecondaryWeapon"));
        Assert.Equal("Musket", Find<Image>("SecondaryPreview").sprite.name);
        Program.Line("Game.WeaponsMenu()");
        Assert.NotNull(GameObject.Find("PauseButtons"));

        // The saved choice takes effect only at the next spawn: the redeployed player holds the
        // hand mortar with a reserve of 4.
        Program.Line("Game.ReDeploy() 2");
        Assert.Equal("HandMortar", Player.GetComponentInChildren<Weapon>().name);
        Assert.Equal("4", Find<Text>("TotalAmmo").text);
    }

    [Fact]
    public void MovingSetsSpeedsHeightsAndJumpsOnlyNearGround()
    {
        Battle();
        PlayerMove move = Player.GetComponent<PlayerMove>();
        Transform view = Object.FindObjectOfType<MouseLook>().transform;
        // Fifty frames forward move 3.5 units along z; with LeftShift held, 50 more frames add
        // 5.6, 1.6 times as far, and speed reads 8.
        Program.Line("Vertical=1 50");
        Assert.Equal(-75 + 3.5, Player.transform.position.z, 0.1);
        Program.Line("Vertical=1 LeftShift 50");
        Assert.Equal(-75 + 3.5 + 5.6, Player.transform.position.z, 0.2);
        Assert.Equal(8, move.speed);
        // LeftControl crouches to height 1.5 with the view at 0.2, Z goes prone to 1 with the view
        // at -0.2, and 50 frames with no key stand back up to 2.
        Program.Line("LeftControl 50");
        Assert.Equal(1.5f, move.capsule.height, 2);
        Assert.Equal(0.2f, view.localPosition.y, 2);
        Program.Line("Z 50");
        Assert.Equal(1f, move.capsule.height, 2);
        Assert.Equal(-0.2f, view.localPosition.y, 2);
        Program.Line("50");
        Assert.Equal(2f, move.capsule.height, 2);

        float ground = Player.transform.position.y;
        // A jump lifts the player over a unit within 10 frames; pressing jump again in the air
        // must not add upward speed, and 100 frames later the player is back at y 1.
        Program.Line("Jump 10");
        Assert.True(Player.transform.position.y > ground + 1);
        Program.Line("Jump 10");
        Assert.True(Player.GetComponent<Rigidbody>().velocity.y < 4);
        Program.Line("100");
        Assert.Equal(1, Player.transform.position.y, 0.01);
    }

    [Fact]
    public void MouseLooksWithSavedSensitivityAndAimZoomsAndSlows()
    {
        PlayerPrefs.SetFloat("Sensitivity", 0.8f);
        Battle();
        MouseLook look = Object.FindObjectOfType<MouseLook>();
        // With the saved sensitivity of 0.8, pitch stops at 80 looking up and at -70 looking down
        // however far the mouse moves; the yaw input turns the body to face positive x.
        Program.Line("Mouse_X=2 Mouse_Y=100 20");
        Assert.Equal(80, look.mouseLook.y);
        Assert.True(Player.transform.forward.x > 0.8f);
        Program.Line("Mouse_Y=-100 30");
        Assert.Equal(-70, look.mouseLook.y);

        Camera view = Player.GetComponentInChildren<Camera>();
        // Aiming narrows the view to 40 degrees and halves sensitivity to 0.4; aiming again
        // restores 60 degrees and 0.8.
        Program.Line("Aim 20");
        Assert.Equal(40, view.fieldOfView, 1);
        Assert.Equal(-0.258f, Object.FindObjectOfType<Aim>().transform.localPosition.x, 3);
        Assert.Equal(0.4f, look.sensitivity, 3);
        Program.Line("Aim 20");
        Assert.Equal(60, view.fieldOfView, 1);
        Assert.Equal(0.8f, look.sensitivity, 3);
    }
}
