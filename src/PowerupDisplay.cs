/*
 * Shows a powerup strip at the start of each run. It sets an on or off icon for each of five
 * powerups from Powerups.instance and slides the strip up from one unit below its rest position.
 * Init lets UIFloatingElement adjust the position first, records the result as the rest position
 * and hides the strip. RunStarted calls Reset first, so every slide starts from the same hidden
 * spot.
 */
using UnityEngine;

public class PowerupDisplay : MonoBehaviour
{
	private Vector3 initialPosition;
	private Vector3 hiddenPosition;
	
	public GameObject doublePointsOn;
	public GameObject doublePointsOff;
	
	public GameObject levelBoosterOn;
	public GameObject levelBoosterOff;
	
	public GameObject megaStartOn;
	public GameObject megaStartOff;
	
	public GameObject ultraMagnetOn;
	public GameObject ultraMagnetOff;
	
	public GameObject morePowerupsOn;
	public GameObject morePowerupsOff;
	
	public void Init()
	{
		GetComponent<UIFloatingElement>().AdjustPosition();
		
		initialPosition = transform.localPosition;
		hiddenPosition = initialPosition;
		// The hidden spot is one local unit below the rest position.
		hiddenPosition.y--;
		
		Reset();
	}
	
	public void Reset()
	{
		iTween.Stop(gameObject);
		transform.localPosition = hiddenPosition;
	}

	public void RunStarted()
	{
		Reset();
		
		Powerups powerups = Powerups.instance;
		
		bool b = powerups.IsDoublePointsActive();
		doublePointsOn.SetActive(b);
		doublePointsOff.SetActive(!b);
		
		b = powerups.IsLevelBoostActive();
		levelBoosterOn.SetActive(b);
		levelBoosterOff.SetActive(!b);
		
		b = powerups.IsMegaStartActive();
		megaStartOn.SetActive(b);
		megaStartOff.SetActive(!b);
		
		b = powerups.IsUltraMagnetActive();
		ultraMagnetOn.SetActive(b);
		ultraMagnetOff.SetActive(!b);
		
		b = powerups.IsMorePowerupsActive();
		morePowerupsOn.SetActive(b);
		morePowerupsOff.SetActive(!b);
		
		// The strip slides up to rest over half a second, overshooting slightly.
		iTween.MoveTo(gameObject, iTween.Hash("y", initialPosition.y, "time", 0.5d, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
	}
}
