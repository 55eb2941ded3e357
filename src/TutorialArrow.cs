/*
 * Tutorial arrow turned to face a swipe direction. On Awake its inner arrow starts an endless loop
 * of bobbing and fading.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
    public GameObject innerArrow;
    void Awake()
    {
        // Both loops ignore the time scale, so they keep running while the game is paused or
        // slowed. Each 1.5 s cycle moves from 0.3 below the local position and fades from alpha
        // 0.3.
        iTween.MoveFrom(innerArrow, iTween.Hash("y", -0.3f, "time", 1.5f, "looptype", iTween.LoopType.loop, "islocal", true, "ignoretimescale", true));
        iTween.FadeFrom(innerArrow, iTween.Hash("alpha", 0.3, "time", 1.5f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.easeOutCubic, "ignoretimescale", true));
    }

    public void SetForDir(Direction dir)
    {
        gameObject.SetActive(true);

        switch (dir)
        {
            case Direction.Right:
                // Z rotation per direction: forward 0, left 90, backward 180, right -90.
                transform.SetLocalEulerZ(-90);
                break;
            case Direction.Forward:
                transform.SetLocalEulerZ(0);
                break;
            case Direction.Left:
                transform.SetLocalEulerZ(90);
                break;
            case Direction.Backward:
                transform.SetLocalEulerZ(180);
                break;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
