/*
 * Pooled pickup that fires CoinPickedEvent when its trigger is entered, or is pulled toward a
 * magnet transform over several frames and then returned to the pool. The step size per frame
 * follows the quality level and is refreshed on each quality change.
 */
using UnityEngine;
using System.Collections;

// Coin behaviour
public class Coin : PoolItem
{
	#region Variables and properties
	
	public Type type;

	Transform tf;
	
	public Transform innerModel;
	
	float angle;
	
	Transform attractor;
	
	float step = 0.05f;
	
	#endregion
	
	#region Events
	
	public static event EventExtensions.EventDelegate<Coin> CoinPickedEvent;
	
	#endregion
	
	#region Unity methods
	
	void Awake()
	{
		// Update spins innerModel only for non-Normal coins that have one. Normal coins are
		// instead removed from CoinRotator in Remove.
		enabled = type != Type.Normal && innerModel != null;
	}
	
	public override void Init (Pool pool)
	{
		base.Init(pool);
		
		tf = transform;
		
		SetForQuality();
		QualityManager.QualityChangedEvent += SetForQuality;
	}
	
	void OnDestroy()
	{
		QualityManager.QualityChangedEvent -= SetForQuality;
	}
	
	// Changes the attraction step size depending on quality
	void SetForQuality()
	{
		if(QualityManager.currentLevel == QualityManager.Level.Low)
			step = 0.2f;
		else
			step = 0.05f;
	}
	
	public override void Reset()
	{
		GetComponent<Collider>().enabled = true;
	}
	
	void OnTriggerEnter()
	{
		EventExtensions.EventExtensions.Fire(CoinPickedEvent, this);
	}
	
	// Animates the coin being attracted by magnet
	public void AttractTowards(Transform attractor)
	{
		// Disabling the collider stops a pickup trigger during the pull, and Reset turns it back
		// on.
		GetComponent<Collider>().enabled = false;
		this.attractor = attractor;
		
		this.RestartCoroutine(Attract);
	}
	
	IEnumerator Attract()
	{
		float progress = 0;
		
		Vector3 initialAttractPosition = tf.position;
		
		// Progress rises by step before each check. With 0.05 the coin moves for about 19 frames
		// and is removed on the next; with 0.2 it moves 4 frames. It lerps toward the attractor's
		// current position.
		while((progress += step) < 1)
		{
			tf.position = Vector3.Lerp(initialAttractPosition, attractor.position, progress);
			
			yield return null;
		}
		
		Remove();
	}
	
	public override void Remove ()
	{
		StopAllCoroutines();
		
		if(type == Type.Normal)
			CoinRotator.RemoveCoin(this);
		
		base.Remove();
	}
	
	// Coin rotation
	void Update()
	{
		angle += Time.deltaTime * 100;
		if(angle > 360) angle -= 360;
		
		innerModel.SetLocalEulerY(angle);
	}
	
	#endregion
	
	public enum Type
	{
		Normal,
		Rocket,
		DoubleCoins,
		Magnet,
		ExtraTime,
		Letter,
		Minigame,
		PlatinumCap,
		GoldCap,
		Diamond
	}
}
