/*
 * Emits one particle from a shared particle system at a given point, nudged slightly along z.
 */
using UnityEngine;

public class ButtonClickEffect : MonoBehaviour {
	
	private static ParticleSystem effect;
	
	void Awake() 
	{
		effect = GetComponent<ParticleSystem>();
	}
	
	public static void EmitAt(Vector3 pos) 
	{
		pos.z = pos.z + 0.001f;
		effect.transform.position = pos;
		effect.Emit(1);
	}
}
