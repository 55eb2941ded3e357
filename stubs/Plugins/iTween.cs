// Library stand-in: iTween, only the calls the game's scripts make. Nothing animates and nothing
// waits on it: each tween applies its end state at once ("time", "delay", "easetype", "looptype"
// are ignored). The *From variants end on the current state, so they leave it as it is; Punch,
// Shake, Stop, Pause and Resume change nothing. The scripts pass no "oncomplete"/"onupdate" callbacks.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
	public enum EaseType
	{
		easeOutCubic,
		easeInBack,
		easeOutBack
	}

	public enum LoopType
	{
		loop
	}

	/// <summary>Pairs the arguments up as key, value, key, value...</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>"position" (a Vector3) and/or "x", "y", "z"; local with "islocal".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		bool local = IsLocal(args);
		Vector3 end = Target(local ? tf.localPosition : tf.position, args, "position");
		if(local) {
			tf.localPosition = end;
		} else {
			tf.position = end;
		}
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }

	public static void MoveFrom(GameObject target, Hashtable args) {}

	/// <summary>
	/// "amount" and/or "x", "y", "z", added along the object's own axes (as Translate in self space
	/// does, iTween's default): position += rotation * amount. "islocal" plays no part here.
	/// </summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		tf.position += tf.rotation * Target(Vector3.zero, args, "amount");
	}

	public static void ScaleFrom(GameObject target, Hashtable args) {}

	/// <summary>Multiplies the local scale by "amount" (a Vector3).</summary>
	public static void ScaleBy(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		tf.localScale = Vector3.Scale(tf.localScale, Target(Vector3.one, args, "amount"));
	}

	/// <summary>"rotation" (Euler angles) and/or "x", "y", "z"; local with "islocal".</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Transform tf = target.transform;
		if(IsLocal(args)) {
			tf.localEulerAngles = Target(tf.localEulerAngles, args, "rotation");
		} else {
			tf.eulerAngles = Target(tf.eulerAngles, args, "rotation");
		}
	}

	/// <summary>Sets the alpha ("amount") of the material of the object's and its active children's renderers.</summary>
	public static void FadeTo(GameObject target, Hashtable args)
	{
		float alpha = Convert.ToSingle(args["amount"]);
		foreach(Renderer r in target.GetComponentsInChildren<Renderer>(false)) {
			Color c = r.material.color;
			c.a = alpha;
			r.material.color = c;
		}
	}

	public static void FadeFrom(GameObject target, Hashtable args) {}

	public static void PunchRotation(GameObject target, Hashtable args) {}

	public static void ShakeRotation(GameObject target, Hashtable args) {}

	public static void Stop() {}

	public static void Stop(GameObject target) {}

	public static void Pause() {}

	public static void Resume() {}

	private static bool IsLocal(Hashtable args)
	{
		object value = args["islocal"];
		return value != null && (bool)value;
	}

	/// <summary>The Vector3 under key (else start), then each of "x", "y", "z" the hash names.</summary>
	private static Vector3 Target(Vector3 start, Hashtable args, string key)
	{
		Vector3 v = args[key] is Vector3 ? (Vector3)args[key] : start;
		if(args.ContainsKey("x")) {
			v.x = Convert.ToSingle(args["x"]);
		}
		if(args.ContainsKey("y")) {
			v.y = Convert.ToSingle(args["y"]);
		}
		if(args.ContainsKey("z")) {
			v.z = Convert.ToSingle(args["z"]);
		}
		return v;
	}
}
