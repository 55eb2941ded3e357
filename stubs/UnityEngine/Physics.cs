// Engine stand-in: Physics.Raycast, Ray and RaycastHit (no geometry: the host says which collider is under the pointer).
namespace UnityEngine {
	public struct Ray {
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction {
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Transform transform {
			get { return collider != null ? collider.transform : null; }
		}
	}

	public static class Physics {
		// Set by the host: the collider any ray hits.
		public static Collider underPointer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray, out hitInfo, float.PositiveInfinity);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Collider c = underPointer;
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
				return false;
			hitInfo.collider = c;
			hitInfo.point = c.transform.position;
			return true;
		}

		internal static void Reset() {
			underPointer = null;
		}
	}
}
