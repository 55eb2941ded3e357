// Stands in for the engine's physics and the cap's animation events. Physics: the cap's trigger
// collider meeting the triggers of the town.
// The town moves its items towards the cap, which stays at the origin facing +z; an item whose
// trigger reaches the cap (in the cap's lane, or across the road for the road's own triggers) gets
// OnTriggerEnter, and OnTriggerExit once it is left behind. A cap in the air passes over obstacles.
// Animation: the cap's spin jump calls the cap back at its apex, half a second in.
using System.Collections.Generic;
using UnityEngine;

public static class Contacts
{
	// Half the width of a lane and of the road, and how far behind the cap a trigger is left
	const float lane = 4f, road = 15f, reach = 6f, left = 25f;

	// The triggers the cap is at, and whether it entered them (not when it passed over)
	static readonly Dictionary<Collider, bool> touching = new Dictionary<Collider, bool>();
	// When the spin jump in the air started, and whether its apex came
	static float spinStart = -1f;
	static bool apex;

	public static void Reset()
	{
		touching.Clear();
		spinStart = -1f;
	}

	static void Animate(Cap cap)
	{
		if(!cap.IsInAir() || !cap.invulnerableFromAnim) {
			spinStart = -1f;
		} else if(spinStart < 0f) {
			spinStart = Time.time;
			apex = false;
		} else if(!apex && Time.time - spinStart >= 0.5f) {
			apex = true;
			cap.gameObject.SendMessage("SpinJumpApexReached");
		}
	}

	public static void Step()
	{
		Cap cap = Scene.cap;
		Collider capCollider = cap.GetComponent<Collider>();
		Vector3 at = cap.anchor.position;
		Animate(cap);
		foreach(Collider c in new List<Collider>(touching.Keys)) {
			if(!c || !c.enabled || !c.gameObject.activeInHierarchy) {
				touching.Remove(c);
			} else if((c.transform.position - at).magnitude > left) {
				// (only these triggers listen for the cap leaving)
				if(touching[c] && (c.GetComponent<ObstacleTrigger>() || c.GetComponent<TurnRoadSegmentTrigger>() || c.GetComponent<MinigameTextSet>())) {
					c.gameObject.SendMessage("OnTriggerExit", capCollider);
				}
				touching.Remove(c);
			}
		}
		foreach(Collider c in Scene.town.GetComponentsInChildren<Collider>()) {
			Vector3 d = c.transform.position - at;
			bool inLane = c.GetComponent<Coin>() || c.GetComponent<ObstacleTrigger>() || c.GetComponent<RoadObstacleTrigger>() || c.GetComponent<MinigameTextSetCollider>();
			if(!c.enabled || touching.ContainsKey(c) || d.z > 0f || d.z < -reach || Mathf.Abs(d.x) > (inLane ? lane : road)) {
				continue;
			}
			bool passedOver = (c.GetComponent<ObstacleTrigger>() || c.GetComponent<RoadObstacleTrigger>()) && cap.IsInAir();
			touching[c] = !passedOver;
			if(!passedOver) {
				c.gameObject.SendMessage("OnTriggerEnter", capCollider);
			}
		}
	}
}
