/*
 * Pops a tutorial prefab up in front of the UI camera for a short flash: it fades in, grows from
 * half size, fades out and then destroys itself.
 */
using UnityEngine;

public class TutorialGo : MonoBehaviour
{
    public static void Spawn()
    {
        CreationHelper.SpawnLocal(Resources.Load("Prefabs/Other/TutorialGO") as GameObject, UICam.Get().transform, new Vector3(0, 0.3f, 2));
    }

    void Start()
    {
        // Timeline: fade in from 0 to 0.2 s, scale from 0 to 0.6 s, fade out from 0.3 to 0.5 s,
        // destroy at 0.7 s.
        iTween.FadeFrom(gameObject, iTween.Hash("amount", 0f, "time", 0.2f));
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.6f));
        iTween.FadeTo(gameObject, iTween.Hash("amount", 0f, "time", 0.2f, "delay", 0.3f));
        
        this.Invoke(Autodestruct, 0.7f);
    }

    void Autodestruct()
    {
        Destroy(gameObject);
    }
}
