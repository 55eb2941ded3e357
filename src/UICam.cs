/*
 * Exposes the UICam object's Camera through a static getter, which returns null until a UICam has
 * run Awake.
 */
using UnityEngine;

public class UICam : MonoBehaviour
{
    private static Camera cam;

    void Awake()
    {
        cam = GetComponent<Camera>();
    }

    public static Camera Get()
    {
        return cam;
    }
}
