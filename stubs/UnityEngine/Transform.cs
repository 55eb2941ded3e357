// Engine stand-in: Transform, the parent/child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a parent/child tree in which world position and rotation are worked out on every read
	/// by walking up the parents, while SetParent relinks the children lists inside
	/// Host.ChangeActivation and, when worldPositionStays, sets local values back from the saved
	/// world ones. Unlike Unity, lossyScale here is only the component product of the local scales,
	/// with rotations left out.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		internal Transform() {}

		// ---- Hierarchy ----

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public int childCount { get { return children.Count; } }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if(newParent == parentTransform) {
				return;
			}
			for(Transform t = newParent; t != null; t = t.parentTransform) {
				if(t == this) {
					Debug.LogError("Cannot make a transform a child of itself.");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			Host.ChangeActivation(go, () => {
				if(parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = newParent;
				if(newParent != null) {
					newParent.children.Add(this);
					if(newParent.go.isAsset && !go.isAsset) {
						Host.MakeAsset(go);
					}
				}
				if(worldPositionStays) {
					position = worldPos;
					rotation = worldRot;
					Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
					localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
				}
			});
		}

		// ---- Local values ----

		public Vector3 localPosition { get; set; }

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// ---- World values ----

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
		}

		private static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		// ---- Moving ----

		/// <summary>Turns about the object's own axes.</summary>
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}
}
