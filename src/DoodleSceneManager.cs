/*
 * Changes scenes and restarts levels through GameManager's shared state. LoadSceneByName clears
 * isGameStarted. Asking for Menu while already in Menu pans the menu instead of reloading. When
 * the shutter is fully open, the load goes through CloseShutterAndLoadScene and the score is saved
 * if the active scene is not Menu. Otherwise the scene loads directly and the game-over UI, clock
 * and item panel are hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class DoodleSceneManager : MonoBehaviour
{
    public static DoodleSceneManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void LoadSceneByName(string sceneName)
    {
        GameManager.instance.isGameStarted = false;

        if (sceneName == "Menu")
        { 
            if (SceneManager.GetActiveScene().name == sceneName)
            {
                // Restores normal time, since ExitGame sets timeScale to 0 while its panel is
                // open.
                Time.timeScale = 1f;
                MenuScreenPanner.instance.MoveToMapSelection(MenuScreenPanner.instance.panDuration);

                return;
            }
        }

        if (sceneName == "Menu")
        {
            // The flag is set before either load path runs.
            GameManager.instance.loadingToMenuScene = true;
        }

        if (GameManager.instance.menuHandler.isShutterFullOpen)
        {
            GameManager.instance.menuHandler.CloseShutterAndLoadScene(1f, sceneName);

            if (SceneManager.GetActiveScene().name != "Menu")
            {
                UpdateScore();
            }

            return;
        }

        // This direct path saves no score.
        SceneManager.LoadScene(sceneName);
        GameManager.instance.FadeGameOverUI(false);
        GameManager.instance.timer.HideClock();
        GameManager.instance.itemFoundUICanvasGroup.DOFade(0f, 0.5f);
    }

    public void RestartCurrentLevel()
    {
        StartCoroutine("RestartLevel");
    }

    /// <summary>
    /// Hides the same UI as a direct load, then reloads the active scene by name, through the
    /// shutter if it is open; no score is saved.
    /// </summary>
    private IEnumerator RestartLevel()
    {
        GameManager.instance.isGameStarted = false;
        GameManager.instance.FadeGameOverUI(false);
        GameManager.instance.timer.HideClock();
        GameManager.instance.itemFoundUICanvasGroup.DOFade(0f, 0.5f);

        if (GameManager.instance.menuHandler.isShutterFullOpen)
        {
            GameManager.instance.menuHandler.CloseShutterAndLoadScene(1f, SceneManager.GetActiveScene().name);
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        yield return null;
    }

    /// <summary>
    /// Stores the best item count under the scene name and its whole-second time under the name
    /// plus "Time". More items always wins, and an equal count replaces the time when it is not
    /// slower. Example: stored 8 items and 120 s, a run of 8 items in 95.7 s stores 95, and a run
    /// of 7 items changes nothing.
    /// </summary>
    private void UpdateScore()
    {
        string sceneName = SceneManager.GetActiveScene().name;

        if (PlayerPrefs.HasKey(sceneName))
        {
            //If itemsFound is greater than the previous highScore, then update score
            if (PlayerPrefs.GetInt(sceneName) < ItemManager.instance.itemsFound)
            {
                PlayerPrefs.SetInt(sceneName, ItemManager.instance.itemsFound);
                PlayerPrefs.SetInt(sceneName + "Time", (int)GameManager.instance.timer.gameplayDuration);
            }

            //If itemsFound is the same as highScore
            //AND if the gameplayDuration is lower than the previous gameplayDuration, then update score
            else if (PlayerPrefs.GetInt(sceneName) == ItemManager.instance.itemsFound && PlayerPrefs.GetInt(sceneName + "Time") >= (int)GameManager.instance.timer.gameplayDuration)
            {
                PlayerPrefs.SetInt(sceneName + "Time", (int)GameManager.instance.timer.gameplayDuration);
            }

        }
        else
        {
            //If it is a new level
            PlayerPrefs.SetInt(sceneName, ItemManager.instance.itemsFound);
            PlayerPrefs.SetInt(sceneName + "Time", (int)GameManager.instance.timer.gameplayDuration);
        }
    }
}
