/*
 * Pans and zooms an orthographic camera inside a rectangle taken from a sprite's world bounds,
 * using mouse drag and scroll wheel, or a two-finger pinch on touch screens. Each frame, Update
 * ignores input while the pointer is over UI. Two or more touches go to pinch zoom, and anything
 * else goes to PanCamera and ZoomCamera. Panning and zooming both clamp their target through
 * ClampCameraMovement, which reads newCamOrthoSize, so that field must be set before every clamp.
 * Moves and size changes are DOTween tweens with ids, and each new request kills the running tween
 * with its id first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class CameraMovement : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static CameraMovement instance;

    [SerializeField]
    private Camera cam;
    
    /// <summary>
    /// World point under the mouse when the left button went down; drag offsets are measured from
    /// it.
    /// </summary>
    private Vector3 dragorigin;

    [SerializeField]
    private SpriteRenderer boundarySprite;

    /// <summary>
    /// The edges are computed once in Awake, so moving or resizing the boundary sprite later has no
    /// effect.
    /// </summary>
    private float boundMinX;
    private float boundMaxX;
    private float boundMinY;
    private float boundMaxY;

    private float camWidth;
    private float camHeight;

    /// <summary>
    /// Size used by the next clamp: PanCamera sets it to the current size, Zoom sets it to the
    /// requested size, and ClampCameraMovement may lower it by one step.
    /// </summary>
    private float newCamOrthoSize;

    /// <summary>
    /// Only the sign of a zoom input matters, so every zoom request changes the size by exactly
    /// this step.
    /// </summary>
    private float zoomStep = 1f;
    private float minZoom = 2f; //zoom in
    private float maxZoom = 100f; //zoom out

    //ALL THESE VALUES ARE FOR PHONE CAMERAS ONLY

    private float lastTouchDist;
    private float touchDist;
    
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        //SAVING THE BOUNDARY EDGES
        boundMinX = boundarySprite.transform.position.x - boundarySprite.bounds.size.x / 2f; //left edge of sprite
        boundMaxX = boundarySprite.transform.position.x + boundarySprite.bounds.size.x / 2f; //right edge
        boundMinY = boundarySprite.transform.position.y - boundarySprite.bounds.size.y / 2f; //the bottom edge
        boundMaxY = boundarySprite.transform.position.y + boundarySprite.bounds.size.y / 2f; //the top edge
    }

    private void Start()
    {
        // The camera starts fully zoomed in at size 2, and CameraPanAtStart can later tween it
        // out.
        cam.orthographicSize = minZoom;
    }

    private void Update()
    {
        if (EventSystem.current.IsPointerOverGameObject()) //IF UI ELEMENT IS PRESSED
        {
            return;
        }

        #region MobileControls
        // Pinch example: if the finger spread grows from 200 to 220 pixels between frames, Zoom(1)
        // lowers the size by one step; an equal spread triggers no zoom.
        if (Input.touchCount >= 2)
        {
            var touch1 = Input.GetTouch(0);
            var touch2 = Input.GetTouch(1);

            if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
            {
                // The baseline is set when a finger lands and refreshed on each move, so each
                // move compares against the spread of the frame before.
                lastTouchDist = Vector2.Distance(touch1.position, touch2.position);
            }

            if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                touchDist = Vector2.Distance(touch1.position, touch2.position);

                if (touchDist > lastTouchDist)
                {
                    Zoom(1f); //zoom in
                }
                if (touchDist < lastTouchDist)
                {
                    Zoom(-1f); //zoom out
                }
                lastTouchDist = touchDist;
            }
        }
        else
        {
            PanCamera();
            ZoomCamera();
        }
        #endregion
    }

    public void CameraPanAtStart()
    {
        // Tweens the size to minZoom + 4 (6) over 1.5 s after 0.7 s; the "PanAtStart" id lets Zoom
        // cancel it.
        cam.DOOrthoSize((minZoom + 4f), 1.5f).SetDelay(0.7f).SetId("PanAtStart");
    }

    private void PanCamera()
    {

        if (Input.GetMouseButtonDown(0))
        {
            dragorigin = cam.ScreenToWorldPoint(Input.mousePosition);
        }

        if(Input.GetMouseButton(0))
        {
            // The fixed origin minus the current pointer world point gives the move: origin x 5
            // and pointer x 3 moves the camera +2.
            Vector3 difference = (dragorigin - cam.ScreenToWorldPoint(Input.mousePosition));

            newCamOrthoSize = cam.orthographicSize;

            Vector3 targetCamPos = ClampCameraMovement(cam.transform.position + difference);

            DOTween.Kill("camPanning");
            // Z is forced to -10 whatever the clamp returned.
            cam.transform.DOMove(new Vector3 (targetCamPos.x, targetCamPos.y, -10f), 0.5f).SetId("camPanning");
        }
    }

    /// <summary>
    /// Keeps the view, whose half-height is the size and half-width is size × aspect, within the
    /// edges. Example: edges -20..20, size 5, aspect 2 gives half-width 10, so x is limited to
    /// -10..10.
    /// </summary>
    private Vector3 ClampCameraMovement(Vector3 targetPos)
    {
        camHeight = newCamOrthoSize;
        camWidth = newCamOrthoSize * cam.aspect;

        // The half-extents are compared with the right and top edge coordinates, and the size is
        // lowered by one step just once.
        if (camWidth > boundMaxX || camHeight > boundMaxY)
        {
            newCamOrthoSize -= zoomStep;
            camHeight = newCamOrthoSize;
            camWidth = newCamOrthoSize * cam.aspect;
        }

        float minX = boundMinX + camWidth;
        float maxX = boundMaxX - camWidth;
        float minY = boundMinY + camHeight;
        float maxY = boundMaxY - camHeight;

        float x = Mathf.Clamp(targetPos.x, minX, maxX);
        float y = Mathf.Clamp(targetPos.y, minY, maxY);

        return new Vector3(x, y, targetPos.z);
    }

    private void ZoomCamera()
    {
        float value = Input.GetAxis("Mouse ScrollWheel");

        if (value == 0)
        {
            return;
        }

        Zoom(value);
    }

    private void Zoom(float direction)
    {
        DOTween.Kill("PanAtStart");

        float target = 0f;

        if (direction > 0)
        {
            target = cam.orthographicSize - zoomStep;
        }
        else if (direction < 0)
        {
            // A zero direction leaves target at 0, which the later clamp raises to minZoom; the
            // two callers shown never pass 0.
            target = cam.orthographicSize + zoomStep;
        }

        newCamOrthoSize = target;

        #region Panning while zooming
        //For making camera pan and zoom smoothly together
        Vector3 targetPos = ClampCameraMovement(cam.transform.position);

        // Re-clamps the current position with the new size so that the move runs alongside the
        // 0.25 s size tween.
        DOTween.Kill("camPanning");
        cam.transform.DOMove(targetPos, 0.25f).SetId("camPanning");
        #endregion

        // The position clamp above used the unclamped size: zooming in from 2 clamps the position
        // for size 1, yet the size stays 2.
        float zoom = Mathf.Clamp(newCamOrthoSize, minZoom, maxZoom);

        DOTween.Kill("orthoSize");
        cam.DOOrthoSize(zoom, 0.25f).SetId("orthoSize");
    }
}
