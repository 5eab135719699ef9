/*
 * Runs a one-time tutorial bulb that teaches the player to tap for hint points. Unless
 * "hintTutorialComplete" is already saved, it shows a prompt and waits for a tap that is not a
 * drag. The tap saves that key and grants the same hint reward as the normal bulb. A black hole
 * flies to the heart icon, and on arrival Update adds a hint and saves "HintCount". The tap also
 * starts a timed chain of text fades, and the ShowMessages coroutine swaps in follow-up messages.
 */
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BulbTutorial : MonoBehaviour
{
    Rigidbody2D rb;
    [SerializeField] private GameObject heart;
    private Vector2 heartScale;
    [SerializeField] private GameObject bulbBody;
    [SerializeField] private GameObject blackHolePrefab;
    [SerializeField] private GameObject triggerFeedbackObject;

    GameObject blackHoleObject;
    bool isBlackHoleToCursor;
    private AudioSource audioSource;
    [SerializeField] private AudioClip plusOneAudio;
    [SerializeField] private AudioClip scoreUIScaleAudio;

    private Vector2 mouseCurentPos;

    private Vector2 mouseClickPos;
    private bool readMousePos;

    [SerializeField] private TextMeshProUGUI hintTutorialText;
    private void Awake()
    {
        // Once the tutorial has been completed in any earlier session, this bulb is hidden, though
        // the rest of Awake still runs.
        if (PlayerPrefs.HasKey("hintTutorialComplete"))
        {
            gameObject.SetActive(false);
        }
        else
        {
            hintTutorialText.text = "Tap on the bulb";
        }

        rb = GetComponent<Rigidbody2D>();
        rb.constraints = RigidbodyConstraints2D.FreezeAll;

        audioSource = GetComponent<AudioSource>();

        if (heart != null)
        {
            heartScale = heart.transform.localScale;
        }
        if(triggerFeedbackObject!=null)
        {
            triggerFeedbackObject.SetActive(false);
            // Starts at zero scale; the tap tween grows it to unit scale, not to a stored scale.
            triggerFeedbackObject.transform.localScale = Vector3.zero;
        }
    }

    private void Start()
    {
        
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
            // A release more than 3 pixels away from the press point is a drag and is ignored.
            if (Vector2.Distance(mouseClickPos, mouseCurentPos) > 3f)
            {
                return;
            }
            if (GameManager.instance.isGameStarted)
            {
                GetComponent<Rigidbody2D>().simulated = false;
                blackHoleObject = Instantiate(blackHolePrefab, transform.position, transform.rotation);
                isBlackHoleToCursor = true;


                // Saved at tap time, so the bulb stays hidden on later loads even if the flight
                // never finishes.
                PlayerPrefs.SetInt("hintTutorialComplete", 1);

                // Timeline from the tap: fade out from 0.5 to 0.7 s, and at 0.7 s ShowMessages
                // swaps in the gain message. The separate tween below fades it back in from 1.5 to
                // 1.8 s.
                hintTutorialText.DOFade(0, 0.2f).SetDelay(0.5f).OnComplete(delegate ()
                {
                    StartCoroutine("ShowMessages");
                });
                hintTutorialText.DOFade(1, 0.3f).SetDelay(1.5f);
                
                if (heart != null)
                {
                    audioSource.clip = plusOneAudio;
                    audioSource.Play();
                    heart.transform.DOScale(Vector2.zero, 0.5f).SetEase(Ease.InBack);
                }
                if (triggerFeedbackObject != null)
                {
                    audioSource.clip = plusOneAudio;
                    audioSource.Play();
                    triggerFeedbackObject.SetActive(true);
                    triggerFeedbackObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

                    // Burst effect: a copy parented to the feedback object doubles in size and
                    // fades over one second, then is destroyed.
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
            heartPos.z = 0;
            // Moves at 10 units per second, reaching the icon's position with z set to 0.
            blackHoleObject.transform.position = Vector2.MoveTowards(blackHoleObject.transform.position, heartPos, Time.deltaTime * 10.0f);

            // Arrival within 0.2 units; the flag is cleared below so the reward is granted once.
            if(Vector2.Distance(blackHoleObject.transform.position, heartPos) <= 0.2f)
            {
                GameManager.instance.hintManager.hintsAvailable++;
                PlayerPrefs.SetInt("HintCount", GameManager.instance.hintManager.hintsAvailable);
                TweenCursorScale();

                // Kills the previous pulse and resets the scale to one before a new pulse, so
                // repeated pulses never compound.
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
        // Started by name on the GameManager's CursorModifier, so it runs on that component.
        GameManager.instance.gameObject.GetComponent<CursorModifier>().StartCoroutine("InvertCursor");
    }

    IEnumerator ShowMessages()
    {
        hintTutorialText.text = "You have gained hint pts!!!";
        // The gain message stays up for 5 s from the start of ShowMessages, about 5.7 s after the
        // tap.
        yield return new WaitForSeconds(5);
        hintTutorialText.DOFade(0, 0.2f).OnComplete(delegate ()
        {
            // Swapped only once the 0.2 s fade-out ends, so the text changes while invisible. The
            // fade-in below starts 1 s after the fade-out begins.
            hintTutorialText.text = "Keep an eye out for more bulbs with heart";
        });
        yield return new WaitForSeconds(1);
        hintTutorialText.DOFade(1, 0.3f);
    }
}
