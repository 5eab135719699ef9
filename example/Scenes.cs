// The scenes and prefabs the engine would load from its assets, built in code: the map data asset,
// the GameManager prefab, the Menu scene and one scene per map. Art and audio are blank
// placeholders. Fields are wired by name, as the scene files would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The example's stand-in for the engine's EventTrigger: carries pointer enter and exit to the
/// methods the scene wires.
/// </summary>
public class PointerRelay : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Listeners are added by Scenes after construction. Session.Hover reaches these events through
    /// the handler found by walking up from the hit element.
    /// </summary>
    public UnityEvent onEnter = new UnityEvent();
    public UnityEvent onExit = new UnityEvent();

    public void OnPointerEnter(PointerEventData eventData)
    {
        onEnter.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        onExit.Invoke();
    }
}

/// <summary>
/// The example's stand-in for an animation clip with an event at its end: once the Animator is
/// enabled and the clip's length has played, the event is raised.
/// </summary>
public class AnimationEventRelay : MonoBehaviour
{
    /// <summary>
    /// The clip's length in seconds. played counts time only while the object's Animator is
    /// enabled.
    /// </summary>
    public float clipLength;
    public UnityEvent onClipEnd = new UnityEvent();
    float played;

    void Update()
    {
        // The event fires once, on the update where played first reaches clipLength. After that,
        // played stays at or above clipLength, so it never fires again. With a length of 1 and
        // 1/30 s frames, it fires after about thirty enabled updates.
        if (played < clipLength && GetComponent<Animator>().enabled)
        {
            played += Time.deltaTime;
            if (played >= clipLength)
            {
                onClipEnd.Invoke();
            }
        }
    }
}

