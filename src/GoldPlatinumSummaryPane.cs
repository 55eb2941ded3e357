/*
 * Shows the platinum and gold counts after a run. Show keeps the run results and the calling
 * UIControl, and Close hides the pane and hands the results back to the caller's game-over pane.
 * Back registration follows OnEnable and OnDisable.
 */
using UnityEngine;

public class GoldPlatinumSummaryPane : MonoBehaviour, IHardwareBackable
{
    public ShadowedTextMesh platinumCapCounter;
    public ShadowedTextMesh goldCapCounter;
    public GameObject shareButton;

    UIControl caller;
    int _coins, _points, _distance, _diamonds;
    
    public void Show(UIControl ui, int coins, int diamonds, int distance, int points, int platinum, int gold)
    {
        gameObject.SetActive(true);
        caller = ui;
        _distance = distance;
        _points = points;
        _coins = coins;
        _diamonds = diamonds;

        platinumCapCounter.Text = platinum.ToString() + "x";
        goldCapCounter.Text = gold.ToString() + "x";
        shareButton.SetActive(false);
    }
    
    public void HardwareBackAction()
    {
        Close();
    }

    private void OnEnable()
    {
        HardwareBackHandler.Register(this);
    }
    
    void OnDisable()
    {
        HardwareBackHandler.Deregister(this);
    }
    
    public void Close()
    {
        gameObject.SetActive(false);
        // Requires Show to have run first, since caller is null otherwise; the stored values go
        // back in the order coins, diamonds, distance, points, followed by zeros and false.
        caller.ShowGameOverPane(_coins, _diamonds, _distance, _points, 0, 0, false);
    }
}
