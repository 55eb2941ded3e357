using UnityEngine;

public class MainCam : MonoBehaviour
{
    /// <summary>
    /// Holds the camera from the most recently awakened MainCam; Get returns null before any Awake
    /// has run.
    /// </summary>
    private static Camera cam;

    private void Awake()
    {
        cam = GetComponent<Camera>();
    }

    public static Camera Get()
    {
        return cam;
    }
}
