using UnityEngine;

// Changes one or two components of a transform's position or rotation and keeps the others.
public static class TransformExtensions
{
	public static void SetLocalEulerX(this Transform t, float x) {
		Vector3 e = t.localEulerAngles;
		e.x = x;
		t.localEulerAngles = e;
	}

	public static void SetLocalEulerY(this Transform t, float y) {
		Vector3 e = t.localEulerAngles;
		e.y = y;
		t.localEulerAngles = e;
	}

	public static void SetLocalEulerZ(this Transform t, float z) {
		Vector3 e = t.localEulerAngles;
		e.z = z;
		t.localEulerAngles = e;
	}

	public static void SetEulerY(this Transform t, float y) {
		Vector3 e = t.eulerAngles;
		e.y = y;
		t.eulerAngles = e;
	}

	public static void SetLocalPositionX(this Transform t, float x) {
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPositionY(this Transform t, float y) {
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	// Takes x and y of the other transform's local position, keeps its own z
	public static void SetLocalPositionXY(this Transform t, Transform from) {
		Vector3 p = t.localPosition;
		p.x = from.localPosition.x;
		p.y = from.localPosition.y;
		t.localPosition = p;
	}

	public static void SetPositionX(this Transform t, float x) {
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void SetPositionZ(this Transform t, float z) {
		Vector3 p = t.position;
		p.z = z;
		t.position = p;
	}

	// Takes x and z of the other transform's world position, keeps its own height
	public static void SetPositionXZ(this Transform t, Transform from) {
		Vector3 p = t.position;
		p.x = from.position.x;
		p.z = from.position.z;
		t.position = p;
	}

	// Puts the transform at the other's world position and rotation
	public static void CopyPosRotFrom(this Transform t, Transform from) {
		t.position = from.position;
		t.rotation = from.rotation;
	}

	// Local position zero, no local rotation, local scale one
	public static void ResetLocal(this Transform t) {
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}
}
