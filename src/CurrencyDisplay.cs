/*
 * Keeps the coin text and the animated diamond counter in step with PlayerInfo. Awake snaps the
 * diamond counter to the current value without animation, and later changes and re-enables animate
 * it. The subscription lasts from Awake until destroy, so updates arrive even while the object is
 * disabled.
 */
using UnityEngine;

public class CurrencyDisplay : MonoBehaviour
{
    public TextMesh coinDisplay;
    public AnimatedCurrencyDisplay diamondDisplay;

    void Awake()
    {
        Refresh();
        diamondDisplay.SetImmediate(PlayerInfo.Diamonds);
        coinDisplay.text = PlayerInfo.Coins.ToString();
        PlayerInfo.CurrenciesChangedEvent +=Refresh;
    }

    void OnEnable()
    {
        Refresh();
    }

    void Refresh()
    {
        diamondDisplay.SetAnimated(PlayerInfo.Diamonds);
        coinDisplay.text = PlayerInfo.Coins.ToString();
    }

    void OnDestroy()
    {
        PlayerInfo.CurrenciesChangedEvent -= Refresh;
    }
}
