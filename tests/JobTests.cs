// One test a job, through the example's scene and commands, then the rules the jobs rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests read and write static state such as GameManager, PlayerPrefs, Engine.Objects and
/// Debug.Lines, so the assembly attribute above makes them run one at a time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// A new game on its own saved preferences, given as key=value lines.
    /// </summary>
    static Game Start(params string[] prefs)
    {
        // A fresh temporary file per game gives each test its own preference store, so saved
        // values from one test never seed the start of another.
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, prefs);
        return new Game(file);
    }

    /// <summary>
    /// Each command runs in order against the same game and the outputs are joined, so one
    /// assertion can search a whole sequence. Concat enumerates the lazy Select at once, so every
    /// command has run before the result is returned.
    /// </summary>
    static string Do(Game game, params string[] commands) => string.Concat(commands.Select(game.Run));

    static Game Playing(params string[] prefs)
    {
        Game game = Start(prefs);
        // Waiting 2.1 seconds gets past the loading screen, which the first test shows giving way
        // to the select panel between 1.9 and 2.1 seconds. Only then does play start the selected
        // object.
        Do(game, "wait 2.1", "play");
        return game;
    }

    [Fact]
    public void StartReadsTheSavedStateAndOpensTheSelectPanelOnThePickPage()
    {
        // The saved IsSound=1 means sound off, which is why the off icon is active. GameLevel=12
        // unlocks objects up to 12, so Player13 shows locked. Page 1 starts at Player9, so a page
        // holds nine objects.
        Game g = Start("GameLevel=12", "SelectedPlayer=10", "ClickSay10=4", "IsSound=1");
        Assert.True(g.Manager.SoundOf.activeSelf);
        Assert.False(g.Manager.SoundOn.activeSelf);
        Assert.Contains("panels: Loading\n", g.Run("wait 1.9"));
        string shown = g.Run("wait 0.2");
        Assert.Contains("panels: Select\n", shown);
        Assert.Contains("page 1: Player9 bar 0, Player10 checked bar 0.22, Player11 bar 0, Player12 bar 0, Player13 locked", shown);
    }

    [Fact]
    public void SelectPagesShowLocksTheCheckAndBarsAndRefuseLockedObjects()
    {
        // With six saved clicks, Player0 shows bar 0.5. At level 1, Player2 is the first locked
        // object, and page 1 begins locked.
        Game g = Start("GameLevel=1", "ClickSay0=6");
        Assert.Contains("page 0: Player0 checked bar 0.5, Player1 bar 0, Player2 locked", g.Run("wait 2.1"));
        Assert.Contains("page 1: Player9 locked", g.Run("next"));
        Assert.Contains("page 0: Player0", g.Run("previous"));
        Assert.Contains("Player0 bar 0.5, Player1 checked bar 0, Player2 locked", Do(g, "select 1", "select 2"));
        // Playing Player1 for two taps and returning to the menu stores its bar, while Player0
        // keeps the 0.5 it had.
        Assert.Contains("Player0 bar 0.5, Player1 checked bar 0.11,", Do(g, "play", "tap", "tap", "menu"));
    }

    [Fact]
    public void PlaySavesTheOldObjectAndRestoresTheNewOnesCrackStageZoomAndTools()
    {
        Game g = Playing("GameLevel=2", "ClickSay2=9");
        // Three taps on object 0, then switching to object 2, must write ClickSay0=3 when play
        // starts. Object 2's saved nine clicks restore it at crack stage 2, with its own zoom and
        // tool buttons.
        Do(g, "tap", "tap", "tap", "menu", "select 2");
        string shown = g.Run("play");
        Assert.Equal(3, PlayerPrefs.GetInt("ClickSay0"));
        Assert.Contains("panels: Top\n", shown);
        Assert.Contains("Object2 crack stage 2", shown);
        Assert.Contains("camera size 6", shown);
        Assert.Equal(new[] { true, true, false, true }, g.Manager.btnTools.Select(b => b.enabled));
    }

    [Fact]
    public void TapsCrackTheObjectAndTheBreakUnlocksTheNextAndReopensThePanel()
    {
        Game g = Playing();
        string tap = g.Run("tap");
        // One tap out of the twelve that break object 0 gives 1/12, shown as 8.33 percent and bar
        // 0.08.
        Assert.Contains("%  8.33 bar 0.08", tap);
        Assert.Contains("  sound Object0\n  Object0 trigger Click", tap);
        Assert.Contains(Engine.Objects, o => o.name == "TapEffect" && o.activeInHierarchy);
        string crack = g.Run("tap");
        Assert.Contains("  sound Crack", crack);
        Assert.Contains("Object0 crack stage 1", crack);
        // Two taps plus ten more make twelve, the break count of object 0. The break then shows
        // after 0.5 seconds and raises GameLevel from 0 to 1.
        Do(g, Enumerable.Repeat("tap", 10).ToArray());
        Assert.Contains("Object0 broke", g.Run("wait 0.5"));
        Assert.Equal(1, PlayerPrefs.GetInt("GameLevel"));
        Assert.Contains("panels: Top\n", g.Run("wait 1.4"));
        Assert.Contains("Player1 bar 0", g.Run("wait 0.1"));
    }

    [Fact]
    public void ObjectSeventeenBreaksTheBrigWayAndThePanelWaitsFiveSeconds()
    {
        // With 23 saved clicks, a single tap is enough to break object 17.
        Game g = Playing("GameLevel=17", "SelectedPlayer=17", "ClickSay17=23");
        Assert.Contains("Object17 trigger BirgClick", g.Run("tap"));
        Assert.Contains("Object17 broke", g.Run("wait 2"));
        Assert.True(GameManager.CurrentPlayer.GetComponent<ObjectManager>().FlareObj.activeSelf);
        Assert.Equal(18, PlayerPrefs.GetInt("GameLevel"));
        // The break came at 2 seconds, and 2.9 more seconds still show no select panel. The next
        // 0.1 seconds reach the five-second wait.
        Assert.DoesNotContain("Select", g.Run("wait 2.9"));
        Assert.Contains("panels: Select", g.Run("wait 0.1"));
    }

    [Fact]
    public void BreakingAnOlderObjectUnlocksNothing()
    {
        // Object 0 breaks on one tap because eleven clicks are saved. Since the level is already
        // 3, nothing unlocks, but the object's saved clicks go back to zero.
        Game g = Playing("GameLevel=3", "ClickSay0=11");
        Do(g, "tap", "wait 0.5");
        Assert.Equal(3, GameManager.GameLevel);
        Assert.Equal(0, PlayerPrefs.GetInt("ClickSay0"));
    }

    [Fact]
    public void ToolHitsAddItsKatThenItClosesAndCoolsDown()
    {
        Game g = Playing();
        // Tool 0 is not usable at this point, and the command reports that rather than failing.
        Assert.Contains("tool 0: no such button shown and enabled", Do(g, "tools", "tool 0"));
        Assert.Contains("Tool1 in use", g.Run("tool 1"));
        Assert.False(g.Manager.PanelTools.activeSelf);
        string hit = g.Run("tap");
        // One tap with tool 1 counts three clicks instead of one.
        Assert.Equal(3, GameManager.ClickSay);
        Assert.Contains("Tool1 trigger Hit", hit);
        Assert.Contains("particles Sparks", hit);
        Assert.Contains("sound Tool1", hit);
        // After 5 seconds the tool closes and its button shows the sand glass. Ten more seconds
        // end the cooldown, and two Roll triggers are expected across those two phases.
        string closed = g.Run("wait 5");
        Assert.Contains("sand glass", closed);
        Assert.True(GameManager.STtool == null);
        string cooled = g.Run("wait 10");
        Assert.Contains("tools button", cooled);
        Assert.Equal(2, (closed + cooled).Split("trigger Roll").Length - 1);
    }

    [Fact]
    public void FlameAddsAClickEveryThreeTenthsWhileHeldAndStopsOnRelease()
    {
        Game g = Playing();
        // Holding the flame for 1 second counts three clicks, one at each 0.3-second step.
        Do(g, "tools", "tool 3", "hold", "wait 1");
        Assert.Equal(3, GameManager.ClickSay);
        Assert.Contains("particles stop Sparks", Do(g, "release", "wait 0.3"));
        int clicks = GameManager.ClickSay;
        Do(g, "wait 1");
        Assert.Equal(clicks, GameManager.ClickSay);
    }

    [Fact]
    public void FlameStopsWhenTheObjectBreaks()
    {
        // Eleven saved clicks mean the first flame click breaks the object, which turns burning
        // off. The count stays at zero afterwards, so holding adds nothing once the object is
        // broken.
        Game g = Playing("ClickSay0=11");
        Assert.Contains("Object0 Burn False", Do(g, "tools", "tool 3", "hold", "wait 1"));
        Do(g, "wait 1");
        Assert.Equal(0, GameManager.ClickSay);
    }

    [Fact]
    public void SoundOffSwapsTheIconsIsSavedAndSilencesEverySound()
    {
        Game g = Playing();
        g.Run("sound");
        Assert.True(g.Manager.SoundOf.activeSelf);
        Assert.False(g.Manager.SoundOn.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("IsSound"));
        // With sound off, no output line starts with the sound marker, across taps, tool use and
        // the menu.
        Assert.DoesNotContain("  sound", Do(g, "tap", "tap", "tools", "tool 1", "tap", "menu"));
        Assert.Contains("  sound GameManager", g.Run("sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsSound"));
    }

    [Fact]
    public void ExitPanelTogglesAndItsQuitSavesProgress()
    {
        Game g = Playing();
        Do(g, "tap", "exit");
        Assert.True(g.Manager.ExitPanel.activeSelf);
        // The second exit closes the panel, so the following quit does nothing. Quitting only
        // works while the panel is open, and doing so saves the one tap made earlier.
        Do(g, "exit", "quit");
        Assert.False(g.Manager.ExitPanel.activeSelf);
        Assert.False(Application.IsQuit);
        Do(g, "exit", "quit");
        Assert.True(Application.IsQuit);
        Assert.Equal(1, PlayerPrefs.GetInt("ClickSay0"));
    }

    [Fact]
    public void BackClosesTheExitPanelThenTheToolsElseTogglesTheSelectPanel()
    {
        Game g = Playing();
        // Back first closes the exit panel, then the tools panel. With neither open, it toggles
        // the select panel.
        Do(g, "tools", "exit", "back");
        Assert.False(g.Manager.ExitPanel.activeSelf);
        Assert.True(g.Manager.PanelTools.activeSelf);
        Do(g, "back");
        Assert.False(g.Manager.PanelTools.activeSelf);
        Assert.False(g.Manager.PanelSelect.activeSelf);
        Do(g, "back");
        Assert.True(g.Manager.PanelSelect.activeSelf);
        Do(g, "back");
        Assert.False(g.Manager.PanelSelect.activeSelf);
    }

    [Fact]
    public void PauseSavesProgress()
    {
        Do(Playing(), "tap", "tap", "pause");
        Assert.Equal(2, PlayerPrefs.GetInt("ClickSay0"));
    }

    [Fact]
    public void ProgressAndTheSoundChoiceSurviveARestart()
    {
        Game g = Start("GameLevel=1");
        Do(g, "wait 2.1", "select 1", "play", "tap", "tap", "sound", "exit", "quit");
        // The second game reads the file the first one saved to, standing in for a restart.
        Do(new Game(PlayerPrefs.FilePath), "wait 2.1");
        Assert.Equal(1, GameManager.SelectedPlayer);
        Assert.Equal(2, GameManager.ClickSay);
        Assert.Equal(1, GameManager.GameLevel);
        Assert.False(GameManager.IsSound);
    }

    [Fact]
    public void CameraZoomsWithinTheObjectsLimitsPansWithinTheBoxAndDrifts()
    {
        Game g = Playing();
        Camera cam = Camera.main;
        // Pinches move the size in steps but stop at 2 and 8. A drag of 100,50 moves the camera to
        // 1,0.5. A very large drag stops at 5.5,-8.
        Assert.Contains("camera size 3 ", g.Run("pinch 20"));
        Assert.Contains("camera size 2 ", g.Run("pinch 300"));
        Assert.Contains("camera size 8 ", g.Run("pinch -300"));
        Assert.Contains("at 1,0.5,", g.Run("drag 100 50"));
        Assert.Contains("at 5.5,-8,", g.Run("drag 1000 -2000"));
        Color before = cam.backgroundColor;
        // One second of waiting is enough for the background colour to drift.
        g.Run("wait 1");
        Assert.NotEqual(before, cam.backgroundColor);
        Vector3 scale = cam.GetComponent<CameraScript>().BackGround.transform.localScale;
        Assert.Equal((4.5f, 8f), (scale.x, scale.y));
    }

    [Fact]
    public void FragmentsShrinkFadeTurnToTriggersAndPopOffFract()
    {
        Game g = Playing("ClickSay0=11");
        // The saved clicks make this tap break object 0. After 0.5 seconds the first fragment has
        // shrunk and faded but is still solid.
        Do(g, "tap", "wait 0.5");
        GameObject piece = GameManager.CurrentPlayer.GetComponent<ObjectManager>().Fract.transform.GetChild(0).gameObject;
        float scale = piece.transform.localScale.x;
        Assert.True(scale < 1);
        Assert.True(piece.GetComponent<SpriteRenderer>().color.a < 1);
        Assert.False(piece.GetComponent<PolygonCollider2D>().isTrigger);
        g.Run("wait 0.5");
        Assert.True(piece.GetComponent<PolygonCollider2D>().isTrigger);
        Assert.True(piece.transform.localScale.x < scale);
        Debug.Lines.Clear();
        // Hitting an object named Floor logs nothing, while hitting one named Fract logs a single
        // force line.
        piece.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = new GameObject("Floor") });
        Assert.Empty(Debug.Lines);
        piece.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = new GameObject("Fract") });
        Assert.StartsWith("Fragment0 force", Assert.Single(Debug.Lines));
    }

    [Fact]
    public void AdsShowTheBannerAndAnInterstitialEveryOneToTwoAndAHalfMinutes()
    {
        Game g = Start();
        // Nothing is shown by 59 seconds. By 150 seconds one interstitial has been shown and the
        // next one loaded.
        string start = g.Show() + g.Run("wait 1");
        Assert.Contains("ad: initialized for app", start);
        Assert.Contains("ad: banner YOUR_BANNER_AD_UNIT_ID shown at Bottom", start);
        Assert.Contains("ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", start);
        Assert.DoesNotContain("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown", g.Run("wait 58"));
        Assert.Contains("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown\n  ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", g.Run("wait 91"));
    }

    [Fact]
    public void PrivacyOpensItsPage()
    {
        // The privacy command is checked only through the open line it writes.
        Assert.Contains("open http://apps.example/?page_id=35", Start().Run("privacy"));
    }

    [Fact]
    public void ToolAnimationEventsMakeTheFragments()
    {
        Game g = Playing();
        Do(g, "tools", "tool 1");
        int before = Engine.Objects.Count(o => o.name == "Fract");
        // The Break event adds one Fract at once. The destroying event adds its Fract only after
        // between 0.5 and 0.6 seconds.
        GameManager.STtool.SendMessage("Break");
        Assert.Equal(before + 1, Engine.Objects.Count(o => o.name == "Fract"));
        GameManager.STtool.SendMessage("_LiteralBreakDest");
        g.Run("wait 0.5");
        Assert.Equal(before + 1, Engine.Objects.Count(o => o.name == "Fract"));
        g.Run("wait 0.1");
        Assert.Equal(before + 2, Engine.Objects.Count(o => o.name == "Fract"));
    }
}
