/*
 * Holds the powerup list's scroll roller. It sets the roller's end coordinate on Awake, forwards
 * press, drag and release input to it, and shows or hides the pane.
 */
using UnityEngine;

public class PowerupPane : MonoBehaviour
{
    public Roller roller;
    public float rollerEndCoord;


    
    void Awake()
    {
        // rollerEndCoord is applied once, so later changes to it have no effect.
        roller.SetEndY(rollerEndCoord);
    }


    public void StartRoller()
    {
        roller.Pressed();
    }

    public void DragRoller()
    {
        roller.Dragged();
    }

    public void StopRoller()
    {
        roller.Released();
    }

    public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);
    }
}
