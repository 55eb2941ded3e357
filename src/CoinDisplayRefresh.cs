/*
 * Shows the coin and diamond counts and reacts to currency events while enabled. Refresh reads
 * PlayerInfo and plays a one-second particle burst for any currency that fell since the last
 * refresh, then writes the new counts. An insufficient-currency event flashes the coin underlay
 * from white to red and back. The subscriptions exist only between OnEnable and OnDisable.
 */
using System.Collections;
using UnityEngine;

public class CoinDisplayRefresh : MonoBehaviour
{
    const float flashTime = 0.25f;
    
    public TextMesh coinDisplay;
    public TextMesh diamondDisplay;
    public ParticleSystem coinParticles;
    public ParticleSystem diamondParticles;

    public SpriteRenderer coinUnderlay;
    public SpriteRenderer diamondUnderlay;

    /// <summary>
    /// The last counts seen; particles play only when a new count is lower than these.
    /// </summary>
    int lastCoins;
    int lastDiamonds;
    string coinsToSet = "0";
    string diamondsToSet = "0";

	void OnEnable ()
    {
        // lastCoins survives a disable, so spending while hidden still shows particles on the next
        // enable, for example 100 before and 80 after.
        Refresh();
        PlayerInfo.CurrenciesChangedEvent += Refresh;
        PlayerInfo.InsufficientCurrenciesEvent += OnInsufficientCoins;
	}

    void OnDisable()
    {
        PlayerInfo.CurrenciesChangedEvent -= Refresh;
        PlayerInfo.InsufficientCurrenciesEvent -= OnInsufficientCoins;
    }
    
    void OnInsufficientCoins()
    {
        this.RestartCoroutine(PingPongUnderlayColor);
    }


    void Refresh()
    {
        var newCoins = PlayerInfo.Coins;
        if (lastCoins > newCoins)
            StartCoinParticles();
        lastCoins = newCoins;

        var newDiamonds = PlayerInfo.Diamonds;
        if (lastDiamonds > newDiamonds)
            StartDiamondParticles();
        lastDiamonds = newDiamonds;

        coinDisplay.text = newCoins.ToString();
        diamondDisplay.text = newDiamonds.ToString();
    }

    void StartCoinParticles()
    {
        if (coinParticles != null)
        {
            coinParticles.Play();
            // The particles are stopped one second after they start.
            this.Reinvoke(StopCoinParticles, 1f);
        }
    }

    void StopCoinParticles()
    {
        coinParticles.Stop();
    }

    void StartDiamondParticles()
    {
        if (diamondParticles != null)
        {
            diamondParticles.Play();
            this.Reinvoke(StopDiamondsParticles, 1f);
        }
    }

    void StopDiamondsParticles()
    {
        diamondParticles.Stop();
    }
    
    IEnumerator PingPongUnderlayColor()
    {
        var baseColor = Color.white;
        var red = Color.red;

        { // white -> red -> white
            coinUnderlay.color = baseColor;
            var timeProgress = 0f;
            // Time is added before the comparison, so at about 0.0167 s per frame the red ramp
            // over 0.25 s takes roughly 15 frames.
            while ((timeProgress += Time.deltaTime) < flashTime)
            {
                coinUnderlay.color = Color.Lerp(baseColor, red, timeProgress / flashTime);
                yield return null;
            }
            // The loop exits with timeProgress at or past flashTime, so it is pinned there and the
            // colour set to full red before the fade back.
            timeProgress = flashTime;
            coinUnderlay.color = red;
            yield return null;
            while ((timeProgress -= Time.deltaTime) > 0f)
            {
                coinUnderlay.color = Color.Lerp(baseColor, red, timeProgress / flashTime);
                yield return null;
            }
            // Ends on exact white because the last lerp step can stop just short of it.
            coinUnderlay.color = baseColor;
        }
    }

    IEnumerator SetTextAfterAFrame()
    {
        coinDisplay.gameObject.SetActive(false);
        diamondDisplay.gameObject.SetActive(false);
        yield return null;
        coinDisplay.text = coinsToSet;
        diamondDisplay.text = diamondsToSet;
        coinDisplay.gameObject.SetActive(true);
        diamondDisplay.gameObject.SetActive(true);
    }
}