/// <summary>
/// Builds every scene object in code. Fields are wired by name with Wire, and positions and sizes
/// are in screen pixels relative to each canvas.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The size of each map card's Open button and of its Lock and Demo covers. Because the covers
    /// are created later at the same size, HitUi returns them instead of Open whenever their
    /// CanvasGroups block raycasts.
    /// </summary>
    static readonly Vector2 CardSize = new Vector2(300f, 200f);
    /// <summary>
    /// Built once in Register and wired into every map scene that is built, so all maps share these
    /// objects.
    /// </summary>
    static GameObject blackHole;
    static GameObject leaves;

    /// <summary>src/Data.json, loaded into the MapKookyItemData asset named "Data".</summary>
    public static MapKookyItemData LoadData()
    {
        // Creates a fresh asset named "Data". Only doodleMapData is taken from the deserialized
        // copy.
        MapKookyItemData data = ScriptableObject.CreateInstance<MapKookyItemData>();
        data.name = "Data";
        // IncludeFields lets the JSON fill public fields, and the enum converter reads enum values
        // written as their names.
        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        options.Converters.Add(new JsonStringEnumConverter());
        // Data.json is read from the application's base directory, not the working directory.
        string json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data.json"));
        data.doodleMapData = JsonSerializer.Deserialize<MapKookyItemData>(json, options).doodleMapData;
        for (int i = 0; i < data.doodleMapData.Count; i++)
        {
            DoodleMaps map = data.doodleMapData[i];
            // Each map gets a 1x1 sprite named after the map. The entry is written back into the
            // list so the change holds even if DoodleMaps is a value type.
            map.mapSprite = new Sprite(map.mapName, Vector2.one);
            data.doodleMapData[i] = map;
        }
        return data;
    }

    /// <summary>Registers the scenes in build order: Menu, then one per map.</summary>
    public static void Register(MapKookyItemData data)
    {
        // The flag brackets the objects built once for the whole run: the GameManager tree,
        // BlackHole with its Trail, and Leaves. Scene builders are registered only after it is
        // cleared.
        Engine.BuildingPrefab = true;
        GameObject gameManager = BuildGameManager(data);
        blackHole = Make("BlackHole", null, typeof(ParticleSystem));
        GameObject trail = Make("Trail", blackHole.transform, typeof(SpriteRenderer), typeof(TrailRenderer));
        trail.GetComponent<SpriteRenderer>().sprite = Art("BlackHole");
        leaves = Make("Leaves", null, typeof(ParticleSystem));
        Engine.BuildingPrefab = false;

        // Scenes are registered as builders, not as built objects. Menu is registered first,
        // followed by the maps in data order, so a scene's objects are made only when its builder
        // is called.
        Engine.AddScene("Menu", () => BuildMenu(data, gameManager));
        for (int i = 0; i < data.doodleMapData.Count; i++)
        {
            // map is declared inside the loop, so each builder captures its own entry rather than
            // the last one.
            DoodleMaps map = data.doodleMapData[i];
            Engine.AddScene(map.mapName, () => BuildMap(data, map));
        }
    }

    static GameObject BuildGameManager(MapKookyItemData data)
    {
        // One root carries the game-wide managers. Each UI element made below is wired into the
        // managers' fields by name.
        GameObject root = Make("GameManager", null, typeof(AudioSource));
        GameManager manager = root.AddComponent<GameManager>();
        SoundManager sound = root.AddComponent<SoundManager>();
        CursorModifier cursor = root.AddComponent<CursorModifier>();
        DoodleSceneManager sceneManager = root.AddComponent<DoodleSceneManager>();
        Wire(root.AddComponent<SteamAchievements>(), ("mapKookyItemData", data));
        GameObject cursorObject = Make("Cursor", root.transform, typeof(SpriteRenderer));
        Wire(cursor, ("cursorSpriteRenderer", cursorObject.GetComponent<SpriteRenderer>()), ("cursorPress", Art("CursorPress")),
            ("cursorRelease", Art("CursorRelease")), ("cursorInvert", Art("CursorInvert")));

        // The canvas is centred on a 1920x1080 screen, so its children's local positions are
        // offsets from the screen centre. For example, Ready at (0, -300) lies at (960, 240) in
        // the screen pixels that HitUi compares.
        GameObject canvas = Ui("Canvas", root.transform, 960f, 540f, 1920f, 1080f, typeof(Canvas));
        Transform c = canvas.transform;

        // Zero-size containers like ItemsFound are never hit by HitUi, so they never block clicks
        // on the elements under them.
        GameObject itemsFound = Ui("ItemsFound", c, 0f, 0f, 0f, 0f, typeof(CanvasGroup));
        TextMeshProUGUI itemCount = Text("ItemCount", itemsFound.transform, "");
        GameObject itemBar = Ui("ItemBar", itemsFound.transform, 0f, 0f, 0f, 0f, typeof(Image));
        // Setting the world position after Ui has placed it overrides the local placement.
        itemBar.transform.position = new Vector3(8f, 4f, 0f);

        GameObject clock = Ui("Clock", c, -700f, 450f, 0f, 0f, typeof(CanvasGroup), typeof(AudioSource));
        Timer timer = clock.AddComponent<Timer>();
        Wire(timer, ("clockFill", Ui("ClockFill", clock.transform, 0f, 0f, 0f, 0f, typeof(Image)).GetComponent<Image>()),
            ("clockTime", Text("ClockTime", clock.transform, "")), ("tickSound", new AudioClip("Tick")), ("ringSound", new AudioClip("Ring")));
        GameObject clockIcon = Ui("ClockIcon", c, -700f, 450f, 0f, 0f, typeof(Image));

        GameObject objective = Ui("Objective", c, 0f, 0f, 0f, 0f, typeof(CanvasGroup));
        TextMeshProUGUI objectiveText = Text("ObjectiveText", objective.transform, "");
        // The Ready button starts the GameManager's countdown.
        OnClick(Button("Ready", objective.transform, 0f, -300f, 300f, 100f), manager.StartCountdown);
        TextMeshProUGUI countdown = Text("Countdown", c, "");
        countdown.gameObject.AddComponent<AudioSource>();

        GameObject closed = Ui("ShutterClosed", c, 850f, -100f, 0f, 0f);
        // CloseButton sits directly on the canvas, outside the shutter. It toggles the same menu
        // as MenuButton.
        GameObject closeButton = Button("CloseButton", c, -850f, -450f, 150f, 80f);
        GameObject shutter = Ui("Shutter", c, 850f, 0f, 0f, 0f, typeof(AudioSource));
        MenuHandler menu = shutter.AddComponent<MenuHandler>();
        OnClick(closeButton, menu.ToggleMenu);
        Transform s = shutter.transform;
        // Shutter buttons all sit at local x 0, 100 px apart from y 450 down to -250. At 80 px
        // tall, none of them overlap. The shutter itself is at (850, 0), near the right edge.
        GameObject menuButton = Toggle("MenuButton", s, 450f, "Menu");
        OnClick(menuButton, menu.ToggleMenu);
        Wire(menu, ("shutterRect", shutter.GetComponent<RectTransform>()), ("shutterExpandoffset", -100f),
            ("shutterCloseRect", closed.GetComponent<RectTransform>()), ("closeButton", closeButton),
            ("basicButtonAnim", menuButton.GetComponent<BasicButtonAnimator>()));
        GameObject mapButton = Button("MapButton", s, 0f, 350f, 150f, 80f);
        OnClick(mapButton, () => sceneManager.LoadSceneByName("Menu"));
        GameObject restartButton = Button("RestartButton", s, 0f, 250f, 150f, 80f);
        OnClick(restartButton, sceneManager.RestartCurrentLevel);
        GameObject invertButton = Toggle("InvertButton", s, 150f, "Invert");
        InvertGameColors invert = invertButton.AddComponent<InvertGameColors>();
        Wire(invert, ("doodleMaterials", new List<Material> { new Material("Doodle") }));
        OnClick(invertButton, invert.InvertColours);
        // The tip sits 200 px left of the Invert button at the same height. Its TryDarkMode button
        // calls DarkModeTutorial.InvertPressed.
        GameObject darkModeTip = Ui("DarkModeTip", s, -200f, 150f, 0f, 0f, typeof(CanvasGroup));
        DarkModeTutorial darkMode = darkModeTip.AddComponent<DarkModeTutorial>();
        Wire(darkMode, ("darkModeTextInfo", Text("DarkModeText", darkModeTip.transform, "")), ("cg", darkModeTip.GetComponent<CanvasGroup>()));
        OnClick(Button("TryDarkMode", darkModeTip.transform, 0f, 0f, 150f, 80f), darkMode.InvertPressed);
        GameObject qualityButton = Button("QualityButton", s, 0f, 50f, 150f, 80f);
        GameQualitySettings quality = qualityButton.AddComponent<GameQualitySettings>();
        Wire(quality, ("buttonName", Text("QualityText", qualityButton.transform, "")));
        OnClick(qualityButton, quality.ChangeQualityLevels);
        GameObject musicButton = Toggle("MusicButton", s, -50f, "Music");
        OnClick(musicButton, sound.MuteBgMusic);
        OnClick(Button("ShuffleButton", s, 0f, -150f, 150f, 80f), sound.PlayRandomBG);
        GameObject resetButton = Button("ResetButton", s, 0f, -250f, 150f, 80f);
        // ResetData has no size and holds the prompt and the ResetDone text. The prompt's
        // CanvasGroup is wired so ResetGameData can show and hide it.
        GameObject resetData = Ui("ResetData", s, 0f, 0f, 0f, 0f);
        ResetGameData reset = resetData.AddComponent<ResetGameData>();
        OnClick(resetButton, reset.ShowPromptResetData);
        GameObject prompt = Ui("ResetPrompt", resetData.transform, 0f, -350f, 0f, 0f, typeof(CanvasGroup));
        // Yes and No are 150 px wide at x -100 and 100, so they span -175 to -25 and 25 to 175 and
        // never overlap.
        GameObject yes = Spring("Yes", prompt.transform, -100f);
        GameObject no = Spring("No", prompt.transform, 100f);
        OnClick(yes, reset.ResetPlayerPrefData);
        OnClick(no, reset.HidePrompt);
        Wire(reset, ("promptCanvasGroup", prompt.GetComponent<CanvasGroup>()), ("confirmationText", Text("ResetDone", resetData.transform, "Progress reset")),
            ("yesButton", yes), ("noButton", no));

        GameObject gameOver = Ui("GameOver", c, 0f, 0f, 0f, 0f, typeof(CanvasGroup), typeof(AudioSource));
        Transform g = gameOver.transform;
        TextMeshProUGUI score = Text("Score", g, "");
        TextMeshProUGUI scoreTitle = Text("ScoreTitle", g, "");
        TextMeshProUGUI timeTaken = Text("TimeTaken", g, "");
        TextMeshProUGUI bestScore = Text("BestScore", g, "");
        TextMeshProUGUI bestScore2 = Text("BestScore2", g, "");
        GameObject nextButton = Button("NextButton", g, 0f, -470f, 300f, 80f);
        // This CanvasGroup is wired as nextButtonCanvasGrp. Its interactable flag decides whether
        // Session's click fires the Next button.
        nextButton.AddComponent<CanvasGroup>();
        OnClick(nextButton, () => sceneManager.LoadSceneByName("Menu"));
        GameObject confettiBlast = Make("ConfettiBlast", g, typeof(ParticleSystem));
        GameObject confettiFall = Make("ConfettiFall", g, typeof(ParticleSystem));
        GameObject balloons = Make("Balloons", g, typeof(ParticleSystem));
        GameObject characters = Ui("Characters", g, 0f, 0f, 0f, 0f);
        // The three character images start inactive, so Show and HitUi skip them.
        for (int i = 1; i <= 3; i++)
        {
            Ui("Character" + i, characters.transform, 0f, 0f, 0f, 0f, typeof(Image)).SetActive(false);
        }

        GameObject popUp = Ui("UnlockPopUp", c, 0f, 0f, 0f, 0f, typeof(AudioSource));
        GameObject panel = Ui("UnlockPanel", popUp.transform, 0f, 400f, 0f, 0f);
        GameObject unlockLock = Ui("UnlockLock", panel.transform, 0f, 0f, 0f, 0f, typeof(Image), typeof(Animator));
        GameObject unlockIcon = Ui("UnlockMapIcon", panel.transform, 0f, 0f, 0f, 0f, typeof(Image));
        // The confetti is made as its own root object, not as a child of the pop-up.
        GameObject confetti = Make("Confetti", null, typeof(ParticleSystem));
        LevelUnlockPopUp levelUnlock = popUp.AddComponent<LevelUnlockPopUp>();
        Wire(levelUnlock, ("lockIconAnimator", unlockLock.GetComponent<Animator>()), ("uiRoot", panel), ("mapButton", unlockIcon),
            ("confettiEfx", confetti), ("audioSource", popUp.GetComponent<AudioSource>()), ("notifyAudio", new AudioClip("Notify")));

        GameObject mouseTutorial = Ui("MouseTutorial", c, 0f, 0f, 0f, 0f, typeof(Image));
        GameObject dragTip = Ui("DragTip", mouseTutorial.transform, 0f, 100f, 0f, 0f, typeof(CanvasGroup));
        Text("DragText", dragTip.transform, "Drag to look around");
        GameObject zoomTip = Ui("ZoomTip", mouseTutorial.transform, 0f, 100f, 0f, 0f, typeof(CanvasGroup));
        Text("ZoomText", zoomTip.transform, "Scroll to zoom");
        GameObject hand = Ui("Hand", mouseTutorial.transform, 0f, 0f, 0f, 0f, typeof(Image));
        SwapSprite swap = hand.AddComponent<SwapSprite>();
        Wire(swap, ("spriteDark", Art("HandDark")), ("spriteLight", Art("HandLight")));
        Wire(mouseTutorial.AddComponent<MouseInteractionTutorial>(), ("dragCG", dragTip.GetComponent<CanvasGroup>()),
            ("zoomCG", zoomTip.GetComponent<CanvasGroup>()), ("swapSprite", swap));
        // Deactivated only after it is wired, so its components and references exist while the
        // subtree starts hidden.
        mouseTutorial.SetActive(false);

        GameObject heart = Ui("HintHeart", c, 0f, 0f, 0f, 0f, typeof(Image));
        heart.transform.position = new Vector3(-8f, 4f, 0f);
        // The 120x120 Hint button at (-850, 350) carries HintManager. HintInfo below it shows the
        // remaining hint count.
        GameObject hint = Button("Hint", c, -850f, 350f, 120f, 120f);
        GameObject hintInfo = Ui("HintInfo", hint.transform, 0f, -100f, 0f, 0f, typeof(CanvasGroup));
        TextMeshProUGUI hintCount = Text("HintCount", hintInfo.transform, "");
        GameObject container = Ui("HintContainer", c, 0f, 300f, 0f, 0f, typeof(CanvasGroup));
        HintContainerController hintContainer = container.AddComponent<HintContainerController>();
        HintManager hintManager = hint.AddComponent<HintManager>();
        Wire(hintManager, ("heart", heart.GetComponent<Image>()), ("hintInfo", hintInfo.GetComponent<CanvasGroup>()),
            ("hintContainer", hintContainer), ("HintAvailableCountText", hintCount));
        // Hover and leave on the Hint button reach HintManager through this relay.
        PointerRelay relay = hint.AddComponent<PointerRelay>();
        relay.onEnter.AddListener(hintManager.CursorEnter);
        relay.onExit.AddListener(hintManager.CursorExit);
        OnClick(hint, hintManager.ActivateHint);
        Wire(hintContainer, ("canvasGroup", container.GetComponent<CanvasGroup>()), ("hintManager", hintManager),
            ("hintText", Text("HintText", container.transform, "Empty")));
        OnClick(Button("NextHint", container.transform, 0f, 0f, 100f, 60f), hintContainer.NextHint);

        // The Exit image covers the whole 1920x1080 canvas and is created after every other
        // element on it. While active, with its Image taking raycasts, it is the last hit under
        // any point not covered by its own QuitYes and QuitNo buttons, so it blocks the whole
        // canvas.
        GameObject exit = Ui("Exit", c, 0f, 0f, 1920f, 1080f, typeof(Image));
        GameObject exitPrompt = Ui("ExitPrompt", exit.transform, 0f, 0f, 0f, 0f);
        ExitGame exitGame = exit.AddComponent<ExitGame>();
        Wire(exitGame, ("exitUIRoot", exitPrompt));
        OnClick(Button("QuitYes", exitPrompt.transform, -150f, 0f, 200f, 100f), () => exitGame.QuitGame(true));
        OnClick(Button("QuitNo", exitPrompt.transform, 150f, 0f, 200f, 100f), () => exitGame.QuitGame(false));

        // SoundManager gets three background clips, the menu clip, a mixer and the music toggle's
        // animator.
        Wire(sound, ("bgMusic", new List<AudioClip> { new AudioClip("Bg1"), new AudioClip("Bg2"), new AudioClip("Bg3") }),
            ("menuClip", new AudioClip("MenuMusic")), ("audioMixer", new AudioMixer("Mixer")),
            ("audioButton", musicButton.GetComponent<BasicButtonAnimator>()));
        // The names must match GameManager's field names exactly, including their spelling,
        // because Wire looks each one up by name. If no field matches, field stays null and
        // SetValue throws, so registering the scenes fails.
        Wire(manager, ("timer", timer), ("itemFoundUICanvasGroup", itemsFound.GetComponent<CanvasGroup>()),
            ("screenSpaceCanvas", canvas.GetComponent<Canvas>()), ("levelUnlockPopUp", levelUnlock),
            ("countAudio", new AudioClip("Count")), ("goAudio", new AudioClip("Go")), ("gameObjective", objective),
            ("gameObjectiveText", objectiveText), ("clockUiImage", clockIcon.GetComponent<Image>()), ("mapButton", mapButton),
            ("restartButton", restartButton), ("invertButton", invertButton),
            ("mouseInteractionTutorial", mouseTutorial.GetComponent<MouseInteractionTutorial>()), ("countdownTMPro", countdown),
            ("confettiBlast", confettiBlast), ("confettiFall", confettiFall), ("balloonEfx", balloons), ("cuteChaarcters", characters),
            ("gameOverUI", gameOver), ("nextButtonCanvasGrp", nextButton.GetComponent<CanvasGroup>()),
            ("scoreIncrementAudioClip", new AudioClip("ScoreTick")), ("victoryMusic", new AudioClip("Victory")),
            ("kookiesFoundScoreTMPro", score), ("bestScoreTMPro", bestScore), ("kookiesFoundTmPro", scoreTitle),
            ("timeTakenTmPro", timeTaken), ("bestScoreTmPro", bestScore2), ("menuHandler", menu), ("itemFoundCount", itemCount),
            ("itemFoundBar", itemBar.GetComponent<Image>()), ("hintIconHeart", heart.GetComponent<Image>()),
            ("hintManager", hintManager), ("kookyData", data));
        return root;
    }

    static void BuildMenu(MapKookyItemData data, GameObject gameManager)
    {
        // Tagging the camera MainCamera lets Camera.main, which Session's ScreenPoint, HitWorld
        // and Show use, find it. A z of -10 keeps it in front of the scene's objects.
        GameObject camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Make("Cursor Camera", camera.transform, typeof(Camera));
        Make("EventSystem", null, typeof(EventSystem));
        // GameInitialization receives the GameManager tree built once in Register.
        Wire(Make("GameInitialization", null).AddComponent<GameInitialization>(), ("gameManager", gameManager));
        GameObject volume = Make("Volume", null, typeof(Volume));
        VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
        // The Volume's profile holds a single DepthOfField component, and MenuScreenPanner is
        // wired with this Volume.
        profile.components.Add(ScriptableObject.CreateInstance<DepthOfField>());
        volume.GetComponent<Volume>().profile = profile;

        GameObject canvas = Ui("MenuCanvas", null, 960f, 540f, 1920f, 1080f, typeof(Canvas));
        GameObject root = Ui("UIRoot", canvas.transform, 0f, 0f, 0f, 0f);
        Transform r = root.transform;
        // The panner is a root object outside the canvas. Its targets, UIRoot and the two screens,
        // are wired by name at the end of the method.
        GameObject panner = Make("MenuScreenPanner", null);
        MenuScreenPanner screens = panner.AddComponent<MenuScreenPanner>();

        GameObject title = Ui("Title", r, 0f, 0f, 0f, 0f);
        TitleFader fader = title.AddComponent<TitleFader>();
        GameObject titleArt = Ui("TitleArt", title.transform, 0f, 200f, 0f, 0f, typeof(Animator));
        // After one second of the title Animator being enabled, the relay calls
        // TitleFader.TitleAnimationCompleted.
        AnimationEventRelay titleClip = titleArt.AddComponent<AnimationEventRelay>();
        titleClip.clipLength = 1f;
        titleClip.onClipEnd.AddListener(fader.TitleAnimationCompleted);
        GameObject start = Button("Start", title.transform, 0f, -250f, 300f, 100f);
        // This CanvasGroup is wired as startButtonCG. Until it is interactable, Session's click
        // does not fire Start.
        start.AddComponent<CanvasGroup>();
        OnClick(start, screens.DecideWhetherTutorial);
        TextMeshProUGUI howToPlay = Text("HowToPlay", title.transform, "How to play");
        // Text creates a zero-size label, so Place gives HowToPlay a 300x80 rect. The label itself
        // then becomes the raycast target for its Button.
        Place(howToPlay.gameObject, 0f, -380f, 300f, 80f);
        howToPlay.gameObject.AddComponent<Button>().onClick.AddListener(screens.MoveToTutorial);
        Wire(fader, ("titleAnimator", titleArt.GetComponent<Animator>()), ("startButtonCG", start.GetComponent<CanvasGroup>()),
            ("howToPlay", howToPlay), ("startWaitTime", 1f), ("titleElements", new List<Image>
            {
                Ui("TitleImage1", title.transform, 0f, 250f, 0f, 0f, typeof(Image)).GetComponent<Image>(),
                Ui("TitleImage2", title.transform, 0f, 150f, 0f, 0f, typeof(Image)).GetComponent<Image>()
            }));

        GameObject tutorial = Ui("Tutorial", r, 0f, 0f, 0f, 0f, typeof(AudioSource));
        // The clip on the tutorial's own AudioSource is named "Wrong".
        tutorial.GetComponent<AudioSource>().clip = new AudioClip("Wrong");
        TutorialScreenManager tutorialScreen = tutorial.AddComponent<TutorialScreenManager>();
        TextMeshProUGUI question = Text("Question", tutorial.transform, "");
        TextMeshProUGUI answer = Text("Answer", tutorial.transform, "");
        TextMeshProUGUI tapHint = Text("TapHint", tutorial.transform, "");
        List<CanvasGroup> rounds = new List<CanvasGroup>();
        List<GameObject> silly = new List<GameObject>();
        List<GameObject> plain = new List<GameObject>();
        // All three rounds place Silly at (-300, 0) and Plain at (300, 0). HitUi returns the
        // last-drawn match, so a click aimed at Silly1 lands on Silly3 whenever Round3 is active
        // and its group blocks raycasts, and ReportHit prints "hit Silly3".
        for (int i = 1; i <= 3; i++)
        {
            GameObject round = Ui("Round" + i, tutorial.transform, 0f, 0f, 0f, 0f, typeof(CanvasGroup));
            rounds.Add(round.GetComponent<CanvasGroup>());
            silly.Add(Button("Silly" + i, round.transform, -300f, 0f, 200f, 200f));
            plain.Add(Button("Plain" + i, round.transform, 300f, 0f, 200f, 200f));
            // Silly buttons advance to the next question, and Plain buttons count as a wrong
            // answer. The silly list is wired as both triggers and correctItems.
            OnClick(silly[i - 1], tutorialScreen.DelayToNextQuestion);
            OnClick(plain[i - 1], tutorialScreen.WrongAnswer);
        }
        GameObject tutorialMap = Button("TutorialMapButton", tutorial.transform, 0f, -350f, 300f, 100f);
        tutorialMap.AddComponent<CanvasGroup>();
        // The tutorial's map button moves to map selection with the argument 1.
        OnClick(tutorialMap, () => screens.MoveToMapSelection(1));
        Wire(tutorialScreen, ("mapButton", tutorialMap), ("triggers", silly), ("kookyItemCG", rounds),
            ("answers", new List<string> { "The fish is wearing a hat", "The cow is flying a kite", "The tree has socks on" }),
            ("tapOnHints", new List<string> { "Tap to continue", "Tap to continue", "Tap to continue" }),
            ("questionTmPRO", question), ("answerTmPro", answer), ("tapHintTmPRo", tapHint), ("wrongItems", plain), ("correctItems", silly));
        // The tutorial starts inactive, so its buttons cannot be hit until it is shown.
        tutorial.SetActive(false);

        GameObject selection = Ui("MapSelection", r, 0f, 0f, 0f, 0f);
        GameObject list = Ui("MapList", selection.transform, 0f, 0f, 0f, 0f, typeof(CanvasGroup), typeof(ScrollRect));
        GameObject content = Ui("Content", list.transform, 0f, 0f, 0f, 0f);
        list.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
        for (int i = 0; i < data.doodleMapData.Count; i++)
        {
            // Cards run four to a row, 400 px apart across and 230 px apart down. For example, the
            // sixth map (i = 5) sits at x -200, y 120. Cards are 300x200, so they never overlap.
            Card(data, data.doodleMapData[i].mapName, content.transform, -600f + 400f * (i % 4), 350f - 230f * (i / 4));
        }
        GameObject paper = Ui("Paper", r, 0f, 0f, 0f, 0f, typeof(Image));
        TextMeshProUGUI total = Text("TotalKookies", selection.transform, "0");

        Wire(screens, ("volume", volume.GetComponent<Volume>()), ("screenCanvas", canvas.GetComponent<Canvas>()),
            ("uiSetRoot", root.GetComponent<RectTransform>()), ("mapSelectionScreen", selection.GetComponent<RectTransform>()),
            ("tutorialScreen", tutorial.GetComponent<RectTransform>()), ("panDuration", 0.75f),
            ("mapSelectionCG", list.GetComponent<CanvasGroup>()), ("paperBG", paper));
        // MapUnlocker receives the Content object, whose children are the cards, and the total
        // count text.
        Wire(Make("MapUnlocker", null).AddComponent<MapUnlocker>(), ("content", content), ("totalKookyCollectedTmpro", total));
    }

    static void Card(MapKookyItemData data, string mapName, Transform content, float x, float y)
    {
        // The card is named after its map, so "click" with a map name resolves to this card
        // through GameObject.Find.
        GameObject card = Ui(mapName, content, x, y, 0f, 0f, typeof(AudioSource));
        MapSelectionManager manager = card.AddComponent<MapSelectionManager>();
        Transform t = card.transform;
        GameObject bar = Ui("Bar", t, 0f, -60f, 0f, 0f, typeof(Image), typeof(CanvasGroup));
        TextMeshProUGUI progress = Text("Progress", t, "");
        TextMeshProUGUI name = Text("Name", t, "");
        GameObject mode = Ui("Mode", t, 0f, 60f, 0f, 0f, typeof(Image));
        GameObject glow = Ui("Glow", t, 0f, 0f, 0f, 0f, typeof(Image));
        GameObject open = Button("Open", t, 0f, 0f, CardSize.x, CardSize.y);
        open.AddComponent<AudioSource>();
        // Open loads the card's map. Its ButtonEventTrigger gets the glow to toggle and the
        // sprites for the mode icon.
        OnClick(open, manager.LoadMap);
        Wire(open.AddComponent<ButtonEventTrigger>(), ("mapSelectionManager", manager), ("objectToToggle", glow),
            ("mapName", name.GetComponent<RectTransform>()), ("gameModeImage", mode.GetComponent<Image>()),
            ("clockSprite", Art("Clock")), ("playSprite", Art("Play")));
        // Lock and Demo cover the whole card. Because they are created after Open, they take
        // clicks at the card centre whenever their CanvasGroups block raycasts.
        GameObject cover = Ui("Lock", t, 0f, 0f, CardSize.x, CardSize.y, typeof(Image), typeof(CanvasGroup));
        GameObject lockIcon = Ui("LockIcon", cover.transform, 0f, 0f, 0f, 0f, typeof(Image), typeof(Animator));
        TextMeshProUGUI needed = Text("Needed", cover.transform, "");
        GameObject demo = Ui("Demo", t, 0f, 0f, CardSize.x, CardSize.y, typeof(Image), typeof(CanvasGroup));
        Wire(manager, ("mapName", mapName), ("mapSprite", Ui("Picture", t, 0f, 0f, 0f, 0f, typeof(Image)).GetComponent<Image>()),
            ("loadingBar", bar.GetComponent<Image>()), ("percentCompleteTmPro", progress), ("mapKookyItemData", data),
            ("mapNameTMpro", name), ("unlockPanel", cover.GetComponent<CanvasGroup>()), ("lockIcon", lockIcon.GetComponent<Image>()),
            ("gameModeImage", mode), ("lockOff", Art("LockOff")), ("unlockMapReqCountTmPro", needed), ("demoCanvasGroup", demo.GetComponent<CanvasGroup>()));
        // The lock icon's Animator starts disabled.
        lockIcon.GetComponent<Animator>().enabled = false;
    }

    static void BuildMap(MapKookyItemData data, DoodleMaps map)
    {
        // Each map builds its own camera. CameraMovement is wired with a 40x24 boundary sprite.
        GameObject camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        Make("Cursor Camera", camera.transform, typeof(Camera));
        GameObject boundary = Make("Boundary", null, typeof(SpriteRenderer));
        boundary.GetComponent<SpriteRenderer>().sprite = new Sprite("Boundary", new Vector2(40f, 24f));
        Wire(camera.AddComponent<CameraMovement>(), ("cam", camera.GetComponent<Camera>()), ("boundarySprite", boundary.GetComponent<SpriteRenderer>()));
        Make("EventSystem", null, typeof(EventSystem));
        GameObject items = Make("ItemManager", null, typeof(AudioSource));
        ItemManager itemManager = items.AddComponent<ItemManager>();
        // The number of items to find is set from the map's totalKookyItems. It also drives how
        // many items are made below.
        itemManager.itemsToBeFound = map.totalKookyItems;
        Wire(itemManager, ("mapKookyItemData", data), ("audioSource", items.GetComponent<AudioSource>()));

        for (int i = 1; i <= map.totalKookyItems; i++)
        {
            // A Rigidbody2D and a PolygonCollider2D together make HitWorld accept the item
            // whenever its body is simulated.
            GameObject kooky = Make("Kooky" + i, null, typeof(Rigidbody2D), typeof(PolygonCollider2D), typeof(AudioSource));
            kooky.tag = "KookyTrigger";
            // Items spread over 20 units starting at x -6, and y cycles through 0, 6 and -6. For
            // example, with 5 items x is -6, -1, 4, 9 and 14. Math.Max keeps a single item at -6
            // instead of dividing zero by zero.
            kooky.transform.position = new Vector3(-6f + 20f * (i - 1) / Math.Max(1, map.totalKookyItems - 1), 6f * ((i % 3) - 1), 0f);
            GameObject ring = Make("Ring", kooky.transform, typeof(SpriteRenderer));
            ring.GetComponent<SpriteRenderer>().sprite = Art("Ring");
            MouseInteractionTrigger trigger = kooky.AddComponent<MouseInteractionTrigger>();
            // Each item's hint text is the map name, "silly one" and the item's number.
            trigger.hint = map.mapName + " silly one " + i;
            Wire(trigger, ("triggerFeedbackObject", ring), ("blackHolePrefab", blackHole), ("plusOneAudio", new AudioClip("PlusOne")),
                ("scoreUIScaleAudio", new AudioClip("ScoreScale")));
        }

        // The tutorial bulb stands at (4, -4). Its tip text is a UI element one unit above it.
        GameObject tutorialBulb = Make("BulbTutorial", null, typeof(Rigidbody2D), typeof(AudioSource));
        tutorialBulb.transform.position = new Vector3(4f, -4f, 0f);
        GameObject tip = Ui("BulbTip", tutorialBulb.transform, 0f, 1f, 0f, 0f, typeof(TextMeshProUGUI));
        Wire(tutorialBulb.AddComponent<BulbTutorial>(), ("heart", Make("TutorialHeart", tutorialBulb.transform, typeof(SpriteRenderer))),
            ("bulbBody", tutorialBulb), ("blackHolePrefab", blackHole), ("plusOneAudio", new AudioClip("PlusOne")),
            ("scoreUIScaleAudio", new AudioClip("ScoreScale")), ("hintTutorialText", tip.GetComponent<TextMeshProUGUI>()));

        // The bulb stays at the origin. Its three hint spots are at y -8, at x -12, 0 and 12.
        GameObject bulb = Make("Bulb", null, typeof(Rigidbody2D), typeof(AudioSource));
        GameObject bulbRing = Make("BulbRing", bulb.transform, typeof(SpriteRenderer));
        bulbRing.GetComponent<SpriteRenderer>().sprite = Art("Ring");
        List<Transform> spots = new List<Transform>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject spot = Make("Spot" + i, null);
            spot.transform.position = new Vector3(-12f + 12f * (i - 1), -8f, 0f);
            spots.Add(spot.transform);
        }
        Wire(bulb.AddComponent<BulbController>(), ("heart", Make("Heart", bulb.transform, typeof(SpriteRenderer))),
            ("bulbBody", Make("BulbBody", bulb.transform, typeof(SpriteRenderer))), ("blackHolePrefab", blackHole),
            ("triggerFeedbackObject", bulbRing), ("hintBulpPositions", spots), ("plusOneAudio", new AudioClip("PlusOne")),
            ("scoreUIScaleAudio", new AudioClip("ScoreScale")));

        GameObject wheel = Make("FerrisWheel", null);
        wheel.transform.position = new Vector3(-10f, 6f, 0f);
        GameObject hub = Make("Hub", wheel.transform);
        List<GameObject> seats = new List<GameObject>();
        // Four seats are made under the hub and all start at the hub's position.
        for (int i = 1; i <= 4; i++)
        {
            seats.Add(Make("Seat" + i, hub.transform));
        }
        Wire(wheel.AddComponent<FerrisWheel>(), ("centerPoint", hub), ("seats", seats));
        GameObject flag = Make("Flag", null);
        Make("f1", flag.transform);
        Make("f2", flag.transform);
        flag.AddComponent<FrameAnimation>();
        GameObject cloud = Make("Cloud", null);
        cloud.transform.position = new Vector3(0f, 10f, 0f);
        Wire(cloud.AddComponent<SimpleFloatAnimation>(), ("maxOffset", 2f));
        // The bush has a collider but no Rigidbody2D, which is enough for HitWorld. Its effect
        // object is the shared Leaves.
        GameObject bush = Make("Bush", null, typeof(PolygonCollider2D));
        bush.transform.position = new Vector3(10f, -6f, 0f);
        Wire(bush.AddComponent<OnMouseEnvEfx>(), ("efxPrefab", leaves));
    }

    /// <summary>
    /// The components are passed to the GameObject constructor. A parented object is moved to local
    /// zero, so it starts at its parent's position, while root objects keep their initial position.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject gameObject = new GameObject(name, components);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent);
            gameObject.transform.localPosition = Vector3.zero;
        }
        return gameObject;
    }

    /// <summary>A UI element at a local position, with a rect size that clicks can hit (zero: never).</summary>
    static GameObject Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] components)
    {
        // RectTransform is placed first in the component list so the object is UI, which both IsUi
        // and Place's cast rely on.
        Type[] all = new Type[components.Length + 1];
        all[0] = typeof(RectTransform);
        components.CopyTo(all, 1);
        GameObject gameObject = Make(name, parent, all);
        Place(gameObject, x, y, width, height);
        return gameObject;
    }

    static void Place(GameObject gameObject, float x, float y, float width, float height)
    {
        // The cast needs a RectTransform, which Ui supplies. sizeDelta is the full width and
        // height that HitUi tests around the position.
        RectTransform rect = (RectTransform)gameObject.transform;
        rect.localPosition = new Vector3(x, y, 0f);
        rect.sizeDelta = new Vector2(width, height);
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        // Labels have zero size, so they never take clicks by themselves.
        TextMeshProUGUI label = Ui(name, parent, 0f, 0f, 0f, 0f, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, Transform parent, float x, float y, float width, float height)
    {
        // Every button has an Image, its raycast target, and a Button. The Image's sprite is a 1x1
        // sprite named after the button.
        GameObject button = Ui(name, parent, x, y, width, height, typeof(Image), typeof(Button));
        button.GetComponent<Image>().sprite = Art(name);
        return button;
    }

    /// <summary>A shutter button that keeps its pressed state, with a text label.</summary>
    static GameObject Toggle(string name, Transform parent, float y, string label)
    {
        // Toggles are 150x80 at local x 0, with sprites named after the button plus "Released" and
        // "Pressed", and a label text.
        GameObject button = Button(name, parent, 0f, y, 150f, 80f);
        button.AddComponent<AudioSource>();
        Wire(button.AddComponent<BasicButtonAnimator>(), ("buttonRelease", Art(name + "Released")), ("buttonPress", Art(name + "Pressed")),
            ("buttontext", Text(name + "Text", button.transform, label)), ("buttonPressTextOffset", -5f));
        return button;
    }

    /// <summary>A button that only shifts its text while held.</summary>
    static GameObject Spring(string name, Transform parent, float x)
    {
        GameObject button = Button(name, parent, x, 0f, 150f, 80f);
        button.AddComponent<AudioSource>();
        // isSpring is set only here. The label's text is the button's own name.
        Wire(button.AddComponent<BasicButtonAnimator>(), ("buttonRelease", Art(name + "Released")), ("buttonPress", Art(name + "Pressed")),
            ("isSpring", true), ("buttontext", Text(name + "Text", button.transform, name)), ("buttonPressTextOffset", -5f));
        return button;
    }

    /// <summary>
    /// Makes a 1x1 sprite named after its argument.
    /// </summary>
    static Sprite Art(string name)
    {
        return new Sprite(name, Vector2.one);
    }

    static void OnClick(GameObject button, UnityAction call)
    {
        // The object must already have a Button. Every caller passes one made by Button, Toggle or
        // Spring, or one given a Button first.
        button.GetComponent<Button>().onClick.AddListener(call);
    }

    /// <summary>Sets fields by name, private ones too, as the scene's inspector holds them.</summary>
    static void Wire(object target, params (string name, object value)[] fields)
    {
        // Pairs are applied in order, so a repeated name keeps the last value.
        foreach ((string name, object value) in fields)
        {
            FieldInfo field = null;
            // Each base type is searched in turn because GetField does not return private fields
            // declared on a base class. If no type has the name, field stays null and SetValue
            // throws. A value of the wrong type makes SetValue throw instead.
            for (Type type = target.GetType(); field == null && type != null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            field.SetValue(target, value);
        }
    }
}
