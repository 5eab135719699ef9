/*
 * Slides and fades a hint panel in and out, and keeps its hint lists in step with the scene's
 * interaction triggers. Hovering calls ShowContainer, which rebuilds the lists through
 * GatherHints. Once hovering stops, Update counts two unscaled seconds before HideContainer, whose
 * coroutine waits 1.5 more seconds before tweening out. HintManager owns the hintsActivated
 * counter that NextHint and GatherHints read and change.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HintContainerController : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private HintManager hintManager;

    /// <summary>
    /// Anchored X the panel slides to when hidden; shown is 0.
    /// </summary>
    [SerializeField] private float xMoveOffset = 5f;

    [SerializeField] public TextMeshProUGUI hintText;

    /// <summary>
    /// A hint sits in at most one of these lists, since GatherHints skips hints already in either
    /// and NewHintActivated moves one across.
    /// </summary>
    [SerializeField] public List<string> allHints = new List<string>();
    [SerializeField] public List<string> activatedHints = new List<string>();
    [SerializeField] private int hintIndex = 0;

    private float hideHintTimer = 0f;
    public bool isCursorHovering;
    /// <summary>
    /// Stays true until ShowContainer clears it, so the Update countdown runs only after a show.
    /// </summary>
    private bool isCursorExit = true;

    private void Awake()
    {
        DOTween.Kill("showContainer1");
        DOTween.Kill("showContainer2");
        // Zero-length tweens hide the panel at once, after any show tweens are killed.
        GetComponent<RectTransform>().DOAnchorPosX(xMoveOffset ,0f).SetId("hideContainer1").OnComplete(() => { canvasGroup.interactable = false; });
        canvasGroup.DOFade(0f, 0f).SetId("hideContainer2").OnComplete(() => { canvasGroup.blocksRaycasts = false; });
    }

    private void Start()
    {
        GatherHints();
    }

    void Update()
    {
        if (!isCursorHovering)
        {
            if(isCursorExit == false)
            {
                // Unscaled time keeps the countdown running when the time scale is 0.
                hideHintTimer += Time.unscaledDeltaTime;
                if (hideHintTimer > 2f)
                {
                    HideContainer();
                    isCursorExit = true;
                    hideHintTimer = 0f;
                }
            }
            
        }
        else
        {
            hideHintTimer = 0f;
        }
    }

    public void HideContainer()
    {
        isCursorExit = true;
        // Started by name so ShowContainer can cancel it by the same name during the wait below.
        StartCoroutine("HideAfterDelay");
    }

    IEnumerator HideAfterDelay()
    {
        yield return new WaitForSecondsRealtime(1.5f);

        DOTween.Kill("showContainer1");
        DOTween.Kill("showContainer2");
        // Input is switched off only when each tween completes, so the panel stays clickable while
        // it fades.
        GetComponent<RectTransform>().DOAnchorPosX(xMoveOffset, 0.6f).SetUpdate(true).SetId("hideContainer1").OnComplete(() => { canvasGroup.interactable = false; });
        canvasGroup.DOFade(0f, 0.4f).SetUpdate(true).SetId("hideContainer2").OnComplete(() => { canvasGroup.blocksRaycasts = false; });
    }

    public void ShowContainer()
    {
        isCursorExit = false;
        isCursorHovering = true;
        GatherHints();
        StopCoroutine("HideAfterDelay");
        DOTween.Kill("hideContainer1");
        DOTween.Kill("hideContainer2");
        // Input is switched on before the tweens start, so the panel responds while fading in.
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        GetComponent<RectTransform>().DOAnchorPosX(0f, 0.3f).SetUpdate(true).SetId("showContainer1");
        canvasGroup.DOFade(1f, 0.2f).SetUpdate(true).SetId("showContainer2");
    }

    private void GatherHints()
    {
        if (ItemManager.instance)
        {
            for (int i = 0; i < ItemManager.instance.kookyTriggers.Count; i++)
            {
                // A trigger with a simulated Rigidbody2D counts as still in play, so its hint is
                // kept available.
                if (ItemManager.instance.kookyTriggers[i].GetComponent<Rigidbody2D>().simulated == true)
                {
                    if (!allHints.Contains(ItemManager.instance.kookyTriggers[i].GetComponent<MouseInteractionTrigger>().hint) && !activatedHints.Contains(ItemManager.instance.kookyTriggers[i].GetComponent<MouseInteractionTrigger>().hint))
                    {
                        allHints.Add(ItemManager.instance.kookyTriggers[i].GetComponent<MouseInteractionTrigger>().hint);
                    }
                }
                else
                {
                    // A non-simulated trigger takes its hint out of both lists.
                    string str = ItemManager.instance.kookyTriggers[i].GetComponent<MouseInteractionTrigger>().hint;
                    if (allHints.Contains(str))
                    {
                        allHints.Remove(str);
                    }
                    if (activatedHints.Contains(str))
                    {
                        int deletedIndex = activatedHints.IndexOf(str);
                        Debug.Log("deleted index: " + deletedIndex);
                        activatedHints.Remove(str);
                        hintManager.hintsActivated--;
                        hintText.text = "deleted";

                        // Shows the hint that slid into the deleted slot, or wraps to the first.
                        // E.g. with A, B, C active, deleting B leaves A, C and shows C at index 1;
                        // deleting C leaves A, B, and index 2 is out of range, so A is shown.
                        if (activatedHints.Count > 1)
                        {
                            if (deletedIndex < activatedHints.Count)
                            {
                                hintText.text = activatedHints[deletedIndex];
                                hintIndex = deletedIndex;
                            }
                            else
                            {
                                hintText.text = activatedHints[0];
                                hintIndex = 0;
                            }
                        }
                        else if (activatedHints.Count == 1)
                        {
                            hintText.text = activatedHints[0];
                            hintIndex = 0;
                        }
                        else
                        {
                            hintManager.hintsActivated = 0;
                            hintText.text = "Empty";
                            hintIndex = 0;
                        }
                    }
                }
            }
        }
    }

    public void NextHint()
    {
        if (hintManager.hintsActivated > 0)
        {
            // The callback reads hintIndex 0.1 s later, after the increment below: with hintIndex
            // 0, activatedHints[1] is shown.
            hintText.transform.DOScale(Vector3.zero, 0.1f).SetUpdate(true).OnComplete(() => {
                hintText.text = activatedHints[hintIndex];
            });
            hintText.transform.DOScale(Vector3.one, 0.1f).SetDelay(0.12f).SetUpdate(true);
            hintIndex += 1;
            // Wraps at the manager's counter, so cycling relies on it matching
            // activatedHints.Count.
            if (hintIndex >= hintManager.hintsActivated)
            {
                hintIndex = 0;
            }
        }
    }

    public void NewHintActivated()
    {
        // The int Range excludes its upper bound, so any index can be drawn;
        // HintManager.ActivateHint keeps allHints from being empty here.
        int randomIndex = Random.Range(0, allHints.Count);
        activatedHints.Add(allHints[randomIndex]);
        allHints.Remove(allHints[randomIndex]);
        hintText.transform.DOScale(Vector3.zero, 0.1f).SetUpdate(true).OnComplete(() => {
            hintText.text = activatedHints[activatedHints.Count - 1];
        
        });
        hintText.transform.DOScale(Vector3.one, 0.1f).SetDelay(0.12f).SetUpdate(true);
        hintIndex = activatedHints.Count - 1;
    }
}
