using UnityEngine;

// Makes sign on buildings alternate between two materials periodically
public class BuildingFlashingSign : MonoBehaviour
{
	Renderer render;
	
	int state;
	
	void Awake()
	{
		render = GetComponent<Renderer>();
		
		QualityManager.QualityChangedEvent += SetForQuality;
		SetForQuality();
	}
	
	void OnDestroy()
	{
		QualityManager.QualityChangedEvent -= SetForQuality;
	}
	
	// Turns flashing off in low quality mode
	void SetForQuality()
	{
		if(QualityManager.currentLevel != QualityManager.Level.Low)
		{
			// Random delay and period keep signs from flashing in step; reinvoking avoids doubling
			// on quality change.
			this.ReinvokeRepeating(Flash, Random.Range(0.5f, 1.0f), Random.Range(0.75f, 1.25f));
		}
		else
		{
			this.CancelInvoke(Flash);
		}
	}
	
	void Flash()
	{
		if(state == 0)
		{
			state = 1;
			render.material = SignMaterialManager.first;
		}
		else
		{
			state = 0;
			render.material = SignMaterialManager.second;
		}
	}
}
