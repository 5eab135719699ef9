/*
 * Hides the system cursor and draws a sprite in its place. Each frame the sprite moves to the
 * mouse position, converted through a camera that is the first child of the main camera. It
 * switches between press and release images on the left button. InvertCursor, run as a coroutine,
 * shows an inverted image with a scale punch for 0.2 s, then restores the release image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CursorModifier : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer cursorSpriteRenderer;

    [SerializeField]
    private Sprite cursorPress;
    [SerializeField]
    private Sprite cursorRelease;
    [SerializeField]
    private Sprite cursorInvert;

    [SerializeField]
    private Camera mainCam;
    private Camera cursorCam;


    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = false;
        cursorSpriteRenderer.sprite = cursorRelease;
    }

    void Update()
    {
        // Fetches both cameras again whenever Camera.main changes; the cursor camera must be child
        // 0 of the main camera.
        if(mainCam == null || mainCam != Camera.main)
        {
            mainCam = Camera.main;
            cursorCam = mainCam.gameObject.transform.GetChild(0).gameObject.GetComponent<Camera>();
        }

        Vector2 newMousePos;

        // Assigning to a Vector2 drops z, so the sprite is placed at z 0.
        newMousePos = cursorCam.ScreenToWorldPoint(Input.mousePosition);

        cursorSpriteRenderer.gameObject.transform.position = newMousePos;

        if (Input.GetMouseButtonDown(0)) //if primary button pressed
        {
            // Applied again on every press, so the system cursor stays hidden.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = false;

            cursorSpriteRenderer.sprite = cursorPress;
        }

        if(Input.GetMouseButtonUp(0))
        {
            cursorSpriteRenderer.sprite = cursorRelease;
        }
    }

    public IEnumerator InvertCursor()
    {
        cursorSpriteRenderer.sprite = cursorInvert;
        
        DOTween.Kill("CursorScale");
        // The old punch is killed and the scale reset to 0.75 first, so repeated calls start from
        // the same size.
        cursorSpriteRenderer.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        cursorSpriteRenderer.transform.DOPunchScale(cursorSpriteRenderer.transform.localScale * 0.5f, 0.5f, 10, 0.5f).SetId("CursorScale");
        yield return new WaitForSeconds(0.2f);
        
        // The release image comes back even if the button is still held.
        cursorSpriteRenderer.sprite = cursorRelease;
    }
}
