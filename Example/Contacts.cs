// Stands in for the engine's physics and the cap's animation events. Physics: the cap's trigger
// colliders meeting the triggers of the town, box against box (Collider.bounds: position and scaled
// size). The town moves its items towards the cap; its body meets every trigger, its coin collider
// (which the magnet and the rocket scale up) only the coins. A trigger met gets OnTriggerEnter, and
// OnTriggerExit once the cap has left its box. A cap in the air passes over obstacles.
// Animation: the cap's spin jump calls the cap back at its apex, half a second in.
using System.Collections.Generic;
using UnityEngine;

public static class Contacts
{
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
		Collider body = cap.GetComponent<Collider>();
		Bounds coins = cap.coinCollider.GetComponent<Collider>().bounds;
		Animate(cap);
		foreach(Collider c in new List<Collider>(touching.Keys)) {
			if(!c || !c.enabled || !c.gameObject.activeInHierarchy) {
				touching.Remove(c);
			} else if(!Meets(c, body.bounds, coins)) {
				// (only these triggers listen for the cap leaving)
				if(touching[c] && (c.GetComponent<ObstacleTrigger>() || c.GetComponent<TurnRoadSegmentTrigger>() || c.GetComponent<MinigameTextSet>())) {
					c.gameObject.SendMessage("OnTriggerExit", body);
				}
				touching.Remove(c);
			}
		}
		foreach(Collider c in Scene.town.GetComponentsInChildren<Collider>()) {
			if(!c.enabled || touching.ContainsKey(c) || !Meets(c, body.bounds, coins)) {
				continue;
			}
			bool passedOver = (c.GetComponent<ObstacleTrigger>() || c.GetComponent<RoadObstacleTrigger>()) && cap.IsInAir();
			touching[c] = !passedOver;
			// (the word minigame's text set listens only for the cap leaving)
			if(!passedOver && !c.GetComponent<MinigameTextSet>()) {
				c.gameObject.SendMessage("OnTriggerEnter", body);
			}
		}
	}

	static bool Meets(Collider c, Bounds body, Bounds coins)
	{
		Bounds b = c.bounds;
		return b.Intersects(body) || (c.GetComponent<Coin>() && b.Intersects(coins));
	}
}
