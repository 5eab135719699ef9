/*
 * Makes a scene object clickable as a hidden item. A release counts only after the mouse tutorial
 * is done and if the pointer moved no more than 3 pixels since the press, so drags are ignored.
 * During play it stops the object's physics, spawns a black-hole object and plays click feedback.
 * Update then moves that object toward the found-items bar at 10 units per second. On arrival it
 * tells ItemManager that an item was found, punches the score UI, fades the object and plays a
 * sound.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(PolygonCollider2D))]
public class MouseInteractionTrigger : MonoBehaviour
{
    Rigidbody2D rb;

    [SerializeField] GameObject triggerFeedbackObject;

    [SerializeField] GameObject blackHolePrefab;
    GameObject blackHoleObject;
    bool isBlackHoleToCursor;

    AudioSource audioSource;

    [SerializeField] AudioClip plusOneAudio;
    [SerializeField] AudioClip scoreUIScaleAudio;

    Vector2 mouseCurentPos;
    Vector2 mouseClickPos;

    bool readMousePos;

    public string hint;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        // FreezeAll keeps the item from moving under physics while it still has a collider for
        // mouse events.
        rb.constraints = RigidbodyConstraints2D.FreezeAll;

        if (triggerFeedbackObject)
        {
            triggerFeedbackObject.SetActive(false);
            // Starting from scale zero lets the click feedback grow out of nothing when it is
            // tweened to 0.1.
            triggerFeedbackObject.transform.localScale = Vector3.zero;
        }

        audioSource = GetComponent<AudioSource>();
    }

    private void OnMouseDown()
    {
        if (GameManager.instance.isMouseInteractionTutorialComplete)
        {
            mouseClickPos = Input.mousePosition;
            readMousePos = true;
        }

    }

    private void OnMouseUp()
    {
        if (GameManager.instance.isMouseInteractionTutorialComplete)
        {
            readMousePos = false;

            // A press at (100, 100) released at (102, 101) is about 2.2 pixels apart and counts. A
            // release 5 pixels away counts as a drag and is ignored.
            if (Vector2.Distance(mouseClickPos, mouseCurentPos) > 3)
                return;

            if (GameManager.instance.isGameStarted)
            {
                GetComponent<Rigidbody2D>().simulated = false;
                blackHoleObject = Instantiate(blackHolePrefab, transform.position, transform.rotation);

                isBlackHoleToCursor = true;

                if (triggerFeedbackObject)
                {
                    audioSource.clip = plusOneAudio;
                    audioSource.Play();

                    triggerFeedbackObject.SetActive(true);
                    triggerFeedbackObject.transform.DOScale(Vector3.one * 0.1f, 0.5f).SetEase(Ease.OutBack);

                    // The clone is parented to the feedback object, grows to twice its size while
                    // fading out, and destroys itself when the fade completes.
                    GameObject clickEfx = Instantiate(triggerFeedbackObject, triggerFeedbackObject.transform);
                    clickEfx.transform.localPosition = Vector3.zero;
                    clickEfx.transform.localRotation = Quaternion.identity;
                    clickEfx.transform.localScale = Vector3.one;
                    clickEfx.transform.DOScale(clickEfx.transform.localScale * 2.0f, 1.0f);
                    clickEfx.GetComponent<SpriteRenderer>().DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f).OnComplete(() =>
                    {
                        Destroy(clickEfx);
                    });
                }
            }
        }
    }

    private void Update()
    {
        if (readMousePos)
        {
            mouseCurentPos = Input.mousePosition;
        }

        if (isBlackHoleToCursor)
        {
            Vector3 screenPos = GameManager.instance.itemFoundBar.transform.position;
            // z is zeroed so the chase happens in the 2D plane of the bar's position.
            screenPos.z = 0.0f;
            blackHoleObject.transform.position = Vector2.MoveTowards(blackHoleObject.transform.position, screenPos, Time.deltaTime * 10.0f);

            // Within 0.2 units counts as arrival. Clearing isBlackHoleToCursor below makes this
            // branch run once per click.
            if (Vector2.Distance(blackHoleObject.transform.position, screenPos) <= 0.2f)
            {
                ItemManager.instance.ItemFound();

                TweenCursorScale();

                //Scale UI for fun
                DOTween.Kill("scoreUIScale");
                GameManager.instance.itemFoundCount.transform.localScale = Vector3.one;
                GameManager.instance.itemFoundCount.transform.DOPunchScale(GameManager.instance.itemFoundCount.transform.localScale * 0.5f, 0.5f, 5, 0.25f).SetId("scoreUIScale");

                isBlackHoleToCursor = false;

                blackHoleObject.GetComponentInChildren<SpriteRenderer>().DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f);
                blackHoleObject.GetComponentInChildren<TrailRenderer>().DOTime(0.0f, 0.75f);

                audioSource.clip = scoreUIScaleAudio;
                audioSource.Play();
            }
        }
    }

    void TweenCursorScale()
    {
        blackHoleObject.GetComponent<ParticleSystem>().Play();

        // Starts the cursor effect as a named coroutine on the CursorModifier beside GameManager.
        GameManager.instance.gameObject.GetComponent<CursorModifier>().StartCoroutine("InvertCursor");
    }
}
