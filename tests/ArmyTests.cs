/*
 * Drives the army side of a battle through the shared GameTest base: each test starts a match with
 * a bot count typed into the menu, sets chosen soldiers in place with Put, runs the game on with
 * Program.Line and asserts on soldier flags, tags, HUD texts and PlayerPrefs counters. Soldiers
 * come by index from Count.team1List and Count.team2List, and a death takes a soldier out of its
 * list, so the tests copy a list with ToList before killing soldiers in a loop.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ArmyTests : GameTest
{
    /// <summary>
    /// Extra menu commands follow the bot count in the same Battle string; the 100 frames run
    /// afterwards give both armies time to spawn, so a test can index the team lists at once.
    /// </summary>
    static void Armies(string menu = "") { Battle("BotsField=12 Menu.InputFields() " + menu); Program.Line("100"); }

    /// <summary>
    /// Only instance fields that are not public are found, and GetField does not return private
    /// fields declared on a base class; a name it cannot find gives null, and the SetValue call on
    /// it then throws NullReferenceException.
    /// </summary>
    static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    [Fact]
    public void SoldiersCrewTheCannonWhichFiresAtEnemiesAndFreesDeadCrewStands()
    {
        Armies();
        Cannon cannon = GameObject.Find("BlueCannon").GetComponent<Cannon>();
        // Two blue soldiers are set beside the blue cannon, one unit apart on x; five frames later
        // each must hold its own stand, the first at stand 0 and the second at stand 1, within
        // 0.1.
        AI first = Put(Count.team2List[0], new Vector3(6, 1, -73), false), second = Put(Count.team2List[1], new Vector3(7, 1, -73), false);
        Program.Line("5");
        Assert.True(first.isOnCannon && second.isOnCannon);
        Assert.True(Vector3.Distance(cannon.standPositions[0].position, first.standPosition) < 0.1f);
        Assert.True(Vector3.Distance(cannon.standPositions[1].position, second.standPosition) < 0.1f);
        Assert.Equal("Team2", cannon.myTeam);

        // After 1000 frames the crew must have fired, leaving a CannonBall in the scene, and
        // turned the gun away from its starting yaw of zero.
        Program.Line("1000");
        Assert.NotNull(GameObject.Find("CannonBall"));
        Assert.NotEqual(0, cannon.transform.rotation.eulerAngles.y);

        // The dead crewman's stand 0 must be free once 600 frames pass, so a third soldier set on
        // the first one's spot takes that same stand.
        first.TakeDamage();
        Program.Line("600");
        AI third = Put(Count.team2List[2], new Vector3(6, 1, -73), false);
        Program.Line("5");
        Assert.True(third.isOnCannon);
        Assert.True(Vector3.Distance(cannon.standPositions[0].position, third.standPosition) < 0.1f);
    }

    [Fact]
    public void PresenceCapturesFlagsWhichRiseAndCloseTheOtherSidesFlagSpawn()
    {
        Armies();
        // Each side is set on its own flag, red west at x -40 and blue east at x 40; the center
        // flag has neither side and stays White.
        foreach (AI red in Count.team1List) Put(red, new Vector3(-40, 1, 2));
        foreach (AI blue in Count.team2List) Put(blue, new Vector3(40, 1, 2));
        GameObject west = GameObject.Find("FlagWest"), east = GameObject.Find("FlagEast"), center = GameObject.Find("FlagCenter");
        Program.Line("1100");
        Assert.Equal("Red", west.tag);
        Assert.Equal("Blue", east.tag);
        Assert.Equal("White", center.tag);
        Assert.True(west.GetComponent<FlagManagers>().flag.transform.localPosition.y > 0.2f);
        Assert.False(Find<SpawnPoint>("RedFlagSpawn").canSpawnHere);
        Assert.False(Find<SpawnPoint>("BlueFlagSpawn").canSpawnHere);
        Assert.True(Find<SpawnPoint>("RedSpawnPoint").canSpawnHere);

        // The walker is given the west flag as its waypoint and set off and back onto it; five
        // frames on it must have dropped that flag, which its own side already holds.
        AI walker = Count.team1List[0];
        walker.wayPoint = west;
        Put(walker, new Vector3(-40, 1, 30));
        Put(walker, new Vector3(-40, 1, 2));
        Program.Line("5");
        Assert.NotSame(west, walker.wayPoint);

    }

    [Fact]
    public void HeldFlagsScoreAndTheFirstToAThousandWins()
    {
        Armies();
        foreach (AI blue in Count.team2List) Put(blue, new Vector3(40, 1, 2));
        // Reds are parked at z 60, away from every flag, so only blue holds one and red's score
        // stays at zero.
        foreach (AI red in Count.team1List) Put(red, new Vector3(-40, 1, 60));
        Program.Line("1100");
        // Holding one flag must add exactly 2 points over 200 frames.
        int before = int.Parse(Find<Text>("BlueScore").text);
        Program.Line("200");
        Assert.Equal(before + 2, int.Parse(Find<Text>("BlueScore").text));
        Assert.Equal("0", Find<Text>("RedScore").text);

        // Spectating takes the player out of play; blueScore is a non-public field, set through
        // SetField to put blue straight on the 1000 mark.
        Program.Line("Escape");
        Program.Line("Game.Spectate()");
        SetField(Game, "blueScore", 1000);
        // The player starts on blue, so this victory counts as a win.
        Assert.Contains("BlueVictoryText: Colonist Victory", Program.Line("100"));
        Assert.Equal(1, PlayerPrefs.GetInt("Wins"));
        // After 200 more frames the victory panel is gone and Wins is still 1, so the win is
        // counted once.
        Program.Line("200");
        Assert.Null(GameObject.Find("BlueVictory"));
        Assert.Equal(1, PlayerPrefs.GetInt("Wins"));
    }

    [Fact]
    public void EmptiedTeamListEndsTheMatch()
    {
        Armies();
        Program.Line("Escape");
        Program.Line("Game.Spectate()");
        // A blueScore of 11 is far below 1000, so this red victory has to come from the emptied
        // blue list; the player, on blue, gets a loss.
        SetField(Game, "blueScore", 11);
        foreach (AI blue in Count.team2List.ToList()) blue.TakeDamage();
        Assert.Contains("RedVictoryText: British Victory", Program.Line("100"));
        Assert.Equal(1, PlayerPrefs.GetInt("Losses"));
    }

    [Fact]
    public void ArmiesSpawnFromTheSavedSettingsWithSpecialUnitsAndCavalryGroups()
    {
        // The counts asserted below split 40 bots into 30 red and 10 blue, and 8 riders into 6 and
        // 2, three to one with the balance slider at 0.25.
        Battle("BotsField=40 Menu.InputFields() CavalryField=8 Menu.CavalryCount() WavesField=2 Menu.WaveCount() BalanceSlider=0.25 Menu.BalanceSlider()");
        // For 50 frames the red cavalry spawns at the flag spawn, closed while blue holds the east flag.
        TeamOne army = Object.FindObjectOfType<TeamOne>();
        Transform[] points = army.spawnPoints;
        army.spawnPoints = new[] { points[1], points[0] };
        GameObject.Find("FlagEast").tag = "Blue";
        Program.Line("50");
        army.spawnPoints = points;
        Program.Line("150");
        var red = Count.team1List;
        var blue = Count.team2List;
        Assert.Equal(30, red.Count(a => !a.inGroup));
        Assert.Equal(6, red.Count(a => a.inGroup));
        Assert.Equal(10, blue.Count(a => !a.inGroup));
        Assert.Equal(2, blue.Count(a => a.inGroup));
        // Among the foot soldiers, 2 red and 1 blue carry a name other than the plain bot name.
        Assert.Equal(2, red.Count(a => a.name != "RedBot" && !a.inGroup));
        Assert.Equal(1, blue.Count(a => a.name != "BlueBot" && !a.inGroup));
        CavLeader leader = Object.FindObjectOfType<CavLeader>();
        Assert.Equal(6, leader.horses.Count);
        Assert.All(leader.horses, rider => Assert.Same(leader.gameObject, rider.groupLeader));

        // Three blue foot soldiers die; 9500 frames later the blue foot count must be back at 10,
        // so the losses are replaced.
        foreach (AI dead in blue.Where(a => !a.inGroup).Take(3).ToList()) dead.TakeDamage();
        Program.Line("9500");
        Assert.Equal(10, Count.team2List.Count(a => !a.inGroup));
    }

    [Fact]
    public void SoldiersTargetTheNearestBandFireReloadAndDie()
    {
        Armies();
        AI shooter = Put(Count.team1List[0], new Vector3(300, 1, 0));
        // Far is 30 units from the shooter and near about 5.8 (3 across and 5 along, the root of
        // 34); neither target may shoot, so only the shooter fires.
        AI far = Put(Count.team2List[0], new Vector3(300, 1, -30)), near = Put(Count.team2List[1], new Vector3(303, 1, -5));
        far.canShoot = near.canShoot = false;
        Program.Line("70");
        Assert.Same(near.gameObject, shooter.targets);
        // Moving near 60 units off leaves far as the only target; 150 frames later the shooter has
        // spent its round and far is dead, deactivated and out of the blue list.
        Put(near, new Vector3(360, 1, 0));
        Program.Line("150");
        Assert.False(shooter.hasAmmo);
        Assert.Equal("Dead", far.tag);
        Assert.False(far.gameObject.activeSelf);
        Assert.DoesNotContain(far, Count.team2List);
        Program.Line("700");
        Assert.True(shooter.hasAmmo);
    }

    [Fact]
    public void OfficersBuffAndLancesKill()
    {
        Armies("CavalryField=4 Menu.CavalryCount()");
        // The officer is the first soldier found with a BuffUnits component, on either team; its
        // friend is a foot soldier of the same team set 5 units away.
        AI officer = Count.team1List.Concat(Count.team2List).First(a => a.GetComponent<BuffUnits>() != null);
        var friends = officer.tag == "Team1" ? Count.team1List : Count.team2List;
        AI friend = friends.First(a => a != officer && !a.inGroup);
        Put(officer, new Vector3(100, 1, 100));
        Put(friend, new Vector3(105, 1, 100));
        Program.Line("650");
        Assert.Equal(2f, friend.reduceReload);

        // A red rider gets 60 frames to ride from its new spot, then a blue foot soldier is set
        // 1.5 units ahead of it; three frames later it must be dead.
        AI rider = Count.team1List.First(a => a.inGroup);
        AI victim = Count.team2List.First(a => !a.inGroup);
        Put(rider, new Vector3(-100, 1, 100));
        Program.Line("60");
        Put(victim, rider.transform.position + rider.transform.forward * 1.5f);
        Program.Line("3");
        Assert.Equal("Dead", victim.tag);
    }

    [Fact]
    public void LinesFormMarchAndEndWhileCoverFills()
    {
        Armies();
        AI[] line = Count.team1List.Take(3).ToArray();
        // Three reds set 10 apart at z 60 form up within five frames; their stand x values,
        // rounded to one decimal against float error, are 1.6 apart: 0, -1.6, -3.2.
        for (int i = 0; i < line.Length; i++) Put(line[i], new Vector3(10 * i, 1, 60), false);
        Program.Line("5");
        Assert.All(line, ai => Assert.True(ai.isInFormation));
        Assert.Equal(new[] { 0f, -1.6f, -3.2f }, line.Select(ai => (float)System.Math.Round(ai.standPosition.x, 1)));
        Program.Line("1500");
        Assert.All(line, ai => Assert.True(ai.isInLine));
        // Moving the first soldier 50 units back takes it out of the line the others keep.
        Put(line[0], new Vector3(0, 1, 10));
        Program.Line("5");
        Assert.False(line[0].isInLine);

        // A lone blue set near the cover takes the exact position of CoverStand1 as its stand.
        AI blue = Put(Count.team2List[0], new Vector3(-20, 1, -30), false);
        Program.Line("5");
        Assert.Equal(GameObject.Find("CoverStand1").transform.position, blue.standPosition);
    }

    [Fact]
    public void CavalryLeaderTakesRidersToFlagsAndRetreatsAfterLosses()
    {
        Armies("CavalryField=16 Menu.CavalryCount()");
        CavLeader leader = Object.FindObjectOfType<CavLeader>();
        Program.Line("2100");
        Assert.Contains(leader.destination, GameObject.Find("Level").GetComponent<LevelObjects>() == null ? null : Count.team1List.Select(a => a.caps[0]).Concat(new[] { GameObject.Find("FlagWest"), GameObject.Find("FlagCenter") }));
        // After 2100 frames the leader must be heading for a target that red does not already
        // hold.
        Assert.NotEqual("Red", leader.destination.tag);
        // Losing five of its riders sends the leader to the red regroup point within two frames.
        foreach (AI rider in leader.horses.Take(5).ToList()) rider.TakeDamage();
        Program.Line("2");
        Assert.Same(GameObject.Find("RedRegroup"), leader.destination);
    }

    [Fact]
    public void SquadGathersTakesOrdersAndLosesItsDead()
    {
        Armies();
        // The player sprints forward for 200 frames first, and the squad is then set 5 units ahead
        // of that spot at x offsets -3, 0 and 3.
        Program.Line("Vertical=1 LeftShift 200");
        AI[] squad = Count.team2List.Take(3).ToArray();
        for (int i = 0; i < squad.Length; i++) Put(squad[i], Player.transform.position + new Vector3(3 * i - 3, 0, 5), false);
        AiCommanding command = Player.GetComponent<AiCommanding>();
        // The guard, loose follow and wander orders given with no squad yet must log no exception.
        Assert.DoesNotContain("Exception", Log(() => { Program.Line("Alpha5"); Program.Line("Alpha6"); Program.Line("Alpha7"); }));
        Assert.Contains("SquadCount: 4", Program.Line("Alpha4 2"));
        Assert.All(squad, ai => Assert.True(ai.isFollowingPlayer));
        Assert.Equal(Color.green, Find<Image>("HasSquad").color);
        Program.Line("Alpha5");
        Assert.True(command.guardMode);
        Assert.All(squad, ai => Assert.True(ai.isGuarding));
        Program.Line("Alpha6");
        Assert.True(command.isLooseFollow);
        Program.Line("Alpha7");
        Assert.True(command.isAiWander);
        Assert.All(squad, ai => Assert.True(ai.aiWander));
        // Looking down for 10 frames aims the go-to order, so the point it sets lies within 10
        // units of the player.
        Program.Line("Mouse_Y=-30 10");
        Program.Line("Alpha8 2");
        Assert.True(command.isGoings);
        Assert.Equal(Color.green, Find<Image>("Going").color);
        Assert.True(Vector3.Distance(squad[0].positionOfPlayer, Player.transform.position) < 10);

        // A dead member drops the squad count from 4 to 3, and the map's blue alive count matches
        // the blue list.
        squad[0].TakeDamage();
        Assert.Contains("SquadCount: 3", Program.Line("2"));
        Assert.Contains("BlueAlive: " + Count.team2List.Count, Program.Line("M 2"));
        Program.Line("M");
        // Pressing Alpha4 again disbands the squad, after which guard and wander orders no longer
        // reach its former members.
        Program.Line("Alpha4");
        Assert.False(command.hasTroops);
        Assert.False(squad[1].isFollowingPlayer);
        Program.Line("Alpha5");
        Program.Line("Alpha7");
        Assert.False(squad[1].isGuarding || squad[1].aiWander);
    }
}
