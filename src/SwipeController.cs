/*
 * Turns touch input into swipe and tap events. A touch starts valid: dragging past a threshold
 * fires one swipe and ends validity, while lifting a still-valid touch fires a tap. Validity also
 * runs out timeLimit seconds after touch down. Straight-line finger travel per touch adds to a
 * static total that GetTotalDistance converts to centimetres.
 */
using UnityEngine;
using EventExtensions;

public class SwipeController : Touchable
{
    public static SwipeController instance;

    bool valid = false;
    Vector2 startPos;

    float swipeThreshold;
    float horizontalSwipeThreshold;
    public bool isSwipeAreaSquare;

    public static float totalSwipeDistance;
    float timeLimit = 2;
    static float pixelToCentimeterRatio;
    readonly bool loggingEnabled = false;
    
    
    public static event EventExtensions.EventDelegate SwipeStartedEvent;
    public static event EventExtensions.EventDelegate<Direction> SwipeEvent;
    public static event EventExtensions.EventDelegate TapEvent;


    void Awake()
    {
        instance = this;

        // The vertical threshold is 4.5% of the shorter screen side, e.g. 48.6 px on 1080x1920;
        // the horizontal one is double that (97.2) unless the area is square.
        if (Screen.width > Screen.height)
            swipeThreshold = Screen.height * 0.045f;
        else
            swipeThreshold = Screen.width * 0.045f;

        horizontalSwipeThreshold = isSwipeAreaSquare ? swipeThreshold : swipeThreshold * 2;

        // Screen.dpi is 0 when unknown, so 220 is used then; 2.5 / dpi turns pixels into
        // approximate centimetres.
        float dpi = Mathf.Approximately(Screen.dpi, 0.0f) ? 220.0f : Screen.dpi;
        pixelToCentimeterRatio = (1 / dpi) * 2.5f;
    }

    public override void OnTouchDown()
    {
        SwipeStartedEvent.Fire();

        // Invalidate runs after timeLimit (2 s), so a long hold gives neither a swipe nor a tap.
        this.Reinvoke(Invalidate, timeLimit);
        startPos = Input.mousePosition;
        valid = true;
    }
    
    public override void OnTouchDrag()
    {
        Vector2 dir = (Vector2) Input.mousePosition - startPos;

        if (valid)
        {
            // Horizontal is tested first, so a drag past both thresholds counts as left or right.
            if (dir.x < -horizontalSwipeThreshold)
            {
                FireSwipe(Direction.Left);
            }
            else if (dir.x > horizontalSwipeThreshold)
            {
                FireSwipe(Direction.Right);
            }
            else if (dir.y > swipeThreshold)
            {
                FireSwipe(Direction.Forward);
            }
            else if (dir.y < -swipeThreshold)
            {
                FireSwipe(Direction.Backward);
            }
        }
    }

    public override void OnTouchUp()
    {
        // A swipe moves startPos, so after one only the travel from the swipe point is counted.
        totalSwipeDistance += Vector2.Distance(Input.mousePosition, startPos);

        if (valid)
        {
            TapEvent.Fire();
            CancelInvoke();
            valid = false;
        }
    }

    void FireSwipe(Direction direction)
    {
        SwipeEvent.Fire(direction);
        // Moving startPos and clearing valid allow one swipe per touch.
        startPos = Input.mousePosition;
        valid = false;
    }

    public void Invalidate()
    {
        valid = false;
    }

    public void ToggleSwipeShape()
    {
        if (isSwipeAreaSquare)
        {
            isSwipeAreaSquare = false;
            horizontalSwipeThreshold = swipeThreshold * 2;
        }
        else
        {
            isSwipeAreaSquare = true;
            horizontalSwipeThreshold = swipeThreshold;
        }
    }

    public static void ResetTotalDistance()
    {
        totalSwipeDistance = 0f;
    }

    public static int GetTotalDistance()
    {
        // 880 px at 220 dpi gives 880 * 2.5 / 220 = 10 cm, floored to an int.
        return (totalSwipeDistance * pixelToCentimeterRatio).ToFloorInt();
    }
}
