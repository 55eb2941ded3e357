/*
 * Pooled effect that is hidden by deactivating its GameObject in Low quality; Init subscribes so
 * it re-applies on every quality change.
 */
using UnityEngine;

public class Godray : PoolItem 
{
	public override void Init (Pool pool)
	{
		base.Init(pool);
		
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}
	
	void SetForQuality()
	{
		gameObject.SetActive(!(QualityManager.currentLevel == QualityManager.Level.Low));
	}
	
	void OnDestroy()
	{
		QualityManager.QualityChangedEvent -= SetForQuality;
	}
}
