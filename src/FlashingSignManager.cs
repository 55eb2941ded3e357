using UnityEngine;

public class FlashingSignManager : MonoBehaviour
{
    public Material mat;
    public Texture2D texOn;
    public Texture2D texOff;
    bool on;

    void Awake() {
        QualityManager.QualityChangedEvent += SetForQuality;
        SetForQuality();
    }

    void OnDestroy() {
        QualityManager.QualityChangedEvent -= SetForQuality;
    }

    void SetForQuality() {
        if(QualityManager.currentLevel != QualityManager.Level.Low) {
            // Picks a start delay between 0.5 and 1 second and a repeat interval between 0.75 and
            // 1.25 seconds, chosen again on each quality change.
            this.ReinvokeRepeating(Flash, Random.Range(0.5f, 1.0f), Random.Range(0.75f, 1.25f));
        }
        else {
            this.CancelInvoke(Flash);
        }
    }

    void Flash() {
        // Alternates the state on each call, so textures switch on, off, on and so on.
        on = !on;
        mat.mainTexture = on ? texOn : texOff;
    }
}
