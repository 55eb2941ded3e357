using UnityEngine;

// Obstacle object
public class Obstacle : PoolItem 
{
	#region Variables and properties
	
	// Can the obstacle be steered around during the minigame
	public bool canBeEvaded = false;
	
	// Activate some secondary animation after being hit
	public Transform hitAnimPlayPoint;
	
	// Shadow
	public GameObject shadow;
	
	// Changes height of anchor object
	public GroundOverride groundOverride;
	
	#endregion
	
	#region Events
	
	public static event EventExtensions.EventDelegate<Obstacle, bool> HitEvent;
	public static event EventExtensions.EventDelegate<Obstacle> ExitedEvent;
	
	#endregion
	
	#region Interface methods
	
	public override void Init (Pool pool)
	{
		base.Init(pool);
		
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}
	
	/// <summary>
	/// The flag tells listeners whether the front collider was hit.
	/// </summary>
	public void ObstacleGotHit(bool front)
	{
		EventExtensions.EventExtensions.Fire(HitEvent, this, front);
	}
	
	public void ObstacleExited()
	{
		EventExtensions.EventExtensions.Fire(ExitedEvent, this);
	}
	
	/// <summary>
	/// No-op here; obstacles with side-dependent hitboxes override it.
	/// </summary>
	public virtual void SetForSide(Side side) { }
	
	#endregion
	
	#region Private methods
	
	public void SetForQuality() 
	{
		if(shadow) shadow.SetActive(!(QualityManager.currentLevel == QualityManager.Level.Low));
	}
	
	/// <summary>
	/// Unsubscribes so the static event does not call a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		QualityManager.QualityChangedEvent -= SetForQuality;
	}
	
	#endregion
}
