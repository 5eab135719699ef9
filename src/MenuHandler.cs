/*
 * Slides a shutter panel to pause and resume play and to cover the screen before a scene change.
 * Toggling it shut sets Time.timeScale to 0 and raises the shutter by shutterExpandoffset. Every
 * tween uses SetUpdate(true), so the shutter keeps moving while game time is frozen. isShutterOpen
 * records the toggle state, and isShutterFullOpen tells a full opening apart from the partial
 * closed position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MenuHandler : MonoBehaviour
{
    [Header("SHUTTER PROPERTIES")]

    [SerializeField] RectTransform shutterRect;
    /// <summary>
    /// Rest position recorded in Awake, which every opening tween returns to.
    /// </summary>
    Vector2 shutterStartPos;


    [SerializeField] float shutterExpandoffset;
    [SerializeField] RectTransform shutterCloseRect;

    public bool isShutterOpen;
    public bool isShutterFullOpen;
    [SerializeField] GameObject closeButton;

    [SerializeField] BasicButtonAnimator basicButtonAnim;

    AudioSource audioSource;
    private void Awake()
    {
        shutterStartPos = shutterRect.anchoredPosition;
        isShutterOpen = true;
    }

    private void Start()
    {
        closeButton.SetActive(false);
        isShutterFullOpen = true;

        audioSource = GetComponent<AudioSource>();
    }

    public void ToggleMenu()
    {       
        isShutterOpen = !isShutterOpen;

        if (isShutterOpen)
        { 
            Time.timeScale = 1.0f;
            // SetUpdate(true) makes the tween run on unscaled time, which matters while timeScale
            // is 0.
            shutterRect.DOAnchorPos(shutterStartPos, 0.25f).SetId("Shutter").SetUpdate(true);
            closeButton.SetActive(false);
        }
        else
        { 
            Time.timeScale = 0.0f;
            // The closed target is taken relative to the current local position. Converting the
            // Vector3 to Vector2 drops z.
            Vector2 shutterClosedPos = new Vector3(shutterRect.localPosition.x, shutterRect.localPosition.y + shutterExpandoffset, shutterRect.localPosition.z);
            shutterRect.DOLocalMove(shutterClosedPos, 0.25f).SetUpdate(true);
            closeButton.SetActive(true);
        }
    }

    public void CloseShutter(float speed)
    {
        Time.timeScale = 1.0f;
        // Moves to the local position of the close marker, a full cover rather than the pause
        // offset, and keeps time running.
        shutterRect.DOLocalMove(shutterCloseRect.localPosition, speed).SetUpdate(true);
        isShutterOpen = false;
        isShutterFullOpen = false;
    }

    public void OpenShutter(float speed)
    {
        Time.timeScale = 1.0f;
        shutterRect.DOAnchorPos(shutterStartPos, speed).SetUpdate(true);
        isShutterOpen = true;
        isShutterFullOpen = true;
        closeButton.SetActive(false);

        audioSource.Play();
    }

    public void CloseShutterAndLoadScene(float speed, string sceneName)
    {
        Time.timeScale = 1.0f;
        // The scene loads only when the slide completes. timeScale is reset first so the new scene
        // does not start frozen.
        shutterRect.DOLocalMove(shutterCloseRect.localPosition, speed).SetUpdate(true).OnComplete(() =>
        {
            SceneManager.LoadScene(sceneName);
        });
        isShutterOpen = false;
        isShutterFullOpen = false;

        // A button left in its pressed state is toggled back before leaving.
        if(basicButtonAnim.isbuttonPress)
        {
            basicButtonAnim.ToggleButton();
        }

        audioSource.Play();
    }
}
