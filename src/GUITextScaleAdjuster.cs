/*
 * Scales x once by the aspect ratio relative to 1.777, so an x of 1 at aspect 1.333 becomes about
 * 0.75, then removes itself.
 */
using UnityEngine;

public class GUITextScaleAdjuster : MonoBehaviour
{
    void Start()
    {
        var trans = transform;
        var scale = trans.localScale;
        scale.x = scale.x / 1.777f * Device.ScreenAspectRaw;
        trans.localScale = scale;
        Destroy(this);
    }
}
