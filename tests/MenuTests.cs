/*
 * End-to-end checks of the menu scene. Each test starts a Play from saved preferences given as
 * key=value strings and runs text commands. It then checks the Show lines, object fields read by
 * Field (a path such as Farm/Lock names a child object) and saved prefs read by Pref. Waits are
 * timed to land before or after the menu's fades and animations, so the numbers here follow the
 * game's durations. Some tests reach past the commands: they set Input.mousePressed or
 * Session.Data directly, or call Session.Execute to see whether the session still takes commands.
 */
using System.Globalization;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The start button stays at alpha 0 for at least three seconds and is fully shown by five,
    /// once the menu scene is up.
    /// </summary>
    [Fact]
    public void StartLoadsTheMenuWithOneGameManagerAndFadesInTheStartButton()
    {
        using Play play = new Play();
        Assert.Equal("0", play.Field("Start", "alpha"));
        play.Run("wait 3");
        Assert.Equal("0", play.Field("Start", "alpha"));
        play.Run("wait 2");
        Assert.Contains("scene: Menu", play.Show());
        Assert.Equal("1", play.Field("Start", "alpha"));
        Assert.Contains("QualityText: Quality: High (alpha 1)", play.Show());
        Assert.Equal("True", play.Field("MusicButton", "isbuttonPress"));
        // inspect lists objects one per line, and exactly one trimmed line may read GameManager.
        Assert.Single(play.Run("inspect GameManager").Split("\n"), l => l.Trim() == "GameManager");
    }

    [Fact]
    public void StartOpensTheTutorialTheFirstTimeAndTheMapSelectionOnceItWasSeen()
    {
        // A first run with no saved prefs sets TutorialInitated at Start and moves UIRoot to the
        // tutorial position (-1920, 270, 0).
        using (Play first = new Play())
        {
            first.Run("click Start", "wait 1");
            Assert.Equal("true", first.Pref("TutorialInitated"));
            Assert.Contains("Question: Tap anywhere (alpha 1)", first.Show());
            Assert.Equal("(-1920, 270, 0)", first.Field("UIRoot", "localPosition"));
        }
        using Play play = new Play("TutorialInitated=true");
        play.Run("click Start", "wait 2");
        Assert.Equal("(-1920, -810, 0)", play.Field("UIRoot", "localPosition"));
        Assert.InRange(float.Parse(play.Field("MapList", "alpha"), CultureInfo.InvariantCulture), 0.05f, 0.95f);
        play.Run("wait 5");
        Assert.Equal("1", play.Field("MapList", "alpha"));
        // HowToPlay brings back the tutorial position and prompt.
        play.Run("click HowToPlay", "wait 1");
        Assert.Equal("(-1920, 270, 0)", play.Field("UIRoot", "localPosition"));
        Assert.Contains("Question: Tap anywhere (alpha 1)", play.Show());
    }

    [Fact]
    public void TheTutorialRunsThreeRoundsThenOpensTheMapSelection()
    {
        using Play play = new Play();
        // A tap starts the first round. A wrong pick shows Oops, which has faded two seconds
        // later, and the right pick shows the line about the fish.
        play.Run("click Start", "wait 1", "tap", "wait 2");
        Assert.Contains("Question: Tap on the silly one!! (alpha 1)", play.Show());
        Assert.Equal("1", play.Field("Round1", "alpha"));
        play.Run("click Plain1");
        Assert.Contains("Answer: Oops!!! (alpha 1)", play.Show());
        play.Run("wait 2");
        Assert.Contains("Answer: Oops!!! (alpha 0)", play.Show());
        play.Run("click Silly1", "wait 1.2");
        Assert.Contains(play.Show(), l => l.StartsWith("Answer: The fish is wearing a hat"));
        play.Run("wait 2");
        Assert.Equal("1", play.Field("Round2", "alpha"));
        // The map button cannot be clicked while rounds remain.
        Assert.Equal("False", play.Field("TutorialMapButton", "interactable"));
        // Three seconds after round two and 3.5 after round three the closing message is up; one
        // second later the map button is shown and can be clicked.
        play.Run("click Silly2", "wait 3", "click Silly3", "wait 3.5");
        Assert.Contains("Question: Well Done!! Spot more silly ones in the world (alpha 1)", play.Show());
        play.Run("wait 1");
        Assert.Equal("1", play.Field("TutorialMapButton", "alpha"));
        Assert.Equal("True", play.Field("TutorialMapButton", "interactable"));
        play.Run("click TutorialMapButton", "wait 2");
        Assert.Equal("(-1920, -810, 0)", play.Field("UIRoot", "localPosition"));
    }

    [Fact]
    public void MapCardsShowTheirProgressUnlockAfterTheLockAnimationAndAnswerTheHover()
    {
        using Play play = new Play("TutorialInitated=true", "Fishing Boat=3", "Tree House=5");
        play.Run("click Start", "wait 5");
        Assert.Null(play.Pref("UnlockedMapIndex2"));
        Assert.Equal("1", play.Field("Farm/Lock", "alpha"));
        play.Run("wait 3");
        Assert.Equal("Farm", play.Pref("UnlockedMapIndex2"));
        Assert.Equal("0", play.Field("Farm/Lock", "alpha"));
        Assert.Equal("\"8\"", play.Field("Farm/Lock/Needed", "text"));
        // 3 of Fishing Boat's 5 gives a bar fill of 0.6, and Tree House shows 5 of 6.
        Assert.Equal("0.6", play.Field("Fishing Boat/Bar", "fillAmount"));
        Assert.Contains("Progress: 5/6 COMPLETED (alpha 1)", play.Show());
        Assert.Contains("TotalKookies: 8 (alpha 1)", play.Show());
        Assert.Equal("Play", play.Field("Farm/Mode", "sprite"));
        // Tree House, a time-mode map in the map tests, shows the Clock sprite.
        Assert.Equal("Clock", play.Field("Tree House/Mode", "sprite"));
        // Hovering shows the mode icon and lifts the name by 50 within half a second; leaving
        // reverses both.
        play.Run("hover Tree House", "wait 0.5");
        Assert.Equal("RGBA(1, 1, 1, 1)", play.Field("Tree House/Mode", "color"));
        Assert.Equal("(0, 50, 0)", play.Field("Tree House/Name", "localPosition"));
        play.Run("leave Tree House", "wait 0.5");
        Assert.Equal("RGBA(1, 1, 1, 0)", play.Field("Tree House/Mode", "color"));
        Assert.Equal("(0, 0, 0)", play.Field("Tree House/Name", "localPosition"));
    }

    [Fact]
    public void ACompletedCardStoresItsSteamAchievement()
    {
        using Play play = new Play("Farm=7");
        // Only a Farm count of 7 is saved, and the output of the three-second wait reports
        // ACH_Farm as stored.
        Assert.Contains("achievement stored: ACH_Farm", play.Run("wait 3"));
    }

    [Fact]
    public void TheMenuButtonPausesAndTheCloseButtonResumes()
    {
        using Play play = new Play();
        // The menu button pauses with timeScale 0 and shows the close button; closing sets it back
        // to 1 and hides the button.
        play.Run("click MenuButton");
        Assert.Contains("timeScale: 0", play.Show());
        Assert.Contains("CloseButton: active True", play.Run("inspect CloseButton"));
        play.Run("click CloseButton");
        Assert.Contains("timeScale: 1", play.Show());
        Assert.Contains("CloseButton: active False", play.Run("inspect CloseButton"));
    }

    [Fact]
    public void TheInvertButtonAndTheDarkModeTipSwitchTheDoodleMaterial()
    {
        using Play play = new Play();
        play.Run("wait 1");
        // After one second the material reads Invert_Colours=0, and each click flips it and saves
        // Invert as 1 or 0.
        Assert.Equal("[Doodle Invert_Colours=0]", play.Field("InvertButton", "doodleMaterials"));
        play.Run("click InvertButton");
        Assert.Equal("[Doodle Invert_Colours=1]", play.Field("InvertButton", "doodleMaterials"));
        Assert.Equal("1", play.Pref("Invert"));
        play.Run("click InvertButton");
        Assert.Equal("[Doodle Invert_Colours=0]", play.Field("InvertButton", "doodleMaterials"));
        Assert.Equal("0", play.Pref("Invert"));
        Assert.Contains("DarkModeText: Try dark mode 🤔? (alpha 1)", play.Show());
        // TryDarkMode turns inversion on and also sets the invert button's pressed state; 2.5
        // seconds later the tip shows its second text.
        play.Run("click TryDarkMode");
        Assert.Equal("[Doodle Invert_Colours=1]", play.Field("InvertButton", "doodleMaterials"));
        Assert.Equal("True", play.Field("InvertButton", "isbuttonPress"));
        play.Run("wait 2.5");
        Assert.Contains("DarkModeText: Access anytime in the settings (alpha 1)", play.Show());
    }

    [Fact]
    public void TheQualityButtonSwitchesBetweenLowAndHigh()
    {
        using Play play = new Play();
        // Starting from High, the first click gives Low at level 0 and the second gives High at
        // level 1.
        play.Run("wait 1", "click QualityButton");
        Assert.Contains("QualityText: Quality: Low (alpha 1)", play.Show());
        Assert.Equal("0", play.Field("QualityButton", "currentQualityLevel"));
        play.Run("click QualityButton");
        Assert.Contains("QualityText: Quality: High (alpha 1)", play.Show());
        Assert.Equal("1", play.Field("QualityButton", "currentQualityLevel"));
    }

    [Fact]
    public void TheMusicButtonMutesAndTheShuffleButtonPicksABackgroundClip()
    {
        using Play play = new Play();
        // Muting sets the mixer's Bg to -80 within 3.1 seconds of the click; unmuting brings it
        // back to -10 within 0.6 and keeps MenuMusic as the clip.
        play.Run("wait 2.5", "click MusicButton", "wait 3.1");
        Assert.Equal("Mixer Bg=-80", play.Field("GameManager", "audioMixer"));
        play.Run("click MusicButton", "wait 0.6");
        Assert.Equal("Mixer Bg=-10", play.Field("GameManager", "audioMixer"));
        Assert.Equal("MenuMusic", play.Field("GameManager", "audioClip"));
        play.Run("click ShuffleButton", "wait 2.5");
        // Shuffle picks one of three background clips, so any of them passes.
        Assert.Contains(play.Field("GameManager", "audioClip"), new[] { "Bg1", "Bg2", "Bg3" });
        Assert.Equal("True", play.Field("GameManager", "isPlaying"));
    }

    [Fact]
    public void ResetAsksThenDeletesEverySavedValueAndTheCardsShowZero()
    {
        using Play play = new Play("TutorialInitated=true", "Fishing Boat=3");
        play.Run("click Start", "wait 4", "click ResetButton", "wait 0.5");
        Assert.Contains("ResetPrompt: active True", play.Run("inspect ResetPrompt"));
        // No closes the prompt and keeps the saved count of 3.
        play.Run("click No", "wait 0.5");
        Assert.Contains("ResetPrompt: active False", play.Run("inspect ResetPrompt"));
        Assert.Equal("3", play.Pref("Fishing Boat"));
        play.Run("click ResetButton", "wait 0.5", "click Yes", "wait 0.6");
        // Once every saved value is gone, the prefs command prints only its own echoed line.
        Assert.Equal("> prefs", play.Run("prefs").Trim());
        Assert.Contains("ResetDone: Progress reset (alpha 1)", play.Show());
        play.Run("wait 2.5");
        Assert.Contains("ResetDone: Progress reset (alpha 0)", play.Show());
        // The cards then read zero: 0 of 5 and an empty bar.
        Assert.Contains("Progress: 0/5 COMPLETED (alpha 1)", play.Show());
        Assert.Equal("0", play.Field("Fishing Boat/Bar", "fillAmount"));
    }

    [Fact]
    public void EscapeAsksToQuitPausingUntilNoAndYesEndsTheRun()
    {
        using Play play = new Play();
        // Escape pauses and asks; QuitNo resumes and hides the prompt.
        play.Run("key escape");
        Assert.Contains("timeScale: 0", play.Show());
        Assert.Contains("ExitPrompt: active True", play.Run("inspect ExitPrompt"));
        play.Run("click QuitNo");
        Assert.Contains("timeScale: 1", play.Show());
        Assert.Contains("ExitPrompt: active False", play.Run("inspect ExitPrompt"));
        play.Run("key escape", "click QuitYes");
        // After QuitYes the session takes no more commands, so Execute returns false.
        Assert.False(play.Session.Execute("show"));
    }

    [Fact]
    public void AToggleButtonKeepsItsStateAndASpringButtonComesBack()
    {
        using Play play = new Play();
        // A toggle button keeps its pressed sprite and its label shifted down by 5 until it is
        // clicked again. A spring button such as No is back on its released sprite, offset and
        // black label once the click is over.
        play.Run("click MenuButton");
        Assert.Equal("MenuButtonPressed", play.Field("MenuButton", "sprite"));
        Assert.Equal("(0, -5)", play.Field("MenuButtonText", "offsetMax"));
        play.Run("click MenuButton");
        Assert.Equal("MenuButtonReleased", play.Field("MenuButton", "sprite"));
        Assert.Equal("(0, 0)", play.Field("MenuButtonText", "offsetMax"));
        play.Run("click ResetButton", "wait 0.5", "click No");
        Assert.Equal("NoReleased", play.Field("No", "sprite"));
        Assert.Equal("(0, 0)", play.Field("NoText", "offsetMax"));
        Assert.Equal("RGBA(0, 0, 0, 1)", play.Field("NoText", "color"));
    }

    [Fact]
    public void TheCursorFollowsTheMouseAndSwapsOnPressAndRelease()
    {
        using Play play = new Play();
        play.Run("click Start");
        Assert.Equal("(0, -2.31, 0)", play.Field("Cursor", "localPosition"));
        play.Run("hover QualityButton");
        Assert.Equal("(7.87, 0.46, 0)", play.Field("Cursor", "localPosition"));
        // No command stops between press and release: the press is held here for one frame.
        UnityEngine.Input.mousePressed = true;
        play.Run("wait 0.034");
        // The 0.034-second wait lets one frame see the held button, so the cursor shows the
        // pressed sprite; the tap then releases it.
        Assert.Equal("CursorPress", play.Field("Cursor", "sprite"));
        play.Run("tap");
        Assert.Equal("CursorRelease", play.Field("Cursor", "sprite"));
    }

    [Fact]
    public void ACardUnlocksOnlyWithinTheSavedTotalAndStaysUnlockedOnceSaved()
    {
        using Play play = new Play("TutorialInitated=true", "Fishing Boat=3", "Tree House=4", "UnlockedMapIndex3=Underwater");
        play.Run("click Start", "wait 1.5");
        Assert.Equal("0", play.Field("Underwater/Lock", "alpha"));
        play.Run("wait 7");
        Assert.Equal("Tree House", play.Pref("UnlockedMapIndex1"));
        Assert.Null(play.Pref("UnlockedMapIndex2"));
        Assert.Equal("1", play.Field("Farm/Lock", "alpha"));
        Assert.Equal("0", play.Field("Underwater/Lock", "alpha"));
    }

    [Fact]
    public void InTheDemoCardsPastTheDemoLevelsShowDemo()
    {
        using Play play = new Play();
        // Set on the session's data before the first wait, with no pref involved.
        play.Session.Data.isDemoVersion = true;
        play.Run("wait 2");
        // Farm shows its lock, while Underwater shows Demo instead and its Demo cover blocks
        // raycasts.
        Assert.Equal("0", play.Field("Farm/Demo", "alpha"));
        Assert.Equal("1", play.Field("Farm/Lock", "alpha"));
        Assert.Equal("1", play.Field("Underwater/Demo", "alpha"));
        Assert.Equal("0", play.Field("Underwater/Lock", "alpha"));
        Assert.Equal("True", play.Field("Underwater/Demo", "blocksRaycasts"));
    }

    [Fact]
    public void TheDarkModeSavedByOneRunIsAppliedByTheNextStart()
    {
        string invert;
        // The Invert pref saved by the first run becomes a starting pref of the second, which
        // applies it within a second.
        using (Play first = new Play())
        {
            first.Run("click InvertButton");
            invert = first.Pref("Invert");
        }
        using Play next = new Play("Invert=" + invert);
        next.Run("wait 1");
        Assert.Equal("[Doodle Invert_Colours=1]", next.Field("InvertButton", "doodleMaterials"));
        Assert.Equal("True", next.Field("InvertButton", "isbuttonPress"));
    }
}
