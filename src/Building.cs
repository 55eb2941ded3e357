using UnityEngine;

// Building module that takes one or more slots along the street
public class Building : PoolItem
{
	#region Variables and properties
	
	// Number of slots the building takes
	public int size;
	
	// Module of the building its pivot is placed at
	public int anchorModule;
	
	public float additionalRotation;
	
	#endregion
	
	#region Interface methods
	
	// Returns the offset of the anchor slot depending on the side of the street
	public int GetAnchorOffset(bool leftSide)
	{
		switch(size)
		{
		case 1:
			return 0;
		case 2:
			if(anchorModule == 0)
				return leftSide ? 0 : 1;
			else
				return leftSide ? 1 : 0;
		case 3:
			// For three slots, anchor 0 is offset 2 on the left and 0 on the right; anchor 1 is
			// always the middle.
			if(anchorModule == 0)
				return leftSide ? 2 : 0;
			else if(anchorModule == 1)
				return 1;
			else
				return leftSide ? 0 : 2;
		}
		
		// Sizes other than 1 to 3 fall back to offset 0.
		return 0;
	}
	
	#endregion
}
