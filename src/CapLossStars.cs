/*
 * Moves this object each frame to sit a fixed height above the head bone, keeping the bone's x and
 * z, and shows or hides the whole object on request.
 */
using UnityEngine;

public class CapLossStars : MonoBehaviour
{
    public float height;
    public Transform headBone;

    Transform tf;

    void Awake() {
        tf = this.transform;
    }

    void Update() {
        var p = headBone.position;
        tf.position = new Vector3(p.x, p.y + height, p.z);
    }

    public void Toggle(bool enable) {
        this.gameObject.SetActive(enable);
    }
}
