/*
 * Draws a text mesh, and optionally a shop display, through a camera that stays disabled and
 * renders only on explicit Render calls. Awake stores the instance in a static field so that the
 * static SwitchTexture, Bake, BakeShop and LeaveShop methods can reach it, which means Awake must
 * run before any of them is called. Update renders once and then disables itself, and resuming
 * from pause re-enables it for one more render.
 */
using UnityEngine;

public class CapTextBaker : MonoBehaviour
{
    static CapTextBaker instance;
    Camera cam;
    public GameObject displayObject;
    TextMesh display;
    public GameObject shopDisplayObject;
    public Material capTextureMat;

    void Awake()
    {
        instance = this;
        cam = this.GetComponent<Camera>();
        display = displayObject.GetComponent<TextMesh>();
        // A disabled camera does not draw automatically, so the baked output changes only when
        // Render is called.
        cam.enabled = false;
    }

    void Start()
    {
    }

    void Update()
    {
        cam.Render();
        this.enabled = false;
    }

    public static void SwitchTexture(Texture2D tex) {
        instance.InternalSwitchTexture(tex);
    }

    void InternalSwitchTexture(Texture2D tex) {
        capTextureMat.mainTexture = tex;
        // Changing the texture re-renders with empty text, which clears any text shown before.
        InternalBake(string.Empty);
    }

    public static void Bake(string text) {
        instance.InternalBake(text);
    }

    void InternalBake(string text) {
        displayObject.SetActive(false);
        // Removes one trailing newline, so "ab\n\n" becomes "ab\n". Empty text skips the check,
        // which keeps the index from going below zero.
        if(text.Length > 0 && text[text.Length-1] == '\n') {
            text = text.Substring(0, text.Length-1);
        }
        display.text = text;
        displayObject.SetActive(true);
        cam.Render();
    }

    public static void BakeShop() {
        instance.shopDisplayObject.SetActive(true);
        // Renders with the shop display on and the text cleared.
        instance.InternalBake(string.Empty);

    }

    public static void LeaveShop() {
        instance.shopDisplayObject.SetActive(false);
    }

    void OnApplicationPause(bool paused) {
        // Re-enables Update for a single render after the app resumes.
        if(!paused)
            this.enabled = true;
    }
}
