/*
 * Hides expensive props in Low quality and shows any inactive prop again at High or Med,
 * re-checking on each quality change. isActive mirrors the last Toggle, so repeated changes skip
 * redundant SetActive calls.
 */
using UnityEngine;

public class Prop : MonoBehaviour 
{
	public bool isExpensive = false;
	
	bool isActive = true;
	
	void Start()
	{
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}
	
	void OnDestroy()
	{
		QualityManager.QualityChangedEvent -= SetForQuality;
	}
	
	void SetForQuality()
	{
		switch(QualityManager.currentLevel)
		{
		case QualityManager.Level.High:
		case QualityManager.Level.Med:
			if(!isActive) Toggle(true);
			break;
		case QualityManager.Level.Low:
			if(isActive && isExpensive) Toggle(false);
			break;
		}
	}
	
	void Toggle(bool enable)
	{
		isActive = enable;
		gameObject.SetActive(enable);
	}
}
