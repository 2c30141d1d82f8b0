/*
 * Drives the example's menus through Program.Line scripts of Field=value settings and
 * Class.Method() calls, then checks the returned screen text, the scene objects and the saved
 * PlayerPrefs. GameTest resets prefs, time scale and random seed before each test and keeps the
 * freshly started menu's screen in start. Its helpers find scene components, pin soldiers in
 * place, start a small battle and capture Console.Error. Tests run one at a time because they all
 * share PlayerPrefs and the loaded scene.
 */
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from empty PlayerPrefs and the example's freshly loaded menu.</summary>
public abstract class GameTest
{
    /// <summary>
    /// Screen text from the constructor's Program.Start, so a test can check the untouched menu
    /// without starting it again.
    /// </summary>
    protected readonly string start;

    // The tests keep their settings apart from the example's file.
    static GameTest() => PlayerPrefs.file = "TestPrefs.txt";

    /// <summary>
    /// DeleteAll must run before Program.Start so the menu loads with no saved settings, and the
    /// fixed seed and time scale make every run start alike.
    /// </summary>
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        UnityEngine.Random.InitState(1);
        start = Program.Start();
    }

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so a wrong name fails here
    /// with a NullReferenceException.
    /// </summary>
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static ToggleCursor Game => Object.FindObjectOfType<ToggleCursor>();
    protected static GameObject Player => Game.alivePlayer;
    protected static AIcount Count => Object.FindObjectOfType<AIcount>();

    /// <summary>Moves a soldier to a spot, where it stays unless it may walk.</summary>
    protected static AI Put(AI ai, Vector3 at, bool still = true)
    {
        // With the NavMeshAgent disabled, nothing moves the soldier away from the spot. Passing
        // still as false leaves the agent enabled.
        ai.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = !still;
        ai.transform.position = at;
        return ai;
    }

    /// <summary>From the menu, with a small army, into the battle; returns the screen after its first frames.</summary>
    protected static string Battle(string menu = "") => Program.Line("BotsField=6 Menu.InputFields() " + menu + " Menu.Battle() 3");
    /// <summary>
    /// Collects everything written to Console.Error while act runs. The finally block restores the
    /// previous writer even if act throws.
    /// </summary>
    protected static string Log(Action act)
    {
        TextWriter old = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try { act(); } finally { Console.SetError(old); }
        return log.ToString();
    }
}

