/*
 * Places a collectible bulb at a random hint spot, or hides it, and turns a tap on it into one
 * extra hint. On a valid tap it stops physics, spawns a black-hole object, shrinks the heart and
 * plays a burst effect. Update then flies the black hole to the heart icon. On arrival Update adds
 * one hint, saves the count under "HintCount", pulses the icon and starts the cursor effect.
 * OnMouseDown, Update and OnMouseUp together tell a tap from a drag, using the press position and
 * the latest sampled cursor position.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BulbController : MonoBehaviour
{
    Rigidbody2D rb;
    [SerializeField]  private GameObject heart;
    private Vector2 heartScale;
    [SerializeField]  private GameObject bulbBody;
    [SerializeField]  private GameObject blackHolePrefab;
    [SerializeField]  private GameObject triggerFeedbackObject;
    /// <summary>
    /// Original scale of the feedback object, kept so the tap tween can grow it back from zero.
    /// </summary>
    private Vector3 triggerFeedbackObjStartScale;

    GameObject blackHoleObject;
    bool isBlackHoleToCursor;
    [SerializeField] private List<Transform> hintBulpPositions = new List<Transform>();
    private AudioSource audioSource;
    [SerializeField] private AudioClip plusOneAudio;
    [SerializeField] private AudioClip scoreUIScaleAudio;

    private Vector2 mouseCurentPos;

    private Vector2 mouseClickPos;
    private bool readMousePos;
    private void Awake()
    {
        // The integer Random.Range excludes its upper bound, so index is 0 or 1 and the bulb is
        // kept about half the time.
        int index = Random.Range(0, 2);
        // Only used in the kept branch, where hintBulpPositions must hold at least one entry or
        // the indexing fails.
        int hintIndex = Random.Range(0, hintBulpPositions.Count);
        if (index == 0)
        {
            gameObject.SetActive(true);
            transform.position = hintBulpPositions[hintIndex].position;
            transform.rotation = hintBulpPositions[hintIndex].rotation;

            if (triggerFeedbackObject != null)
            {
                // Places the feedback object 0.385 world units right of the chosen spot.
                triggerFeedbackObject.transform.position = hintBulpPositions[hintIndex].position + new Vector3(0.385f , 0, 0);
            }
        }
        else
        {
            // The rest of Awake still runs after the object is deactivated.
            gameObject.SetActive(false);
        }

        rb = GetComponent<Rigidbody2D>();
        // The bulb stays fixed in place until it is tapped.
        rb.constraints = RigidbodyConstraints2D.FreezeAll;

        audioSource = GetComponent<AudioSource>();

        
        if (heart != null)
        {
            heartScale = heart.transform.localScale;
        }

        if(triggerFeedbackObject!=null)
        {
            triggerFeedbackObject.SetActive(false);
            triggerFeedbackObjStartScale = triggerFeedbackObject.transform.localScale;
            // Hidden at zero scale so the tap tween grows it from nothing back to the stored
            // scale.
            triggerFeedbackObject.transform.localScale = Vector3.zero;
        }
    }

    private void OnMouseDown()
    {
        if (GameManager.instance.isMouseInteractionTutorialComplete)
        {
            mouseClickPos = Input.mousePosition;
            // From here Update samples the cursor every frame until release.
            readMousePos = true;
        }
    }
    private void OnMouseUp()
    {
        if (GameManager.instance.isMouseInteractionTutorialComplete)
        {
            readMousePos = false;
            // A release more than 3 pixels from the press point counts as a drag, and nothing is
            // collected.
            if (Vector2.Distance(mouseClickPos, mouseCurentPos) > 3f)
            {
                return;
            }
            if (GameManager.instance.isGameStarted)
            {
                // Stops the physics body so the bulb can no longer be hit or moved once collected.
                GetComponent<Rigidbody2D>().simulated = false;
                blackHoleObject = Instantiate(blackHolePrefab, transform.position, transform.rotation);
                isBlackHoleToCursor = true;
                if (heart != null)
                {
                    audioSource.clip = plusOneAudio;
                    // If both the heart and the feedback object are set, the same clip is
                    // restarted in the next block.
                    audioSource.Play();
                    heart.transform.DOScale(Vector2.zero, 0.5f).SetEase(Ease.InBack);
                }
                if (triggerFeedbackObject != null)
                {
                    audioSource.clip = plusOneAudio;
                    audioSource.Play();
                    triggerFeedbackObject.SetActive(true);
                    triggerFeedbackObject.transform.DOScale(triggerFeedbackObjStartScale, 0.5f).SetEase(Ease.OutBack);

                    // The copy is parented to the feedback object and reset to its local origin at
                    // unit scale. It then doubles in size while fading over one second and
                    // destroys itself at the end.
                    GameObject clickEfx = Instantiate(triggerFeedbackObject, triggerFeedbackObject.transform);

                    clickEfx.transform.localPosition = Vector3.zero;
                    clickEfx.transform.localRotation = Quaternion.identity;
                    clickEfx.transform.localScale = Vector3.one;

                    clickEfx.transform.DOScale(clickEfx.transform.localScale * 2.0f, 1.0f);
                    clickEfx.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 1.0f).OnComplete(delegate ()
                    {
                        Destroy(clickEfx);
                    });
                }
            }
        }
    }

    private void Update()
    {
        if(readMousePos)
        {
            mouseCurentPos = Input.mousePosition;
        }

        if(isBlackHoleToCursor)
        {
            Vector3 heartPos = GameManager.instance.hintIconHeart.transform.position;
            // The z is dropped so the 2D distance check is not affected by the icon's depth.
            heartPos.z = 0;
            // Moves at 10 units per second. At 60 fps one frame is about 0.0167 s, a step of about
            // 0.167 units.
            blackHoleObject.transform.position = Vector2.MoveTowards(blackHoleObject.transform.position, heartPos, Time.deltaTime * 10.0f);

            // Within 0.2 units the flight ends. Clearing isBlackHoleToCursor below makes this
            // block run once per tap.
            if(Vector2.Distance(blackHoleObject.transform.position, heartPos) <= 0.2f)
            {
                GameManager.instance.hintManager.hintsAvailable++;
                PlayerPrefs.SetInt("HintCount", GameManager.instance.hintManager.hintsAvailable);
                TweenCursorScale();

                // Kills any pulse still running from an earlier bulb and resets the scale to one,
                // so pulses never stack or grow the icon.
                DOTween.Kill("heartScale");
                GameManager.instance.hintIconHeart.transform.localScale = Vector3.one;
                GameManager.instance.hintIconHeart.transform.DOPunchScale(GameManager.instance.hintIconHeart.transform.localScale * 0.5f, 0.5f, 5, 0.25f).SetId("heartScale");
                isBlackHoleToCursor = false;
                blackHoleObject.GetComponentInChildren<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 0.5f);
                blackHoleObject.GetComponentInChildren<TrailRenderer>().DOTime(0, 0.75f);
                audioSource.clip = scoreUIScaleAudio;
                audioSource.Play();
            }
        }
    }

    void TweenCursorScale()
    {
        blackHoleObject.GetComponent<ParticleSystem>().Play();
        // The coroutine is started by name on the GameManager's CursorModifier, so it runs on that
        // component, and the name string must match the method.
        GameManager.instance.gameObject.GetComponent<CursorModifier>().StartCoroutine("InvertCursor");
    }
}
