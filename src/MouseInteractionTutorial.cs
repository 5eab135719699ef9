/*
 * Runs a two-step overlay that teaches dragging and then zooming, and marks the mouse tutorial
 * complete once both are done. It acts only while isMouseTutorial is set and outside the scene at
 * build index 0, and deactivates itself otherwise. A drag of more than 100 pixels ends the first
 * step and any scroll ends the second. Completion is saved in PlayerPrefs and set on GameManager,
 * which unlocks item clicks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

using UnityEngine.UI;

public class MouseInteractionTutorial : MonoBehaviour
{
    [SerializeField] CanvasGroup dragCG;
    [SerializeField] CanvasGroup zoomCG;

    public bool isMouseTutorial;

    bool buttonDown;
    Vector2 clickPos;

    bool dragTutorial = true;
    bool zoomTutorial = true;

    [SerializeField] SwapSprite swapSprite;

    // Start is called before the first frame update
    void Start()
    {
        dragCG.alpha = 0.0f;
        zoomCG.alpha = 0.0f;
    }

    private void OnEnable()
    {
        dragCG.alpha = 0.0f;
        zoomCG.alpha = 0.0f;

        GetComponent<Image>().DOFade(0.8f, 0.5f);

        dragTutorial = true;
        zoomTutorial = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(isMouseTutorial)
        {
            if(SceneManager.GetActiveScene().buildIndex != 0)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    buttonDown = false;
                    clickPos = Vector2.zero;
                }               
                

                if (dragTutorial)
                {
                    // Starting the fade only while alpha is exactly 0 keeps a new fade from being
                    // started every frame once it is under way.
                    if (dragCG.alpha == 0.0f)
                        dragCG.DOFade(1.0f, 0.5f);

                    if (Input.GetMouseButtonDown(0))
                    {
                        buttonDown = true;
                        clickPos = Input.mousePosition;
                    }

                    // The distance is measured in screen pixels from the press point. Releasing
                    // the button resets buttonDown, so the drag has to happen in a single hold.
                    if (buttonDown && Vector2.Distance(clickPos, Input.mousePosition) > 100)
                    {
                        dragCG.DOFade(0.0f, 0.5f).OnComplete(() => zoomCG.DOFade(1.0f, 0.5f));
                        dragTutorial = false;

                        swapSprite.ResetSprite();
                    }
                }
                else if (zoomTutorial)
                {
                    // Scrolling in either direction counts.
                    if (Input.GetAxisRaw("Mouse ScrollWheel") > 0.0f || Input.GetAxisRaw("Mouse ScrollWheel") < 0.0f)
                    {
                        zoomCG.DOFade(0.0f, 0.5f);
                        zoomTutorial = false;

                        PlayerPrefs.SetInt("MouseTutorial", 1);

                        GameManager.instance.isMouseInteractionTutorialComplete = true;

                        GetComponent<Image>().DOFade(0.0f, 0.5f).OnComplete(() =>
                        {
                            // The flag clears only after the overlay fades out, so the next Update
                            // then deactivates the object.
                            isMouseTutorial = false;
                        });
                    }
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }   
}
