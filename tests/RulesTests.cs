/*
 * Plays maps from start-up through Play sessions to check the game's rules: which find opens the
 * next map and its pop-up, when the music changes, the cursor flash, moving scenery, and how a
 * map's best count and time are saved. Results and Leave each build a fresh Play from given saved
 * values, play one map and read the saved prefs back. Each fact then compares runs that differ
 * only in those starting values, as Play removes its prefs file on dispose.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RulesTests
{
    /// <summary>ScoreTitle and the saved best (count, time) after a map is played out.</summary>
    static string[] Results(string map, int index, int finds, params string[] saved)
    {
        using Play play = Play.InMap(map, index, saved);
        // Taps Kooky1 through Kooky{finds} in order, so finds 0 taps none.
        for (int i = 1; i <= finds; i++)
        {
            play.Run("tap Kooky" + i);
        }
        // Waits long enough for the map to be played out before the score title is read.
        play.Run("wait 70");
        string title = play.Show().First(l => l.StartsWith("ScoreTitle: "));
        // 12 is the length of "ScoreTitle: ", so "ScoreTitle: NEW HIGHSCORE (alpha 1)" gives "NEW
        // HIGHSCORE"; Pref returns null for a key never saved.
        return new[] { title.Substring(12, title.IndexOf(" (alpha") - 12), play.Pref(map), play.Pref(map + "Time") };
    }

    /// <summary>The saved best (count, time) after 2 finds and a way out of the map.</summary>
    static string[] Leave(string button, params string[] saved)
    {
        using Play play = Play.InMap("Fishing Boat", 0, saved);
        play.Run("tap Kooky1", "tap Kooky2", "wait 3", "click MenuButton", "click " + button, "wait 3");
        // MapButton must reach the Menu scene, while any other button stays on Fishing Boat.
        Assert.Contains(button == "MapButton" ? "scene: Menu" : "scene: Fishing Boat", play.Show());
        return new[] { play.Pref("Fishing Boat"), play.Pref("Fishing BoatTime") };
    }

    [Fact]
    public void TheFindThatReachesTheNextUnlockShowsThePopUpUntilTheLastMap()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        // The first two finds give no pop-up and leave the panel hidden; the third both prints the
        // message and shows the panel.
        Assert.DoesNotContain("new map unlocked", play.Run("tap Kooky1", "wait 2", "tap Kooky2", "wait 2"));
        Assert.Contains("UnlockPanel: active False", play.Run("inspect UnlockPanel"));
        Assert.Contains("new map unlocked", play.Run("tap Kooky3", "wait 2"));
        Assert.Contains("UnlockPanel: active True", play.Run("inspect UnlockPanel"));
        // Six more seconds must be enough for the panel to hide itself again.
        play.Run("wait 6");
        Assert.Contains("UnlockPanel: active False", play.Run("inspect UnlockPanel"));

        using Play last = Play.InMap("Fishing Boat", 0, "UnlockedMapIndex13=Library");
        // Once index 13 is saved, three finds reach 3/5 without any pop-up.
        Assert.DoesNotContain("new map unlocked", last.Run("tap Kooky1", "wait 2", "tap Kooky2", "wait 2", "tap Kooky3", "wait 2"));
        Assert.Contains("ItemCount: 3/5 (alpha 1)", last.Show());
        Assert.Contains("UnlockPanel: active False", last.Run("inspect UnlockPanel"));

        using Play all = Play.InMap("Fishing Boat", 0, "Ski=9", "Swimming Pool=9", "Zoo=10", "Beach=10", "Dollhouse=11", "Carnival=11",
            "Airport=12", "Train Station=12", "Library=12");
        // With these saved counts on the other maps, even the first find shows no pop-up.
        Assert.DoesNotContain("new map unlocked", all.Run("tap Kooky1", "wait 2"));
    }

    [Fact]
    public void TheMenuPlaysItsClipAndAMapSwitchesItsMusicOnceTheCountdownStarts()
    {
        using Play play = new Play("TutorialInitated=true", "MouseTutorial=1", "UnlockedMapIndex0=Fishing Boat");
        play.Run("wait 3");
        Assert.Equal("MenuMusic", play.Field("GameManager", "audioClip"));
        play.Run("click Start", "wait 2", "click Fishing Boat", "wait 10");
        // Choosing a map and waiting 10 seconds still keeps the menu clip; only Ready swaps it for
        // one of the three map clips.
        Assert.Equal("MenuMusic", play.Field("GameManager", "audioClip"));
        play.Run("click Ready", "wait 8");
        Assert.Contains(play.Field("GameManager", "audioClip"), new[] { "Bg1", "Bg2", "Bg3" });
        Assert.Equal("True", play.Field("GameManager", "isPlaying"));
    }

    [Fact]
    public void TheCursorFlashesItsInvertSpriteWhenAFindReachesTheBar()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        play.Run("tap Kooky1");
        List<string> sprites = new List<string>();
        // 90 samples 0.034 s apart cover about 3 s; the flash must come after the first sample,
        // and the cursor must end on its release sprite.
        for (int i = 0; i < 90; i++)
        {
            sprites.Add(play.Field("Cursor", "sprite"));
            play.Run("wait 0.034");
        }
        int flash = sprites.IndexOf("CursorInvert");
        Assert.True(flash > 0);
        Assert.Equal("CursorRelease", sprites.Last());
    }

    [Fact]
    public void TheSceneryMoves()
    {
        using Play play = new Play("TutorialInitated=true", "MouseTutorial=1", "UnlockedMapIndex0=Fishing Boat");
        // seed 1 gives every run the same random motion.
        play.Run("seed 1", "click Start", "wait 2", "click Fishing Boat", "wait 3");
        string hub = play.Field("Hub", "localRotation");
        List<bool> flag = new List<bool>();
        List<string> cloud = new List<string>();
        for (int i = 0; i < 80; i++)
        {
            play.Run("wait 0.25");
            flag.Add(play.Run("inspect f1").Contains("f1: active True"));
            cloud.Add(play.Field("Cloud", "localPosition"));
        }
        Assert.NotEqual(hub, play.Field("Hub", "localRotation"));
        Assert.Equal("(0, 0, 0)", play.Field("Seat1", "localRotation"));
        Assert.Contains(true, flag);
        Assert.Contains(false, flag);
        // The cloud must leave (0, 10, 0) at some sample and be back there at a later one.
        int away = cloud.FindIndex(p => p != "(0, 10, 0)");
        Assert.True(away >= 0);
        Assert.Contains("(0, 10, 0)", cloud.Skip(away));
        Assert.Equal("False", play.Field("Leaves", "isPlaying"));
        // The leaves only start playing once the bush is hovered.
        play.Run("hover Bush");
        Assert.Equal("True", play.Field("Leaves", "isPlaying"));
    }

    [Fact]
    public void TheResultsKeepTheBestCountThenTheBestTime()
    {
        // A run with no saves sets t, the time the later runs compare against.
        string t = Results("Fishing Boat", 0, 5)[2];
        int s = int.Parse(t);
        Assert.Equal(new[] { "NEW HIGHSCORE", "5", t }, Results("Fishing Boat", 0, 5, "Fishing Boat=4", "Fishing BoatTime=0"));
        Assert.Equal(new[] { "NEW HIGHSCORE", "5", t }, Results("Fishing Boat", 0, 5, "Fishing Boat=5", "Fishing BoatTime=" + t));
        // A slower saved time (s+1) is replaced by t, while an equal one keeps t; both titles read
        // NEW HIGHSCORE.
        Assert.Equal(new[] { "NEW HIGHSCORE", "5", t }, Results("Fishing Boat", 0, 5, "Fishing Boat=5", "Fishing BoatTime=" + (s + 1)));
        // A faster saved time (s-1) is kept and the title falls back to KOOKIES FOUND.
        Assert.Equal(new[] { "KOOKIES FOUND", "5", (s - 1).ToString() }, Results("Fishing Boat", 0, 5, "Fishing Boat=5", "Fishing BoatTime=" + (s - 1)));
        // One find against a saved 2 keeps both 2 and 9.
        Assert.Equal(new[] { "KOOKIES FOUND", "2", "9" }, Results("Tree House", 1, 1, "Tree House=2", "Tree HouseTime=9"));
    }

    [Fact]
    public void LeavingByMapButtonSavesByTheSameRulesAndRestartSavesNothing()
    {
        string t = Leave("MapButton")[1];
        int s = int.Parse(t);
        Assert.Equal(new[] { "2", t }, Leave("MapButton", "Fishing Boat=1", "Fishing BoatTime=0"));
        Assert.Equal(new[] { "2", t }, Leave("MapButton", "Fishing Boat=2", "Fishing BoatTime=" + t));
        Assert.Equal(new[] { "2", (s - 1).ToString() }, Leave("MapButton", "Fishing Boat=2", "Fishing BoatTime=" + (s - 1)));
        Assert.Equal(new[] { "3", "99" }, Leave("MapButton", "Fishing Boat=3", "Fishing BoatTime=99"));
        // Restart saves neither key, so both Prefs are null.
        Assert.Equal(new string[] { null, null }, Leave("RestartButton"));
    }

    [Fact]
    public void ItemsAlreadySavedForThisMapDoNotCountAgainTowardTheUnlock()
    {
        using Play other = Play.InMap("Fishing Boat", 0, "Tree House=2");
        // A count saved for another map does not stop the first find from unlocking.
        Assert.Contains("new map unlocked", other.Run("tap Kooky1", "wait 2"));

        using Play same = Play.InMap("Fishing Boat", 0, "Fishing Boat=2");
        Assert.DoesNotContain("new map unlocked", same.Run("tap Kooky1", "wait 2", "tap Kooky2", "wait 2"));
        string log = same.Run("tap Kooky3", "wait 2", "tap Kooky4", "wait 2");
        // With 2 already saved here, the first two finds give no pop-up, and finds three and four
        // give exactly one.
        Assert.Single(log.Split('\n'), l => l.Contains("new map unlocked"));
    }
}
