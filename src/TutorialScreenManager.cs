/*
 * Runs a three-question tap-through tutorial on a UI canvas. Awake hides the map button, every
 * item canvas group and the three texts, then starts StartingTutorial, which waits for a first
 * tap. NextQuestion then drives the steps, and DisplayQA shows each question's item, question,
 * answer and hint. Update, the coroutines and NextQuestion share qIndex and isTapped. Once qIndex
 * reaches 3, TutorialComplete shows a closing message and enables the map button.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class TutorialScreenManager : MonoBehaviour
{
    //TUTORIAL
    [SerializeField] private GameObject mapButton;
    private CanvasGroup mapButtonCanvasGroup;
    
    [SerializeField] private List<GameObject> triggers;
    [SerializeField] private List<CanvasGroup> kookyItemCG;
    /// <summary>
    /// -1 means no question has started yet, and Update records taps only in that state. Afterwards
    /// it indexes kookyItemCG, answers and tapOnHints, so each list needs entries 0 to 2.
    /// </summary>
    [SerializeField] private int qIndex=-1;
    
    [SerializeField] private List<string> answers;
    [SerializeField] private List<string> tapOnHints;

    // TUTORIAL CANVAS COMPONENTS
    [SerializeField] private TextMeshProUGUI questionTmPRO;
    [SerializeField] private TextMeshProUGUI answerTmPro;
    [SerializeField] private TextMeshProUGUI tapHintTmPRo;
    
    /// <summary>
    /// Set by Update and cleared by the coroutines after each WaitUntil, so one tap releases only
    /// one wait.
    /// </summary>
    private bool isTapped;
    private bool isTutorialEnd;

    [SerializeField] private List<GameObject> wrongItems;
    [SerializeField] private List<GameObject> correctItems;
    
    
    
    private void Awake()
    {
        mapButtonCanvasGroup = mapButton.GetComponent<CanvasGroup>();
        mapButtonCanvasGroup.alpha = 0;
        mapButtonCanvasGroup.interactable = false;
        mapButtonCanvasGroup.GetComponent<Image>().raycastTarget = false;

        foreach (var tCG in kookyItemCG)
        {
            tCG.blocksRaycasts = false;
            tCG.alpha = 0;
        }
        // Only alpha is zeroed, so the Inspector colour is kept and the later DOColor calls fade
        // the text back in with the same RGB.
        questionTmPRO.color = new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b,0);
        answerTmPro.color = new Color(answerTmPro.color.r, answerTmPro.color.g, answerTmPro.color.b,0);
        tapHintTmPRo.color = new Color(tapHintTmPRo.color.r, tapHintTmPRo.color.g, tapHintTmPRo.color.b,0);
        StartTutorial();
    }


    public void WrongAnswer()
    {
        GetComponent<AudioSource>().Play();
        answerTmPro.text = "Oops!!!";
        answerTmPro.alpha = 1;
        // Killing the tween by id lets repeated wrong taps restart the one-second delay instead of
        // stacking fades.
        DOTween.Kill("wronganswer");
        answerTmPro.DOFade(0, 0.25f).SetDelay(1).SetId("wronganswer");
    }

  
    private void Update()
    {
        // The qIndex check limits this to the opening "Tap anywhere" prompt.
        if (Input.GetMouseButtonDown(0)&&!isTutorialEnd&&qIndex==-1)
        {
            isTapped = true;
        }
    }
    
    
    // TUTORIAL
    
    private void StartTutorial()
    {   StartCoroutine(nameof(StartingTutorial));
        
    }
    private IEnumerator StartingTutorial()
    {
        questionTmPRO.text = "Tap anywhere";
        questionTmPRO.DOColor(new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b, 1), 0.15f);
        yield return new WaitUntil(()=> isTapped);
        isTapped = false;
        // The question shrinks to zero here, and the zero-duration tween below makes it
        // transparent and then restores its scale, so it is hidden but full size before DisplayQA
        // fades it in.
        questionTmPRO.gameObject.GetComponent<RectTransform>().DOScale(Vector2.zero, 0.25f);
        yield return new WaitForSeconds(0.5f);
        questionTmPRO.text = "Tap on the silly one!!";
        questionTmPRO.DOColor(new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b,0), 0f).OnComplete(()=> {questionTmPRO.gameObject.GetComponent<RectTransform>().DOScale(Vector2.one, 0);});
        
        NextQuestion();
    }
    
    public void NextQuestion()
    {
        if (isTutorialEnd)
        {
            return;
        }

        // Each question takes two calls. With qIndex 0 and the answer still transparent, the first
        // call shows answers[0] and schedules a second call one second later. That second call
        // finds the answer opaque, falls to the else branch and moves qIndex to 1. The check
        // compares against the question text's RGB at full alpha.
        if (qIndex != -1 && answerTmPro.color !=new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b, 1))
        {
            answerTmPro.text = answers[qIndex];
            answerTmPro.DOColor(new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b, 1), 0.3f);
            answerTmPro.gameObject.GetComponent<RectTransform>().DOPunchScale(answerTmPro.gameObject.GetComponent<RectTransform>().localScale*0.02f, 0.25f,  1, 0.25f);
            StartCoroutine(nameof(AddDelayToNextQuestion));
            return;
        }
        else
        {
            // StopCoroutine by name only stops coroutines started by name, which is why every
            // StartCoroutine here uses nameof.
            StopCoroutine(nameof(DisplayQA));
            foreach (var tCg  in kookyItemCG)
            {
                tCg.blocksRaycasts = false;
                tCg.alpha = 0;
            }
            
            questionTmPRO.DOColor(new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b, 0), 0.25f);
            answerTmPro.DOColor(new Color(answerTmPro.color.r, answerTmPro.color.g, answerTmPro.color.b, 0), 0.25f);
            tapHintTmPRo.DOColor(new Color(tapHintTmPRo.color.r, tapHintTmPRo.color.g, tapHintTmPRo.color.b, 0), 0.25f);
            qIndex++;
        }

        // Moving from index 2 to 3 ends the tutorial, and the flag makes any later NextQuestion
        // call do nothing.
        if (qIndex>=3)
        {
            isTutorialEnd = true;
            StartCoroutine(nameof(TutorialComplete));
        }
        else
        {
            StartCoroutine(nameof(DisplayQA));
        }
        
    }

    /// <summary>
    /// Interrupts the current question's sequence and advances after one second, without showing
    /// the answer first.
    /// </summary>
    public void DelayToNextQuestion()
    {
        StopCoroutine(nameof(DisplayQA));
        StartCoroutine(nameof(AddDelayToNextQuestion));
    }

    public IEnumerator AddDelayToNextQuestion()
    {
        yield return new WaitForSeconds(1f);
        NextQuestion();
    }
    
    IEnumerator DisplayQA()
    {
        // The previous item is deactivated, while NextQuestion only made it transparent.
        if (qIndex>0)
        {
            kookyItemCG[qIndex-1].gameObject.SetActive(false);
        }
        kookyItemCG[qIndex].DOFade(1, 0.5f);
        kookyItemCG[qIndex].blocksRaycasts = true;
        
        yield return new WaitForSeconds(1f);
        
        questionTmPRO.DOColor(new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b,1), 0.3f);
        questionTmPRO.gameObject.GetComponent<RectTransform>().DOPunchScale(questionTmPRO.gameObject.GetComponent<RectTransform>().localScale*0.02f, 0.25f,  1, 0.25f);

        // Clears any tap that arrived during the one-second wait, so the answer appears only after
        // a tap made once the question is visible.
        isTapped = false;
        yield return new WaitUntil(() => isTapped);
        isTapped = false;
        
        answerTmPro.text = answers[qIndex];
        answerTmPro.DOColor(new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b, 1), 0.3f);
        answerTmPro.gameObject.GetComponent<RectTransform>().DOPunchScale(answerTmPro.gameObject.GetComponent<RectTransform>().localScale*0.02f, 0.25f,  1, 0.25f);
        
        yield return new WaitUntil(() => isTapped);
        isTapped = false;
        
        tapHintTmPRo.text = tapOnHints[qIndex];
        tapHintTmPRo.DOColor(new Color(tapHintTmPRo.color.r, tapHintTmPRo.color.g, tapHintTmPRo.color.b,1), 0.3f);
        tapHintTmPRo.gameObject.GetComponent<RectTransform>().DOPunchScale(tapHintTmPRo.gameObject.GetComponent<RectTransform>().localScale*0.02f, 0.25f,  1, 0.25f);

    }

    private IEnumerator TutorialComplete()
    {
        yield return new WaitForSeconds(1f);
        questionTmPRO.text = "Well Done!! Spot more silly ones in the world";
        questionTmPRO.DOColor(new Color(questionTmPRO.color.r, questionTmPRO.color.g, questionTmPRO.color.b,1), 0.3f);
        questionTmPRO.gameObject.GetComponent<RectTransform>().DOPunchScale(questionTmPRO.gameObject.GetComponent<RectTransform>().localScale*0.02f, 0.25f,  1, 0.25f);
        yield return new WaitForSeconds(1f);
        
        // The map button becomes visible and clickable only here, two seconds after the last
        // question.
        mapButtonCanvasGroup.DOFade(1, 0.25f);
        mapButtonCanvasGroup.interactable = true;
        mapButtonCanvasGroup.GetComponent<Image>().raycastTarget = true;
    }
}
