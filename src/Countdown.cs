/*
 * Plays a four-step countdown. Init caches the transform, the object, a renderer material and the
 * starting scale, and must run before Play. Activating the object restarts PlayRoutine. Every half
 * second it shows the next texture with a fade-in, a scale-in and a delayed fade-out, plays a coin
 * sound, and deactivates the object after the fourth step.
 */
using System.Collections;
using UnityEngine;

public class Countdown : MonoBehaviour
{
    public Texture2D[] textures;

    Transform tf;
    GameObject go;
    Vector3 initialScale;
    Material mat;

    Hashtable fadeFromParams = iTween.Hash("amount", 0f, "time", 0.15f);
    Hashtable scaleParams = iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.3f, "islocal", true);
    Hashtable fadeToParams = iTween.Hash("amount", 0f, "time", 0.15f, "delay", 0.2f);

    public void Init()
    {
        tf = transform;
        go = gameObject;
        // Renderer.material gives this renderer its own material copy, so texture and alpha
        // changes don't affect other objects.
        mat = GetComponent<Renderer>().material;
        initialScale = tf.localScale;
    }

    public void Play()
    {
        go.SetActive(true);
    }

    void OnEnable()
    {
        this.RestartCoroutine(PlayRoutine);
    }

    IEnumerator PlayRoutine()
    {
        // textures must hold at least four entries; the fourth step passes 5 to the sound call
        // instead of 1.
        for (int i = 0; i < 4; i++)
        {
            tf.localScale = initialScale;
            mat.mainTexture = textures[i];
            mat.SetAlpha(1);
            iTween.FadeFrom(go, fadeFromParams);
            iTween.ScaleFrom(go, scaleParams);
            iTween.FadeTo(go, fadeToParams);

            AudioControl.instance.PlayCoinSound(i == 3 ? 5 : 1);
            yield return new WaitForSeconds(0.5f);
        }
        go.SetActive(false);
    }

    public void Reset()
    {
        go.SetActive(false);
        iTween.Stop(go);
    }
}
