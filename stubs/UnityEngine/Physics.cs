// Engine stand-in: Physics.Raycast, Ray and RaycastHit (no geometry: the host says which collider is under the pointer).
namespace UnityEngine
{
	// No geometry: Physics.Raycast does not look at the ray.
	public struct Ray {}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		// Set by the host: the collider any ray hits.
		public static Collider underPointer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			Collider c = underPointer;
			if(c == null || !c.enabled || !c.gameObject.activeInHierarchy) {
				return false;
			}
			hitInfo.collider = c;
			return true;
		}

		internal static void Reset() { underPointer = null; }
	}
}
