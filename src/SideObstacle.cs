using UnityEngine;

// Obstacle that has two different variants of hitboxes depending on the side it is placed on
public class SideObstacle : Obstacle 
{
	#region Variables and properties
	
	public GameObject leftColliders;
	public Transform leftHitPoint;
	public GameObject rightColliders;
	public Transform rightHitPoint;
	
	#endregion
	
	#region Interface methods
	
	public override void SetForSide (Side side)
	{
		switch(side)
		{
		case Side.Left:
			leftColliders.SetActive(true);
			rightColliders.SetActive(false);
			hitAnimPlayPoint = leftHitPoint;
			break;
		case Side.Right:
			leftColliders.SetActive(false);
			rightColliders.SetActive(true);
			hitAnimPlayPoint = rightHitPoint;
			break;
		}
	}
	
	#endregion
}
