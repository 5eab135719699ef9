/*
 * Plays the title intro. Awake hides every element and holds the Animator. The coroutine enables
 * the Animator after startWaitTime, then waits for TitleAnimationCompleted before fading in the
 * start button. The how-to-play text appears only when the TutorialInitated key exists in
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TitleFader : MonoBehaviour
{
    [SerializeField] private Animator titleAnimator;
    [SerializeField] private CanvasGroup startButtonCG;
    [SerializeField] private TextMeshProUGUI howToPlay;
    [SerializeField] private List<Image> titleElements;
    bool animComplete;
    [SerializeField] private float startWaitTime;

    void Awake()
    { 
        startButtonCG.alpha = 0;
        for (int i = 0; i < titleElements.Count; i++)
        {
            titleElements[i].GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        }
        // The Animator stays off so the intro cannot play before the wait ends.
        titleAnimator.enabled = false;
        howToPlay.color = new Color(1f, 1f, 1f, 0f);
    }

    void Start()
    {
        StartCoroutine("StartTitleAniamtion");
    }

    IEnumerator StartTitleAniamtion()
    {
        yield return new WaitForSeconds(startWaitTime);
        titleAnimator.enabled = true;
        // If TitleAnimationCompleted is never called, the start button never appears.
        yield return new WaitUntil(() => animComplete == true);
        yield return new WaitForSeconds(1.5f);
        startButtonCG.DOFade(1f, 1f);

        if (PlayerPrefs.HasKey("TutorialInitated"))
        {
            howToPlay.DOColor(Color.white, 1f);
        }
    }

    public void TitleAnimationCompleted()
    {
        Debug.Log("anim completed");
        animComplete = true;
    }

} 
