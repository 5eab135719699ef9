/*
 * End-to-end checks of the map scenes. Each test builds a Play from saved preferences given as
 * key=value strings and drives it with text commands through Run. It then asserts on the lines of
 * Show, on object fields read through Field (strings come back quoted, bools as True or False) and
 * on saved values read through Pref, which gives null for a missing key. Waits are chosen to land
 * before or after the game's timed steps. Open brings a fresh run from the title to a map's
 * objective screen, and the tests that start by tapping items use Play.InMap instead.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

public class MapTests
{
    /// <summary>From the start to the map's objective, before Ready.</summary>
    static Play Open(Play play, string map)
    {
        play.Run("click Start", "wait 2", "click " + map, "wait 3");
        return play;
    }

    /// <summary>
    /// Runs the whole command list the given number of times and joins every Run output into one
    /// string; the callers here use it only for its effect.
    /// </summary>
    static string Repeat(Play play, int times, params string[] commands)
    {
        return string.Concat(Enumerable.Range(0, times).Select(i => play.Run(commands)));
    }

    /// <summary>
    /// Each row saves its map under UnlockedMapIndex plus its index, for example
    /// UnlockedMapIndex1=Tree House for the second row, and names the mode and objective that map
    /// must set.
    /// </summary>
    [Theory]
    [InlineData("Fishing Boat", 0, "FreeMode", "Spot 5 silly ones in the world")]
    [InlineData("Tree House", 1, "TimeMode", "Spot 6 silly ones in 60 seconds")]
    public void ClickingAMapCardClosesTheShutterAndLoadsTheMapWithItsObjective(string map, int index, string mode, string objective)
    {
        using Play play = new Play("TutorialInitated=true", "UnlockedMapIndex" + index + "=" + map);
        play.Run("click Start", "wait 2", "click " + map);
        // Read straight after the click with no wait, so the shutter must already be closed before
        // the scene changes.
        Assert.Equal("False", play.Field("Shutter", "isShutterOpen"));
        play.Run("wait 3");
        List<string> show = play.Show();
        Assert.Contains("scene: " + map, show);
        Assert.Contains("ObjectiveText: " + objective + " (alpha 1)", show);
        // Field gives a string field in quotes, so FreeMode is compared as "FreeMode".
        Assert.Equal("\"" + mode + "\"", play.Field("GameManager", "gameMode"));
    }

    /// <summary>
    /// MouseTutorial=1 is the value the first-map tutorial test sees saved once that tutorial is
    /// done.
    /// </summary>
    [Fact]
    public void ReadyCountsDownOpensTheShutterZoomsOutAndStartsPlay()
    {
        using Play play = Open(new Play("TutorialInitated=true", "MouseTutorial=1", "UnlockedMapIndex1=Tree House"), "Tree House");
        play.Run("click Ready");
        // One wait per step: 3, 2, 1 and GO !! each show one second after the one before.
        foreach (string count in new[] { "3", "2", "1", "GO !!" })
        {
            play.Run("wait 1");
            Assert.Contains("Countdown: " + count + " (alpha 1)", play.Show());
        }
        // Right after GO the camera is still at size 2, and neither the shutter nor play has
        // started.
        Assert.Contains("camera: (0, 0, -10) size 2", play.Show());
        Assert.Equal("False", play.Field("Shutter", "isShutterOpen"));
        Assert.Equal("False", play.Field("GameManager", "isGameStarted"));
        play.Run("wait 2");
        // The camera line ends with the size, so the last space-separated word is parsed, with the
        // invariant culture so the decimal point always parses.
        float size = float.Parse(play.Show().First(l => l.StartsWith("camera: ")).Split(' ').Last(), CultureInfo.InvariantCulture);
        // Two seconds into the zoom the size must lie strictly between the start size 2 and the
        // end size 6, with 0.1 to spare on each side.
        Assert.InRange(size, 2.1f, 5.9f);
        play.Run("wait 2");
        List<string> show = play.Show();
        // Four seconds after GO the zoom has reached 6, and only then are the shutter open, the
        // game started and the clock shown.
        Assert.Contains("camera: (0, 0, -10) size 6", show);
        Assert.Equal("True", play.Field("Shutter", "isShutterOpen"));
        Assert.Equal("True", play.Field("GameManager", "isGameStarted"));
        Assert.Contains(show, l => l.StartsWith("ClockTime: ") && l.EndsWith("(alpha 1)"));
    }

    /// <summary>
    /// hintTutorialComplete=1 keeps the bulb tutorial out of the way, and with no MouseTutorial
    /// pref the first map shows the drag hint.
    /// </summary>
    [Fact]
    public void TheFirstMapEverShowsTheMouseTutorialUntilADragAndAScroll()
    {
        using Play play = Open(new Play("TutorialInitated=true", "hintTutorialComplete=1", "UnlockedMapIndex0=Fishing Boat"), "Fishing Boat");
        // Eight seconds cover the four one-second countdown steps plus the four-second zoom timed
        // in the Ready test.
        play.Run("click Ready", "wait 8");
        List<string> show = play.Show();
        Assert.Contains("DragText: Drag to look around (alpha 1)", show);
        Assert.Contains("ZoomText: Scroll to zoom (alpha 0)", show);
        play.Run("drag 150 0", "wait 2");
        show = play.Show();
        Assert.Contains("DragText: Drag to look around (alpha 0)", show);
        Assert.Contains("ZoomText: Scroll to zoom (alpha 1)", show);
        // The drag alone saves nothing; the pref appears only after the scroll as well.
        Assert.Null(play.Pref("MouseTutorial"));
        play.Run("scroll 1", "wait 1");
        Assert.Equal("1", play.Pref("MouseTutorial"));
        // inspect prints the object's active state, which is false once both steps are done.
        Assert.Contains("MouseTutorial: active False", play.Run("inspect MouseTutorial"));
    }

    [Fact]
    public void DragPansScrollAndPinchZoomAndADragFromUiDoesNothing()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        // From camera x 0 and size 6, a 150-pixel drag to the right moves the camera 1.67 units
        // left, and each scroll step of 1 or pinch step of 50 changes the size by 1.
        play.Run("drag 150 0", "wait 1");
        Assert.Contains("camera: (-1.67, 0, -10) size 6", play.Show());
        play.Run("scroll 1", "wait 1");
        Assert.Contains("camera: (-1.67, 0, -10) size 5", play.Show());
        play.Run("scroll -1", "wait 1");
        Assert.Contains("camera: (-1.67, 0, -10) size 6", play.Show());
        play.Run("pinch 50", "wait 1");
        Assert.Contains("camera: (-1.67, 0, -10) size 5", play.Show());
        play.Run("pinch -50", "wait 1");
        Assert.Contains("camera: (-1.67, 0, -10) size 6", play.Show());
        // With the pointer over the Hint button the drag starts on UI, so the camera stays where
        // it was.
        play.Run("hover Hint", "drag 300 0", "wait 1");
        Assert.Contains("camera: (-1.67, 0, -10) size 6", play.Show());
        // Fingers that spread and then come partly back zoom in, then out again.
        play.Run("pinch 50");
        // These touches go straight into Input.touches with phase Moved rather than through a
        // command. They sit 225 pixels apart on y 540, and the next wait lets the game read them.
        foreach (float x in new[] { 847.5f, 1072.5f })
        {
            UnityEngine.Input.touches.Add(new UnityEngine.Touch { position = new UnityEngine.Vector2(x, 540f), phase = UnityEngine.TouchPhase.Moved });
        }
        play.Run("wait 1");
        // Only the direction is checked: the size must end above 6.
        Assert.True(float.Parse(play.Show().First(l => l.StartsWith("camera: ")).Split(' ').Last(), CultureInfo.InvariantCulture) > 6f);
    }

    [Fact]
    public void TappingAnItemDuringPlayCountsItOnce()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        play.Run("tap Kooky1", "wait 2");
        // Count and bar must agree: 1 of 5 found gives a fill of 0.2.
        Assert.Contains("ItemCount: 1/5 (alpha 1)", play.Show());
        Assert.Equal("0.2", play.Field("ItemBar", "fillAmount"));
        // A second tap on the same item leaves the count at 1.
        play.Run("tap Kooky1", "wait 2");
        Assert.Contains("ItemCount: 1/5 (alpha 1)", play.Show());
    }

    [Fact]
    public void TheLastFindShowsTheResultsSavesTheBestAndNextGoesToTheMaps()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        play.Run("tap Kooky1", "tap Kooky2", "tap Kooky3", "tap Kooky4", "tap Kooky5", "wait 2");
        // Two seconds after the fifth find the results show but the score still reads 0/5; four
        // seconds later it has counted up to 5/5.
        Assert.Contains("Score: 0/5 (alpha 1)", play.Show());
        play.Run("wait 4");
        // The saved time is read back because it must appear in both the time-taken line and the
        // best-score line.
        string time = play.Pref("Fishing BoatTime");
        Assert.Equal("5", play.Pref("Fishing Boat"));
        List<string> show = play.Show();
        Assert.Contains("Score: 5/5 (alpha 1)", show);
        Assert.Contains("ScoreTitle: NEW HIGHSCORE (alpha 1)", show);
        Assert.Contains("TimeTaken: TIME TAKEN : " + time + " secs (alpha 1)", show);
        Assert.Contains("BestScore: BEST SCORE : 5 IN " + time + " SECS (alpha 1)", show);
        Assert.Equal("True", play.Field("ConfettiBlast", "isPlaying"));
        Assert.Equal("1", play.Field("NextButton", "alpha"));
        // Eight seconds cover the return to the menu, where the map list is fully shown.
        play.Run("click NextButton", "wait 8");
        Assert.Contains("scene: Menu", play.Show());
        Assert.Equal("1", play.Field("MapList", "alpha"));
    }

    [Fact]
    public void TimeModeCountsDownTicksAtTheEndAndEndsTheLevelAtZero()
    {
        using Play play = Play.InMap("Tree House", 1);
        // Time mode starts with the clock at 59; ten seconds after a tap it reads 48.
        Assert.Contains("ClockTime: 59 (alpha 1)", play.Show());
        play.Run("tap Kooky1", "wait 10");
        Assert.Contains("ClockTime: 48 (alpha 1)", play.Show());
        // No clip is set 28 seconds later, yet two seconds after that Tick is playing, so the tick
        // starts inside that two-second window.
        play.Run("wait 28");
        Assert.Equal("null", play.Field("Clock", "audioClip"));
        play.Run("wait 2");
        Assert.Equal("Tick", play.Field("Clock", "audioClip"));
        // Eighteen more seconds bring the clock to 0; the results, the stop and the ring all come
        // within the next 4.
        play.Run("wait 18");
        Assert.Contains("ClockTime: 0 (alpha 1)", play.Show());
        play.Run("wait 4");
        // One find out of the map's six.
        Assert.Contains("Score: 1/6 (alpha 1)", play.Show());
        Assert.Equal("False", play.Field("GameManager", "isGameStarted"));
        Assert.Equal("Ring", play.Field("Clock", "audioClip"));
    }

    [Fact]
    public void HoverShowsTheHintsClickSpendsOneAndNextHintCycles()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        // Two hints are saved before any hover, and the hover shows the count padded to two
        // digits, as 02.
        Assert.Equal("2", play.Pref("HintCount"));
        play.Run("hover Hint", "wait 1");
        Assert.Contains("HintCount: 02 (alpha 1)", play.Show());
        Assert.Equal("1", play.Field("HintContainer", "alpha"));
        // A click spends one hint at once, both on screen and in the saved pref, and shows a hint
        // naming a Fishing Boat item.
        play.Run("click Hint", "wait 1");
        Assert.Contains("HintCount: 01 (alpha 1)", play.Show());
        Assert.Equal("1", play.Pref("HintCount"));
        string first = play.Field("HintText", "text");
        Assert.StartsWith("\"Fishing Boat silly one ", first);
        // A second click shows a different hint; NextHint then steps back to the first and on to
        // the second, cycling through the hints already bought.
        play.Run("click Hint", "wait 1");
        string second = play.Field("HintText", "text");
        Assert.NotEqual(first, second);
        play.Run("click NextHint", "wait 1");
        Assert.Equal(first, play.Field("HintText", "text"));
        play.Run("click NextHint", "wait 1");
        Assert.Equal(second, play.Field("HintText", "text"));
        // After leaving, the container is still shown one second later and hidden five seconds
        // later.
        play.Run("leave Hint", "wait 1");
        Assert.Equal("1", play.Field("HintContainer", "alpha"));
        play.Run("wait 4");
        Assert.Equal("0", play.Field("HintContainer", "alpha"));
    }

    [Fact]
    public void TheTutorialBulbGivesAHintOnce()
    {
        using Play play = Open(new Play("TutorialInitated=true", "MouseTutorial=1", "UnlockedMapIndex0=Fishing Boat"), "Fishing Boat");
        play.Run("click Ready", "wait 8");
        Assert.Contains("BulbTip: Tap on the bulb (alpha 1)", play.Show());
        Assert.Equal("2", play.Pref("HintCount"));
        play.Run("tap BulbTutorial", "wait 2");
        Assert.Equal("3", play.Pref("HintCount"));
        Assert.Equal("1", play.Pref("hintTutorialComplete"));
        Assert.Contains("BulbTip: You have gained hint pts!!! (alpha 1)", play.Show());
        play.Run("wait 5");
        Assert.Contains("BulbTip: Keep an eye out for more bulbs with heart (alpha 1)", play.Show());
        play.Run("click RestartButton", "wait 3");
        Assert.Contains("BulbTutorial: active False", play.Run("inspect BulbTutorial"));
    }

    [Fact]
    public void TheBulbShowsAtAMarkerAndGivesAHint()
    {
        using Play play = new Play("TutorialInitated=true", "MouseTutorial=1", "hintTutorialComplete=1", "UnlockedMapIndex0=Fishing Boat");
        play.Run("seed 1");
        Open(play, "Fishing Boat").Run("click Ready", "wait 8");
        Assert.Contains("Bulb: active True, position (-12, -8, 0)", play.Run("inspect Bulb"));
        play.Run("tap Bulb", "wait 3");
        Assert.Equal("3", play.Pref("HintCount"));
    }

    [Fact]
    public void MapButtonSavesTheScoreAndRestartReloadsSavingNothing()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        play.Run("tap Kooky1", "wait 2", "click RestartButton", "wait 3");
        List<string> show = play.Show();
        Assert.Contains("scene: Fishing Boat", show);
        Assert.Contains("ObjectiveText: Spot 5 silly ones in the world (alpha 1)", show);
        Assert.Null(play.Pref("Fishing Boat"));
        play.Run("click Ready", "wait 8", "tap Kooky1", "tap Kooky2", "wait 2", "click MapButton", "wait 8");
        Assert.Equal("2", play.Pref("Fishing Boat"));
        Assert.InRange(int.Parse(play.Pref("Fishing BoatTime")), 2, 4);
        Assert.Contains("scene: Menu", play.Show());
        Assert.Equal("1", play.Field("MapList", "alpha"));
    }

    [Fact]
    public void NoHintIsSpentWithNoHintsLeftOrNoItemLeftToHintAt()
    {
        // With 0 saved hints a click shows Empty and spends nothing.
        using (Play play = Play.InMap("Fishing Boat", 0, "HintCount=0"))
        {
            play.Run("hover Hint", "click Hint", "wait 1");
            Assert.Contains("HintText: Empty (alpha 1)", play.Show());
            Assert.Equal("0", play.Pref("HintCount"));
        }
        // With 6 hints and 5 items, six clicks buy only 5 hints, one per item, so 6 − 5 = 1 is
        // left.
        using (Play play = Play.InMap("Fishing Boat", 0, "HintCount=6"))
        {
            Repeat(play, 6, "hover Hint", "click Hint", "wait 1");
            Assert.Contains("HintCount: 01 (alpha 1)", play.Show());
            Assert.Equal("1", play.Pref("HintCount"));
        }
    }

    [Fact]
    public void AFoundItemsHintLeavesBothListsAndTheShownHintMovesOn()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        play.Run("hover Hint", "click Hint", "click Hint", "wait 1");
        // The shown hint is read without its quotes so it can be compared with the list contents.
        string shown = play.Field("HintText", "text").Trim('"');
        // The hint's last character is taken as the item's number, so a hint ending in 3 makes the
        // test tap Kooky3.
        play.Run("tap Kooky" + shown.Last(), "hover Hint", "wait 1");
        // Both list fields are joined so one check proves the found item's hint is gone from each.
        Assert.DoesNotContain(shown, play.Field("HintContainer", "allHints") + play.Field("HintContainer", "activatedHints"));
        string other = play.Field("HintText", "text").Trim('"');
        Assert.StartsWith("Fishing Boat silly one ", other);
        Assert.NotEqual(shown, other);
        play.Run("tap Kooky" + other.Last(), "hover Hint", "wait 1");
        // Once the items of both bought hints are found, the hint text reads Empty.
        Assert.Contains("HintText: Empty (alpha 1)", play.Show());
    }

    [Fact]
    public void TheCameraStaysInsideTheBoundaryAndZoomStopsAtItsBounds()
    {
        using Play play = Play.InMap("Fishing Boat", 0);
        // A drag far to the right stops at x −9.33, the edge for size 6.
        play.Run("drag 3000 0", "wait 1");
        Assert.Contains("camera: (-9.33, 0, -10) size 6", play.Show());
        // Dragging back twice as far, and down, reaches the other edge at 9.33, with y stopping at
        // 6.
        play.Run("drag -6000 -3000", "wait 1");
        Assert.Contains("camera: (9.33, 6, -10) size 6", play.Show());
        // Six zoom-in steps from size 6 reach the minimum of 2 after four; the other two do
        // nothing.
        Repeat(play, 6, "scroll 1", "wait 0.5");
        Assert.Contains("camera: (9.33, 6, -10) size 2", play.Show());
        // Twelve zoom-out steps from 2 stop at 11 after nine. As the view grows, the camera is
        // pulled in from (9.33, 6) to (0.44, 1) to stay inside the boundary.
        Repeat(play, 12, "scroll -1", "wait 0.5");
        Assert.Contains("camera: (0.44, 1, -10) size 11", play.Show());
    }

    [Fact]
    public void FindsDoNotCountDuringTheMouseTutorialNorAfterADrag()
    {
        using Play play = Open(new Play("TutorialInitated=true", "hintTutorialComplete=1", "UnlockedMapIndex0=Fishing Boat"), "Fishing Boat");
        // During the mouse tutorial a tap on an item is not counted.
        play.Run("click Ready", "wait 8", "tap Kooky1", "wait 2");
        Assert.Contains("ItemCount: 0/5 (alpha 1)", play.Show());
        // After the drag and scroll end the tutorial, a press on Kooky1 that turns into a 10-pixel
        // drag is not counted either; the plain tap that follows is.
        play.Run("drag 150 0", "wait 1", "scroll 1", "wait 1", "hover Kooky1", "drag 10 0", "wait 2");
        Assert.Contains("ItemCount: 0/5 (alpha 1)", play.Show());
        play.Run("tap Kooky1", "wait 2");
        Assert.Contains("ItemCount: 1/5 (alpha 1)", play.Show());
    }
}
