/*
 * Shows or hides a shadow object according to the current quality level, re-evaluates when quality
 * changes, and moves the shadow with a bone each frame.
 */
using UnityEngine;

public class CapShadow : MonoBehaviour
{
    public Transform shadowedBone;
    public Transform shadow;

    void Start() {
        // Subscribed here and removed in OnDestroy, so a destroyed component is not called on
        // later quality changes.
        QualityManager.QualityChangedEvent += Reset;
        Reset();
    }

    void OnDestroy() {
        QualityManager.QualityChangedEvent -= Reset;
    }

    public void Toggle(bool enable) {
        shadow.gameObject.SetActive(enable);
    }

    public void Reset() {
        switch(QualityManager.currentLevel) {
        case QualityManager.Level.High:
            // At High quality the object is shown only when Device.SupportsShadows() returns
            // false.
            Toggle(!Device.SupportsShadows());
            break;
        case QualityManager.Level.Med:
            Toggle(true);
            break;
        case QualityManager.Level.Low:
            Toggle(false);
            break;
        }
    }

    void Update() {
        // Runs every frame so the shadow follows the bone as it moves.
        shadow.SetPositionXZ(shadowedBone);
    }
}