public class MenuTests : GameTest
{
    [Fact]
    public void BattleSettingsShowDefaultsSaveCountsAndCycle()
    {
        Assert.Contains("BotsField: 200", start);
        Assert.Contains("WavesField: 3", start);
        Assert.Contains("TeamText: Colonist", start);
        Assert.Contains("MapText: Farmland", start);

        // Text that is not a number is reported as a FormatException on the error stream, and
        // savedBots keeps its default of 200.
        Assert.Contains("FormatException", Log(() => Program.Line("BotsField=many Menu.InputFields()")));
        Assert.Equal(200, PlayerPrefs.GetInt("savedBots"));
        // Each field is saved only by the handler that follows it, for example WavesField=5 by
        // Menu.WaveCount().
        Program.Line("BotsField=120 Menu.InputFields() WavesField=5 Menu.WaveCount() CavalryField=12 Menu.CavalryCount() BalanceSlider=0.3 Menu.BalanceSlider()");
        Assert.Equal(120, PlayerPrefs.GetInt("savedBots"));
        Assert.Equal(5, PlayerPrefs.GetInt("waveCount"));
        Assert.Equal(12, PlayerPrefs.GetInt("savedCav"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("Balance"));

        // SwitchTeam toggles between two teams: British is saved as team 1 and turns the button
        // red, and a second call returns to Colonist.
        Assert.Contains("TeamText: British", Program.Line("Menu.SwitchTeam()"));
        Assert.Equal(1, PlayerPrefs.GetInt("team"));
        Assert.Equal(Color.red, Find<Image>("TeamButton").color);
        Assert.Contains("TeamText: Colonist", Program.Line("Menu.SwitchTeam()"));

        // NextMap steps Farmland (0) to Hillside (1) and then wraps back to Farmland.
        Assert.Contains("MapText: Hillside", Program.Line("Menu.NextMap()"));
        Assert.Equal(1, PlayerPrefs.GetInt("Map"));
        Assert.Equal("Hillside", Find<Image>("MapImage").sprite.name);
        Assert.Contains("MapText: Farmland", Program.Line("Menu.NextMap()"));
        Assert.Equal(0, PlayerPrefs.GetInt("Map"));

        // A third NextMap leaves Hillside saved, and restarting shows that both it and the bot
        // count persist.
        Program.Line("Menu.NextMap()");
        string again = Program.Start();
        Assert.Contains("BotsField: 120", again);
        Assert.Contains("MapText: Hillside", again);
    }

    [Fact]
    public void LinksGoToTheBrowser()
    {
        string log = Log(() => Program.Line("Menu.Discord() Menu.Twitter() Menu.Youtube() StoreLink.Open()"));
        Assert.Contains("OpenURL https://chat.example/invite/community", log);
        Assert.Contains("OpenURL https://social.example/studio", log);
        Assert.Contains("OpenURL https://video.example/channel/studio", log);
        // The store link is checked against the component's own linkToOpen field instead of a
        // fixed address.
        Assert.Contains("OpenURL " + Find<OpenLink>("StoreLink").linkToOpen, log);
    }

    [Fact]
    public void OptionsWriteFirstLaunchDefaultsAndSaveEachSetting()
    {
        // Sensitivity is already 0.8 even though the prefs were just cleared, so starting the game
        // writes first-launch defaults.
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("Sensitivity"));
        Assert.Contains("OptionsTitle: Options", Program.Line("Options.ToggleOptions()"));
        Assert.Equal(0.7f, Find<Slider>("DrawSlider").value);
        Assert.Equal(1f, Find<Slider>("GrassSlider").value);
        Assert.Equal(5, Find<Dropdown>("QualityDropdown").value);
        Assert.Equal(2, Find<Dropdown>("ResolutionDropdown").value);

        Program.Line("SensitivitySlider=2 Options.SensitivitySlider() Options.SetVolume(-20) Options.SetMusicVolume(-10) Options.SetGrass(0.4)"
            + " Options.SetQuality(2) Options.SetDraw(0.3) Options.SetResolution(0) Options.SetFullscreen(false)");
        Assert.Equal(0.4f, GameObject.FindObjectOfType<Terrain>().detailObjectDensity);
        Assert.Equal(1280, UnityEngine.Screen.currentResolution.width);
        Assert.False(UnityEngine.Screen.fullScreen);

        // Restarting and reopening Options shows that each slider and dropdown is restored from
        // the saved prefs.
        Program.Start();
        Program.Line("Options.ToggleOptions()");
        Assert.Equal(2f, Find<Slider>("SensitivitySlider").value);
        Assert.Equal(-20f, Find<Slider>("VolumeSlider").value);
        Assert.Equal(-10f, Find<Slider>("MusicSlider").value);
        Assert.Equal(0.4f, Find<Slider>("GrassSlider").value);
        Assert.Equal(2, Find<Dropdown>("QualityDropdown").value);
        Assert.Equal(0.3f, Find<Slider>("DrawSlider").value);
        Assert.Equal(0.4f, GameObject.FindObjectOfType<Terrain>().detailObjectDensity);
        Assert.DoesNotContain("OptionsTitle", Program.Line("Options.ToggleOptions()"));
        Assert.Null(GameObject.Find("OptionsPanel"));

        // A grass value of 0 must survive a restart and not be replaced by the first-launch
        // default.
        Program.Line("Options.SetGrass(0)");
        Program.Start();
        Assert.Equal(0f, PlayerPrefs.GetFloat("Grass"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("Sensitivity"));
    }

    [Fact]
    public void CreditsSwapWithTheMainMenuAndCloseOptions()
    {
        // Opening credits hides the main menu and also closes an open Options panel. Toggling
        // credits again brings back the menu only.
        Program.Line("Options.ToggleOptions()");
        Assert.Contains("CreditsTitle: Credits", Program.Line("Credits.ToggleCredits()"));
        Assert.Null(GameObject.Find("MainMenu"));
        Assert.Null(GameObject.Find("OptionsPanel"));
        Assert.Contains("TeamText: Colonist", Program.Line("Credits.ToggleCredits()"));
        Assert.Null(GameObject.Find("CreditsPanel"));
        Assert.Null(GameObject.Find("OptionsPanel"));
    }

    [Fact]
    public void StatsShowSavedCounts()
    {
        PlayerPrefs.SetInt("Kills", 7);
        PlayerPrefs.SetInt("MeleeKills", 2);
        PlayerPrefs.SetInt("Deaths", 3);
        PlayerPrefs.SetInt("Wins", 1);
        PlayerPrefs.SetInt("Losses", 4);
        // An empty script runs no commands and returns the current screen, which shows the stats
        // just stored.
        string screen = Program.Line("");
        foreach (string line in new[] { "Kills: 7", "MeleeKills: 2", "Deaths: 3", "Wins: 1", "Losses: 4" })
            Assert.Contains(line, screen);
    }
}
