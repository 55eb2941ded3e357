/*
 * Drives the super jump button. SetValue passes a charge value to the material's _Progress
 * property and shows the optional fx renderer once the value reaches 1, and pressing the button
 * calls GameController.SuperJump.
 */
using UnityEngine;

public class SuperJumpButton : MonoBehaviour
{
    public Renderer rend;
    public Renderer fx;

    public void Reset()
    {
        SetValue(0);
        // fx is optional, hence the null checks here and in SetValue.
        if (fx != null) 
            fx.enabled = false;
    }

    public void Toggle(bool show)
    {
        gameObject.SetActive(show);
    }

    public void SetValue(float v)
    {
        rend.material.SetFloat("_Progress", v);
        if (fx != null)
        {
            // fx is on for v >= 1 and off below 1; the enabled checks change it only when its
            // state differs.
            if (v >= 1 && !fx.enabled)
                fx.enabled = true;
            else if (v < 1 && fx.enabled)
                fx.enabled = false;
        }
    }

    void SuperjumpAction()
    {
        GameController.instance.SuperJump();
    }
}
