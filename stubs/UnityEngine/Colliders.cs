// Engine stand-in: Collider (no physics engine: the host's trigger messages look at its box and enabled, Physics.Raycast at enabled).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// <summary>The box it takes around its object (the engine's BoxCollider.size), set by the scene.</summary>
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>The world box around it: the size scaled and turned with its object.</summary>
		public Bounds bounds {
			get {
				Vector3 e = Vector3.Scale(transform.lossyScale, size) * 0.5f;
				Quaternion r = transform.rotation;
				return new Bounds(transform.position, 2f * (Abs(r * new Vector3(e.x, 0f, 0f)) + Abs(r * new Vector3(0f, e.y, 0f)) + Abs(r * new Vector3(0f, 0f, e.z))));
			}
		}

		private static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}
}
