/*
 * Runs a level's round and its results screen, and keeps itself and its UI alive across scene
 * loads. On each scene load it resets hints, score and effects. In a level scene it then shows the
 * objective; in the "Menu" scene it opens the shutter. A round runs StartCountdown, then
 * PlayerReady, then the countdown in Update, then BeginGame, which sets isGameStarted. GameOver
 * stores the best score and time in PlayerPrefs and fades in the results. There a DOTween count-up
 * changes finalScore and Update shows it each frame, until BlastConfetti plays the celebration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake only while it is still null, so the first GameManager to wake keeps the slot.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// The code compares it with "FreeMode" (no clock, and an objective with no time limit) and
    /// "TimeMode" (the clock is shown when BeginGame finishes).
    /// </summary>
    public string gameMode;    //set to "FreeMode" in editor for testing
    public Timer timer;
    public CanvasGroup itemFoundUICanvasGroup;

    [SerializeField]
    Canvas screenSpaceCanvas;

    public bool isGameStarted;

    [Header("Map UNLOCKED UI")]
    public LevelUnlockPopUp levelUnlockPopUp;

    [Header("COUNTDOWN")]

    float countdown = 4;
    [SerializeField]
    AudioClip countAudio;
    [SerializeField]
    AudioClip goAudio;

    [Header("GAME OBJECTIVE")]
    [SerializeField]
    GameObject gameObjective;
    [SerializeField]
    TextMeshProUGUI gameObjectiveText;

    [SerializeField]
    Image clockUiImage;

    [Header("SHUTTER BUTTONS")]
    [SerializeField]
    GameObject mapButton;
    [SerializeField]
    GameObject restartButton;

    public GameObject invertButton;

    [Header("MOUSE INTERACTION TUTORIAL")]
    [SerializeField]
    MouseInteractionTutorial mouseInteractionTutorial;

    public bool isMouseInteractionTutorialComplete;




    /// <summary>
    /// Set by PlayerReady and cleared by Update when the count reaches zero; Update only ticks the
    /// countdown while it is true.
    /// </summary>
    [SerializeField]
    public bool isCountdownBegin;
    [SerializeField]
    TextMeshProUGUI countdownTMPro;


    [Header("GAMEOVER UI")]
    [SerializeField]
    GameObject confettiBlast;
    [SerializeField]
    GameObject confettiFall;
    [SerializeField]
    GameObject balloonEfx;
    [SerializeField]
    GameObject cuteChaarcters;
    [SerializeField]
    GameObject gameOverUI;
    [SerializeField]
    CanvasGroup nextButtonCanvasGrp;


    /// <summary>
    /// Guards the effects in BlastConfetti; it is reset on every scene load.
    /// </summary>
    bool isConfettiBlasted;
    /// <summary>
    /// While true, Update rewrites the results score text each frame.
    /// </summary>
    bool incrementScore;
    /// <summary>
    /// The last score value for which the tick sound was played.
    /// </summary>
    int tweeningScoreNumber;
    /// <summary>
    /// Moved by the DOTween count-up in FadeGameOverUI; reset to 0 on every scene load, so each
    /// count starts from zero.
    /// </summary>
    int finalScore;

    [Header("gameOver AudioClips")]
    [SerializeField]
    AudioClip scoreIncrementAudioClip;
    [SerializeField]
    AudioClip victoryMusic;
    [SerializeField]
    TextMeshProUGUI kookiesFoundScoreTMPro;
    [SerializeField]
    TextMeshProUGUI bestScoreTMPro;
    [SerializeField]
    TextMeshProUGUI kookiesFoundTmPro;
    [SerializeField]
    TextMeshProUGUI timeTakenTmPro;
    [SerializeField]
    TextMeshProUGUI bestScoreTmPro;

    [SerializeField]
    List<string> victoryMessages;
    [SerializeField]
    List<string> timeOutMessages;

    public MenuHandler menuHandler;
    public bool loadingToMenuScene;

    [SerializeField]
    public TextMeshProUGUI itemFoundCount;
    public Image itemFoundBar;


    [Header("HINT RELATED")]
    public Image hintIconHeart;
    public HintManager hintManager;

    [Header("debug")]
    public bool frameAnimation = true;

    float fps = 30.0f;


    /// <summary>
    /// Map data is indexed by build index minus one, so the scene at build index 3 reads
    /// doodleMapData[2].
    /// </summary>
    public MapKookyItemData kookyData; 

    /// <summary>
    /// Hides the countdown text, the results UI and the objective before any round starts, and
    /// keeps this object across scene loads.
    /// </summary>
    private void Awake()
    {
        if (instance == null) { instance = this; }
        // OnSceneLoaded assigns this again, because each loaded scene brings its own main camera.
        screenSpaceCanvas.worldCamera = Camera.main;
        countdownTMPro.text = "";
        gameOverUI.SetActive(false);
        gameObjective.GetComponent<CanvasGroup>().alpha = 0f;
        gameObjective.SetActive(false);
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        // The handler is added on enable and removed on disable, so it only runs while this
        // component is enabled.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        if (isCountdownBegin)
        {
                // For example, 4 minus a 0.02 second frame gives 3.98, which truncates to 3 and
                // shows "3". Once the value falls below 1 it truncates to 0, and GO fires.
                countdown -= Time.deltaTime;
                var timerCountDown = (int)countdown;

                if (timerCountDown == 0)
                {
                    countdownTMPro.gameObject.transform.GetComponent<RectTransform>().DOPunchScale(Vector3.one * 0.5f, 0.5f, 1, 0.01f);
                    countdownTMPro.text = "GO !!";
                    countdownTMPro.gameObject.GetComponent<AudioSource>().clip = goAudio;
                    countdownTMPro.gameObject.GetComponent<AudioSource>().Play();
                    isCountdownBegin = false;
                    // Once GO shows, the countdown is stopped and control passes to BeginGame.
                    StartCoroutine("BeginGame");       //Coroutine to start game after countdown
                    return;
                }
                else if(countdownTMPro.text != timerCountDown.ToString() && timerCountDown != 0)
                {
                    IncrementCountdown(timerCountDown.ToString());
                }              
        }


        // The count-up in FadeGameOverUI moves finalScore; this shows it every frame. The tick
        // sound plays only when the integer changes, so a count to 3 ticks once each for 1, 2 and
        // 3.
        if(incrementScore)
        {
            kookiesFoundScoreTMPro.text = finalScore.ToString() + "<size=30>/" + ItemManager.instance.itemsToBeFound.ToString() + "</size>";
            if (tweeningScoreNumber != finalScore)
            {
                tweeningScoreNumber = finalScore;
                AudioSource source = gameOverUI.GetComponent<AudioSource>();
                source.clip = scoreIncrementAudioClip;
                source.Play();
            }

        }




    }
    /// <summary>
    /// Runs on every scene load, including the menu. It resets state left over from the previous
    /// round before it sets up the objective, music, unlock popup and results effects.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        screenSpaceCanvas.worldCamera = Camera.main;
        itemFoundUICanvasGroup.alpha = 0f;
        timer.HideClock();
        timer.gameplayDuration = 0;
        hintManager.gameObject.SetActive(false);


#region Hints Resetting 
        // Clears the hint lists and counter so that hints from the previous map do not carry over.
        hintManager.hintContainer.allHints.Clear();
        hintManager.hintContainer.activatedHints.Clear();
        hintManager.hintsActivated = 0;
        hintManager.hintContainer.hintText.text = "Empty";
#endregion


        Cursor.lockState = CursorLockMode.None;

        if (SceneManager.GetActiveScene().name != "Menu")
        {
            menuHandler.CloseShutter(0f);
            gameObjective.SetActive(true);
            gameObjective.GetComponent<CanvasGroup>().DOFade(1, 0.5f);

            hintManager.gameObject.SetActive(true);

            // The mouse tutorial appears only while PlayerPrefs has no "MouseTutorial" key;
            // otherwise it counts as complete.
            if (!PlayerPrefs.HasKey("MouseTutorial"))
            {
                mouseInteractionTutorial.gameObject.SetActive(true);

                mouseInteractionTutorial.isMouseTutorial = true;
            }
            else
            {
                isMouseInteractionTutorialComplete = true;
            }


            // FreeMode hides the clock and leaves the time out of the objective. Any other mode
            // shows the clock image and quotes timerMaxDuration in seconds.
            if (gameMode == "FreeMode")
            {
                timer.HideClock();
                clockUiImage.gameObject.SetActive(false);
                gameObjectiveText.text = "Spot " + kookyData.doodleMapData[SceneManager.GetActiveScene().buildIndex - 1].totalKookyItems.ToString() + " silly ones in the world";
            }
            else
            {
                clockUiImage.gameObject.SetActive(true);
                gameObjectiveText.text = "Spot " +
                kookyData.doodleMapData[SceneManager.GetActiveScene().buildIndex - 1].totalKookyItems.ToString() +
                " silly ones in " +
                kookyData.doodleMapData[SceneManager.GetActiveScene().buildIndex - 1].timerMaxDuration.ToString() + " seconds";
            }

        }
        else
        {
            // When the shutter is closed, a return to the menu fades the objective out and opens
            // the shutter after OpenShutterWithDelay's one-second wait.
            if (!menuHandler.isShutterOpen)
            {
                gameObjective.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
                {
                    gameObjective.SetActive(false);
                });
                StartCoroutine("OpenShutterWithDelay");
            }
        }

        gameObject.GetComponent<SoundManager>().PlayLevelBasedMusic();


        // If the unlock key for the last map's index exists, the popup is told this is the last
        // level; both branches then call ActivateLevelUnlock.
        if (PlayerPrefs.HasKey("UnlockedMapIndex" + (kookyData.doodleMapData.Count - 1).ToString()))
        {
            levelUnlockPopUp.isLastLevel = true;
            levelUnlockPopUp.ActivateLevelUnlock();

        }
        else
        {
            levelUnlockPopUp.isLastLevel = false;
            levelUnlockPopUp.ActivateLevelUnlock();
        }

        //gameOver stuff Reset
        confettiFall.GetComponent<ParticleSystem>().Stop();
        confettiBlast.GetComponent<ParticleSystem>().Stop();
        balloonEfx.GetComponent<ParticleSystem>().Stop();
        isConfettiBlasted = false;

        finalScore = 0;

        // The results characters are switched off two seconds after the load, not at once.
        StartCoroutine(DisableCuteCharatcers(2f));

    }

    IEnumerator DisableCuteCharatcers(float delayBeforeDisalbe)
    {
        yield return new WaitForSeconds(delayBeforeDisalbe);

        foreach (Transform item in cuteChaarcters.transform)
        {
            item.gameObject.SetActive(false);
        }
    }

    IEnumerator OpenShutterWithDelay()
    {
        yield return new WaitForSeconds(1f);
        menuHandler.OpenShutter(1f);
    }


    public void StartCountdown()
    {
        // The map and restart buttons stop taking clicks during the countdown; BeginGame turns
        // them back on after the game starts.
        mapButton.GetComponent<Image>().raycastTarget = false;
        restartButton.GetComponent<Image>().raycastTarget = false;

        gameObjective.GetComponent<CanvasGroup>().DOFade(0, 0.5f).OnComplete(() =>
        {
            gameObjective.SetActive(false);
        });
        StartCoroutine("PlayerReady");
    }

    IEnumerator PlayerReady()
    {
        // Waits one second, then sets the countdown back to 4, so every round counts from the top.
        yield return new WaitForSeconds(1f);
        countdown = 4;
        isCountdownBegin = true;
    }

    void IncrementCountdown(string txt)
    {
        countdownTMPro.gameObject.transform.GetComponent<RectTransform>().DOPunchScale(Vector3.one * 0.5f, 0.5f, 1, 0.01f);
        countdownTMPro.text = txt;
        countdownTMPro.gameObject.GetComponent<AudioSource>().clip = countAudio;
        countdownTMPro.gameObject.GetComponent<AudioSource>().Play();
    }
    /// <summary>
    /// Runs after GO: after one second it opens the shutter, pans the camera and fades in the
    /// found-items UI. Two seconds later it shows the clock in TimeMode, sets isGameStarted, clears
    /// the countdown text and turns the buttons back on.
    /// </summary>
    IEnumerator BeginGame()
    {

       
        yield return new WaitForSeconds(1f);
        menuHandler.OpenShutter(1f);

        CameraMovement.instance.CameraPanAtStart();

        itemFoundUICanvasGroup.DOFade(1, 0.5f);
     
        yield return new WaitForSeconds(2f);

        if (gameMode == "TimeMode")
        {
            timer.ShowClock();      //activate timer
        }

        isGameStarted = true;  
        countdownTMPro.text = "";

        mapButton.GetComponent<Image>().raycastTarget = true;
        restartButton.GetComponent<Image>().raycastTarget = true;
    }



    public void ItemFoundUIUpdate()
    {
        itemFoundCount.text = ItemManager.instance.itemsFound.ToString() + "/" + ItemManager.instance.itemsToBeFound.ToString();
        // The float cast avoids integer division: 3 found out of 12 fills the bar to 0.25.
        itemFoundBar.fillAmount = (float)ItemManager.instance.itemsFound / ItemManager.instance.itemsToBeFound;
    }

    #region GAME OVER
    public void FadeGameOverUI(bool isFadeIn)
    {
        if (isFadeIn)
        {
            gameOverUI.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
           

            incrementScore = true;
            kookiesFoundScoreTMPro.text = "0<size=30>/" + ItemManager.instance.itemsToBeFound.ToString() + "</size>";

            // After a 1.5 second delay, finalScore is tweened to itemsFound over one second with
            // InCirc easing. SetUpdate(true) runs it on unscaled time. When it ends, BlastConfetti
            // stops the count-up and starts the celebration.
            DOTween.To(() => finalScore, x => finalScore = x, ItemManager.instance.itemsFound, 1).SetEase(Ease.InCirc).SetDelay(1.5f).OnComplete(() =>
            {
                StartCoroutine("BlastConfetti");
            }).SetUpdate(true);
        }
        else
        {
            gameOverUI.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
        }
    }

    IEnumerator BlastConfetti()
    {
        // Cleared first, so Update stops rewriting the score before the victory music plays.
        incrementScore = false;
        yield return new WaitForSeconds(1f);
        gameOverUI.GetComponent<AudioSource>().clip = victoryMusic;
        gameOverUI.GetComponent<AudioSource>().Play();
        if (!isConfettiBlasted)
        {
            isConfettiBlasted = true;
            confettiFall.GetComponent<ParticleSystem>().Play();
            confettiBlast.GetComponent<ParticleSystem>().Play();
            balloonEfx.GetComponent<ParticleSystem>().Play();

            // Random.Range with ints leaves out the upper bound, so the pick is one child from
            // index 0 to childCount minus 1.
            int RandomIndex = Random.Range(0, cuteChaarcters.transform.childCount);
            cuteChaarcters.transform.GetChild(RandomIndex).gameObject.SetActive(true);

            nextButtonCanvasGrp.DOFade(1, 0.25f);
            nextButtonCanvasGrp.interactable = true;
            nextButtonCanvasGrp.blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Hides the characters at once and hides the next button, which BlastConfetti shows again.
    /// Then it updates the stored best for this scene's name and fills in the results text.
    /// </summary>
    public void GameOver()
    {
        StartCoroutine(DisableCuteCharatcers(0f));
        FadeGameOverUI(true);
        itemFoundUICanvasGroup.DOFade(0, 0.5f);
        timer.HideClock();
        nextButtonCanvasGrp.alpha = 0f;
        nextButtonCanvasGrp.interactable = false;
        nextButtonCanvasGrp.blocksRaycasts = false;

        var mapName = SceneManager.GetActiveScene().name;

        // More items found than the stored best replaces both score and time. An equal count
        // replaces only the time, and only if the new time is not longer: a stored 40 s beaten by
        // 35 s or 40 s is a new highscore, 45 s is not. Fewer items leave the record alone. A
        // first play stores both.
        if (PlayerPrefs.HasKey(mapName))
        {

            if (PlayerPrefs.GetInt(mapName) < ItemManager.instance.itemsFound)
            {
                PlayerPrefs.SetInt(mapName, ItemManager.instance.itemsFound);
                PlayerPrefs.SetInt(mapName + "Time", (int)timer.gameplayDuration);
                kookiesFoundTmPro.text = "NEW HIGHSCORE";
            }
            else if (PlayerPrefs.GetInt(mapName) == ItemManager.instance.itemsFound )
            {
                if(PlayerPrefs.GetInt(mapName+ "Time") < (int)timer.gameplayDuration) 
                {
                    kookiesFoundTmPro.text = "KOOKIES FOUND";
                }
                else
                {
                    kookiesFoundTmPro.text = "NEW HIGHSCORE";
                    PlayerPrefs.SetInt(mapName + "Time", (int)timer.gameplayDuration);
                }
            }
            else
            {
                kookiesFoundTmPro.text = "KOOKIES FOUND";
            }
        }
        else
        {
            kookiesFoundTmPro.text = "NEW HIGHSCORE";
            PlayerPrefs.SetInt(mapName, ItemManager.instance.itemsFound);
            PlayerPrefs.SetInt(mapName +"Time",(int)timer.gameplayDuration);
        }

        timeTakenTmPro.text = "TIME TAKEN : " + ((int)timer.gameplayDuration).ToString() + " secs";
        // Read after the updates above, so the best line includes this round whenever it set a
        // record.
        bestScoreTMPro.text = "BEST SCORE : " + PlayerPrefs.GetInt(mapName).ToString() + " IN " + PlayerPrefs.GetInt(mapName+"Time").ToString() + " SECS";


        if (gameMode == "TimeMode")
        {
            menuHandler.CloseShutter(1f);
            gameOverUI.SetActive(true);


        }
        else
        {
            menuHandler.CloseShutter(1f);
            gameOverUI.SetActive(true);
        }

        // Cleared last; BeginGame sets it again for the next round.
        isGameStarted = false;


    }
    #endregion

}
