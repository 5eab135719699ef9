/*
 * Gives a UI button hand-made press visuals (sprite swap, a shift of the label and icon, and a
 * text colour change) and plays a click sound on pointer down. It has two modes chosen by
 * isSpring. A spring button shifts its label and icon only while held: pointer down applies the
 * shift and pointer up undoes it. Otherwise each pointer down calls ToggleButton, which flips
 * isbuttonPress, swaps the sprite and applies or undoes the shift. Both paths share
 * DoButtonTextOffset, which measures the icon from the position recorded in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BasicButtonAnimator : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private Sprite buttonRelease;                  // Normal button state Image
    [SerializeField] private Sprite buttonPress;                    // Button pressed state image
    [SerializeField] private bool isSpring;                         // If the button trigger action only when pressed and released
    [SerializeField] private TextMeshProUGUI buttontext;            // Button represnting text
    [SerializeField] private Image buttonIcon;                      // Button icon representing image
    [SerializeField] private Sprite buttonIconPress;                // Button icon pressed state
    [SerializeField] private Sprite buttonIconRelease;              // Button icon release state
    [SerializeField] private Vector2 buttonIconStartPos;            // Button icon start Pos
    [SerializeField] private float buttonPressTextOffset;           // Button press text offset
    public bool isbuttonPress;                                      // Bool to track button press state
    private Image buttonImage;                                      // Represents the button image
    private AudioSource audioSource;
    
    void Awake ()
    {
        // Fetches the Image directly because buttonImage is only cached a few lines below.
        GetComponent<Image>().sprite = buttonRelease;

        if (!isSpring)
        {
            // Only toggle buttons lose the Button's own transition, so their sprite changes come
            // from this script alone; spring buttons keep it.
            gameObject.GetComponent<Button>().transition = Selectable.Transition.None;          //Disable unity animator or other button animation transitions
        }

        buttonImage = GetComponent<Image>();
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        if(buttonIcon != null && buttonIcon.gameObject.activeSelf)
        {
            // Replaces the inspector value with the icon's actual layout position, so pressed and
            // released icon positions are both measured from where the icon really starts.
            buttonIconStartPos = buttonIcon.GetComponent<RectTransform>().anchoredPosition;
        }
    }
    public void ToggleButton()
    {
        // Spring buttons never latch, so toggling would leave them stuck in the pressed look.
        if (isSpring)
        {
            return;
        }

        isbuttonPress = !isbuttonPress;

        if (isbuttonPress)
        {
            buttonImage.sprite = buttonPress;
            DoButtonTextOffset(true);
        }
        else
        {
            buttonImage.sprite = buttonRelease;
            DoButtonTextOffset(false);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        // The sound plays on every press in both modes, before the mode is checked.
        audioSource.Play();
        if (isSpring)
        {
            DoButtonTextOffset(true);
        }
        else
        {
            ToggleButton();
        }
    }

   
    public void OnPointerUp(PointerEventData data)
    {
        // Toggle buttons ignore release; their state changes only on the next press.
        if (isSpring)
        {
            DoButtonTextOffset(false);
        }
    }

    void DoButtonTextOffset(bool isButtonPressed)
    {
        if (isButtonPressed)
        {
            if (buttontext!=null && buttontext.gameObject.activeSelf)
            {
                // Adds the offset to the text's current top offset rather than to a fixed base,
                // keeping its y and forcing x to 0. Example: y of 0 with an offset of -4 gives -4.
                // The release branch resets it to zero.
                buttontext.GetComponent<RectTransform>().offsetMax = new Vector2(0.0f, buttontext.GetComponent<RectTransform>().offsetMax.y + buttonPressTextOffset);
                buttontext.color = Color.white;
            }

            if(buttonIcon!=null && buttonIcon.gameObject.activeSelf)
            {
                buttonIcon.sprite = buttonIconPress;
                // Measured from the recorded start, so the icon lands in the same pressed spot
                // each time.
                float yPos = buttonIconStartPos.y + buttonPressTextOffset;
                buttonIcon.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonIconStartPos.x, yPos);
            }
        }
        else
        {
            if (buttontext != null && buttontext.gameObject.activeSelf)
            {
                buttontext.GetComponent<RectTransform>().offsetMax = new Vector2(0.0f, 0.0f);
                buttontext.color = Color.black;
            }

            if (buttonIcon != null && buttonIcon.gameObject.activeSelf)
            {
                buttonIcon.sprite = buttonIconRelease;
                buttonIcon.GetComponent<RectTransform>().anchoredPosition = buttonIconStartPos;
            }
        }
    }
}
