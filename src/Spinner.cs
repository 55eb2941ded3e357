/*
 * Spins its object around the local z axis at speed degrees per second; at 300 and 60 frames per
 * second that is 5 degrees a frame.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    public float speed = 300f;
    private Vector3 currentRotation;
    private Transform tf;

    void Awake()
    {
        tf = transform;
        // The angle accumulates in this copy, starting from the object's initial rotation.
        currentRotation = tf.localEulerAngles;
    }

    void Update()
    {
        currentRotation.z += speed * Time.deltaTime;
        tf.localEulerAngles = currentRotation;
    }
}
