/*
 * Pinch-zooms and pans the object it sits on with two fingers while drawing is enabled, keeping
 * the scale between 1 and maxZoom. ResetZoom returns to scale 1 at the first local position it saw
 * and records that world position as startPosition, which the pan limits and OffsetToStartPosition
 * measure from.
 */
using UnityEngine;

public class ZoomContainer : Singleton<ZoomContainer>
{
    [SerializeField]
    private float maxZoom = 4f;

    private bool startLocalPositionKnown;
    private Vector3 startLocalPosition;
    private Vector3 startPosition;

    /// <summary>
    /// The world position at zoom 1.
    /// </summary>
    public Vector3 StartPosition
    {
        get { return startPosition; }
    }

    public Vector3 OffsetToStartPosition
    {
        get { return transform.position - startPosition; }
    }

    // CanvasBackground calls this from its Awake, so it may come before this object's Awake.
    public void ResetZoom()
    {
        if (!startLocalPositionKnown)
        {
            startLocalPosition = transform.localPosition;
            startLocalPositionKnown = true;
        }
        transform.localScale = new Vector3(1, 1, 1);
        transform.localPosition = startLocalPosition;
        startPosition = transform.position;
    }

    // Two fingers scale around the pinch's centre and move the canvas with them.
    void Update()
    {
        if (Input.touchCount != 2 || !DrawerMain.instance.DrawingEnabled)
        {
            return;
        }

        Touch touch0 = Input.GetTouch(0);
        Touch touch1 = Input.GetTouch(1);
        Camera camera = Camera.main;
        Vector3 position0 = camera.ScreenToWorldPoint(touch0.position);
        Vector3 position1 = camera.ScreenToWorldPoint(touch1.position);
        Vector3 prevPosition0 = camera.ScreenToWorldPoint(touch0.position - touch0.deltaPosition);
        Vector3 prevPosition1 = camera.ScreenToWorldPoint(touch1.position - touch1.deltaPosition);

        Vector2 prevDistance = prevPosition0 - prevPosition1;
        Vector2 distance = position0 - position1;
        // Frames with fingers less than one world unit apart are skipped, so the ratio below never
        // divides by a near-zero span.
        if (prevDistance.magnitude < 1)
        {
            return;
        }

        float scale = transform.localScale.x;
        // At scale 2, fingers going from 100 to 150 apart give 3; going from 100 to 40 gives 0.8,
        // which is clamped to 1.
        float newScale = Mathf.Clamp(scale * distance.magnitude / prevDistance.magnitude, 1, maxZoom);

        // the point under the previous centre comes under the present centre
        Vector3 prevCenter = (prevPosition0 + prevPosition1) / 2;
        Vector3 center = (position0 + position1) / 2;
        // The offset from the object to the pinch grows by newScale/scale. With the object at x 0,
        // prevCenter 10, centre 10 and scale going from 1 to 2, x becomes -10, so the point that
        // sat at 10 stays at 10.
        Vector3 position = center - (prevCenter - transform.position) * newScale / scale;

        // the canvas stays covered
        int canvasMinY = Singleton<CanvasBackground>.Instance.CanvasMinY;
        int canvasMaxY = canvasMinY + Singleton<CanvasBackground>.Instance.CanvasHeight;
        // With Screen.width 800, startPosition.x 0 and newScale 2, x is held between -800 and 0.
        // At newScale 1 both limits equal startPosition.x, so there is no panning; the same holds
        // for y.
        position.x = Mathf.Clamp(position.x, Screen.width - (Screen.width - startPosition.x) * newScale, startPosition.x * newScale);
        position.y = Mathf.Clamp(position.y, canvasMaxY - (canvasMaxY - startPosition.y) * newScale, canvasMinY - (canvasMinY - startPosition.y) * newScale);
        position.z = transform.position.z;

        transform.localScale = new Vector3(newScale, newScale, 1);
        transform.position = position;
    }
}
