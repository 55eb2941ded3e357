/*
 * Spins every registered coin about its local z axis. The angle is shared, advances 100 degrees
 * per second, and each coin is offset 36 degrees from the previous one. The coin list is static,
 * so coins register through AddCoin and RemoveCoin on the class itself, and Reset clears the list.
 * The object is active only at High quality, while Run, Stop, Pause and Unpause control whether
 * Update ticks.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinRotator : MonoBehaviour
{
    private const float degreesPerSecond = 100;
    private const float coinOffset = 36;

    /// <summary>
    /// Static, so the list is shared by every instance and kept across them until Reset.
    /// </summary>
    private static List<Transform> coinTransforms = new List<Transform>();
    private float startAngle;
    private float currentAngle;

    public static void AddCoin(Coin coin) {
        coinTransforms.Add(coin.transform);
    }

    public static void RemoveCoin(Coin coin) {
        coinTransforms.Remove(coin.transform);
    }

    void Awake() {
        // Does not rotate until Run enables it.
        this.enabled = false;
        SetForCurrentQuality();
        QualityManager.QualityChangedEvent += SetForCurrentQuality;
    }

    void OnDestroy() {
        QualityManager.QualityChangedEvent -= SetForCurrentQuality;
    }

    void Update () {
        startAngle += degreesPerSecond*Time.deltaTime;
        // A single subtraction keeps the angle wrapped, since one frame's step is normally far
        // below 360.
        if (startAngle > 360)
            startAngle -= 360;

        // The first coin starts count×36 past the base angle: with 3 coins and a base of 10, the
        // coins get 118, 154 and 190.
        currentAngle = startAngle + coinTransforms.Count*coinOffset;

        for (int i = 0; i < coinTransforms.Count; i++) {
            coinTransforms[i].SetLocalEulerZ(currentAngle);
            currentAngle += coinOffset;
        }
    }

    void SetForCurrentQuality() {
        this.gameObject.SetActive(QualityManager.currentLevel == QualityManager.Level.High);
    }

    public void Run() {
        this.enabled = true;
    }

    public void Stop() {
        this.enabled = false;
    }

    public void Pause() {
        this.enabled = false;
    }

    public void Unpause() {
        this.enabled = true;
    }

    public void Reset() {
        Stop();
        coinTransforms.Clear();
        startAngle = 0;
    }
}
