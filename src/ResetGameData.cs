/*
 * Runs a confirm-reset dialog. ShowPromptResetData fades the prompt in, and HidePrompt fades it
 * out and then deactivates it. ResetPlayerPrefData wipes all PlayerPrefs, fades the prompt out,
 * and then runs ShowConfirmationText, which shows a confirmation for two seconds. Every fade uses
 * unscaled time, so the dialog also works while timeScale is 0.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;

public class ResetGameData : MonoBehaviour
{
    [SerializeField] private CanvasGroup promptCanvasGroup;
    [SerializeField] private TextMeshProUGUI confirmationText;
    [SerializeField] private GameObject yesButton, noButton;

    void Awake()
    {
        promptCanvasGroup.alpha = 0;
        confirmationText.color = new Color(1f, 1f, 1f, 0f);
        promptCanvasGroup.gameObject.SetActive(false);
    }

    public void ShowPromptResetData()
    {
        // A confirmation that is still fading is cancelled by its tween id and by its coroutine
        // name, so it cannot reappear over a reopened prompt. The stop by name works only because
        // the coroutine is started by name.
        DOTween.Kill("fadeConfirmation");
        StopCoroutine("ShowConfirmationText");
        confirmationText.color = new Color(1f, 1f, 1f, 0f);
        promptCanvasGroup.gameObject.SetActive(true);
        promptCanvasGroup.DOFade(1f, 0.25f).SetUpdate(true);
    }

    public void HidePrompt()
    {
        noButton.GetComponent<BasicButtonAnimator>().ToggleButton();
        promptCanvasGroup.DOFade(0f, 0.25f).SetUpdate(true).OnComplete(() =>
        {
            promptCanvasGroup.gameObject.SetActive(false);
        });
    }
    public void ResetPlayerPrefData()
    {
        Debug.Log("player pref reset");
        PlayerPrefs.DeleteAll();
        promptCanvasGroup.DOFade(0f, 0.25f).SetUpdate(true).OnComplete(() =>
        {
            StartCoroutine("ShowConfirmationText");
        });
    }

    IEnumerator ShowConfirmationText()
    {
        yesButton.GetComponent<BasicButtonAnimator>().ToggleButton();
        // In the scene at build index 0, each entry under the map list's content is refreshed, so
        // the wiped data shows at once.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            for (int i = 0; i < MenuScreenPanner.instance.mapSelectionCG.GetComponent<ScrollRect>().content.childCount; i++)
            {
                MenuScreenPanner.instance.mapSelectionCG.GetComponent<ScrollRect>().content.GetChild(i).GetComponent<MapSelectionManager>().UpdateMapData();
            }
        }

        confirmationText.DOColor(new Color(1f, 1f, 1f, 1f), 0.25f).SetUpdate(true).SetId("fadeConfirmation");
        yield return new WaitForSecondsRealtime(2f);

        confirmationText.DOColor(new Color(1f, 1f, 1f, 0f), 0.25f).SetUpdate(true).SetId("fadeConfirmation");
    }
}
