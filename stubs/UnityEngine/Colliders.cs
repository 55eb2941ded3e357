// Engine stand-in: Collider (no geometry; enabled is what Physics.Raycast and the host's trigger messages look at).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
}
