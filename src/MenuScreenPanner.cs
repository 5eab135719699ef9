/*
 * Pans the menu between screens by moving one shared root. The tutorial and map-selection screens
 * are placed a canvas width to the right, a quarter canvas height below and three quarters above.
 * A depth-of-field setting is written from motionBlurValue every frame and is tweened to 2 during
 * a pan and back to 5 afterwards. The layout is rebuilt whenever the canvas size changes. A
 * GameManager flag set before returning to the menu makes it jump straight to map selection.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class MenuScreenPanner : MonoBehaviour
{
    public static MenuScreenPanner instance;

    [SerializeField] Volume volume;
    DepthOfField dof;
    [SerializeField] float motionBlurValue;

    [SerializeField] Canvas screenCanvas;

    [SerializeField] RectTransform uiSetRoot;
    [SerializeField] RectTransform mapSelectionScreen;
    [SerializeField] RectTransform tutorialScreen;

    public float panDuration = 0.75f;

    [SerializeField] public CanvasGroup mapSelectionCG;

    [SerializeField] GameObject paperBG;

    [SerializeField] Vector2 canvasSize;

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // With a 1920x1080 canvas, the tutorial screen sits at (1920, -270) and map selection at
        // (1920, 810).
        canvasSize = new Vector2(screenCanvas.GetComponent<RectTransform>().rect.width, screenCanvas.GetComponent<RectTransform>().rect.height);

        // TryGet leaves dof null if the profile has no depth-of-field override.
        volume.profile.TryGet<DepthOfField>(out dof);
        motionBlurValue = 5.0f;

        tutorialScreen.DOLocalMove(new Vector2(canvasSize.x, -canvasSize.y / 4.0f), 0.0f);
        mapSelectionScreen.DOLocalMove(new Vector2(canvasSize.x, canvasSize.y - (canvasSize.y / 4.0f)), 0.0f);
        mapSelectionCG.alpha = 0.0f;


        // The flag is cleared before use so that only this one return skips straight to map
        // selection, with a pan speed of 0.
        if(GameManager.instance.loadingToMenuScene)
        {
            GameManager.instance.loadingToMenuScene = false;
            MoveToMapSelection(0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        dof.focusDistance.value = motionBlurValue;

        // Re-places both screens instantly whenever the canvas is resized, so later pans still
        // line up.
        if (canvasSize.x != screenCanvas.GetComponent<RectTransform>().rect.width || canvasSize.y != screenCanvas.GetComponent<RectTransform>().rect.height)
        {
            canvasSize = new Vector2(screenCanvas.GetComponent<RectTransform>().rect.width, screenCanvas.GetComponent<RectTransform>().rect.height);

            tutorialScreen.DOLocalMove(new Vector2(canvasSize.x, -canvasSize.y / 4.0f), 0.0f);
            mapSelectionScreen.DOLocalMove(new Vector2(canvasSize.x, canvasSize.y - (canvasSize.y / 4.0f)), 0.0f);
        }
    }

    public void MoveToTutorial()
    {
        PlayerPrefs.SetString("TutorialInitated", "true");

        tutorialScreen.gameObject.SetActive(true);

        BlurScreen();

        // The shared paper background is moved under whichever screen is about to be shown, so it
        // travels with that screen.
        paperBG.transform.SetParent(tutorialScreen.transform);
        // Moving the root to (-1920, 270) cancels the tutorial screen's (1920, -270) offset and
        // brings that screen to the centre.
        uiSetRoot.DOLocalMove(new Vector2(-canvasSize.x, canvasSize.y/ 4.0f), panDuration).SetDelay(0.1f).OnComplete(ClearBlur);
    }

    public void DecideWhetherTutorial()
    {
        // The key written in MoveToTutorial means the tutorial is shown only once. Later visits
        // pan to map selection over one second.
        if(PlayerPrefs.HasKey("TutorialInitated"))
        {
            MoveToMapSelection(1);
        }
        else
        {
            MoveToTutorial();
        }
    }


    public void MoveToMapSelection(float panSpeed)
    {
        BlurScreen();

        paperBG.transform.SetParent(mapSelectionScreen.transform);

        uiSetRoot.DOLocalMove(new Vector2(-canvasSize.x, -canvasSize.y + (canvasSize.y / 4.0f)), panSpeed).SetDelay(0.1f).OnComplete(() =>
        {
            // The blur clears only after the 5-second fade-in of the map list finishes.
            mapSelectionCG.DOFade(1.0f, 5f).OnComplete(ClearBlur);
        });
    }

    void BlurScreen()
    {
        DOTween.To(() => motionBlurValue, x => motionBlurValue = x, 2.0f, 0.1f);
    }

    void ClearBlur()
    {
        DOTween.To(() => motionBlurValue, x => motionBlurValue = x, 5.0f, 0.25f);
    }
}
