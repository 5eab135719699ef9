/*
 * Runs a countdown clock for time mode. ResetClock loads the current map's limit, and Update
 * counts it down, updates the dial and the text, loops a tick in the last 20 seconds, and at the
 * end plays a ring and calls GameOver. It also totals gameplayDuration while the game runs and
 * fades its audio while paused.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    [SerializeField] private float timeElapsed;
    [SerializeField] private bool startTimer;
    [SerializeField] private Image clockFill;
    private float maxDuration;
    public float gameplayDuration;

    [SerializeField] private TextMeshProUGUI clockTime;

    [Header("AUDIO")]
    AudioSource audioSource;
    [SerializeField] private AudioClip tickSound, ringSound;


    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        ResetClock();
    }

    void Update()
    {
        // In the menu scene the audio is cleared every frame and nothing else runs.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            audioSource.Stop();
            audioSource.clip = null;
            return;
        }

        if (GameManager.instance.gameMode == "TimeMode")
        {
            // Counting stops just under 1 because the cast truncates, so 0.96 already reads 0. The
            // fill is the remaining share: for example, 30 of 60 gives 0.5.
            if (timeElapsed > 0.95f && startTimer)
            {
                timeElapsed -= Time.deltaTime;
                clockTime.text = ((int)timeElapsed).ToString();
                clockFill.fillAmount = timeElapsed / maxDuration;
            }
            else if (timeElapsed <= 1f && GameManager.instance.isGameStarted == true)
            {   
                audioSource.Stop();
                audioSource.loop = false;
                audioSource.clip = ringSound;
                audioSource.Play();
                audioSource.DOFade(0f, 0.5f).SetDelay(0.5f).OnComplete(() =>
                {
                    audioSource.volume = 0f;
                });
                GameManager.instance.GameOver();
            }
            // Checking the clip first makes the tick start once instead of restarting every frame.
            if (startTimer && timeElapsed > 1f && timeElapsed <= 20f)
            {
                //Tick sound
                if (audioSource.clip != tickSound)
                {
                    audioSource.loop = true;
                    audioSource.clip = tickSound;
                    audioSource.Play();
                    audioSource.DOFade(1f, 1f);
                }
            }

            // When paused at full volume, the audio fades on unscaled time. Once time runs again,
            // the volume jumps straight back to 1.
            if (Time.timeScale == 0 && audioSource.volume == 1f)
            {
                audioSource.DOFade(0f, 0.5f).SetUpdate(true);
            }
            else if (audioSource.volume != 1f && Time.timeScale != 0)
            {
                audioSource.volume = 1;
            }
        }

        if (GameManager.instance.isGameStarted == true)
        {
            gameplayDuration += Time.deltaTime;
        }
        else
        {
            // Outside play, startTimer is cleared, so the countdown stays frozen until ResetClock
            // sets it again.
            startTimer = false;
            // The ring that ended the level is left to play out.
            if (audioSource.clip != ringSound)
            {
                audioSource.Stop();
                audioSource.clip = null;
            }
        }

    }

    public void HideClock()
    {
        GetComponent<CanvasGroup>().DOFade(0f, 0.5f);
    }

    public void ShowClock()
    {
        ResetClock();
        GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
    }

    void ResetClock()
    {
        // The limit comes from the map entry whose name equals the active scene's name, and with
        // no match the previous value stays. maxDuration keeps that starting value for the fill
        // ratio, and the volume starts at 0.
        for (int i = 0; i < GameManager.instance.kookyData.doodleMapData.Count; i++)
        {
            if (SceneManager.GetActiveScene().name == GameManager.instance.kookyData.doodleMapData[i].mapName)
            {
                timeElapsed = GameManager.instance.kookyData.doodleMapData[i].timerMaxDuration;
            }
        }
        maxDuration = timeElapsed;
        clockFill.fillAmount = 1f;
        gameplayDuration = 0f;
        startTimer = true;
        audioSource.volume = 0f;
    }
}
