/*
 * On enable, disables emission on all particle systems here and in children. A frame later it
 * re-enables emission and plays each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;
	
	void OnEnable ()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems)
		{
			system.enableEmission = false;
		}
		
		StartCoroutine("WaitFrame");
	}
	

	
	IEnumerator WaitFrame ()
	{
		yield return null;
		foreach(ParticleSystem system in systems)
		{
			system.enableEmission = true;
			system.Play(true);
		}
	}
}
