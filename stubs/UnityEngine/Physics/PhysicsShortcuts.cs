// Stand-in for the legacy physics shortcuts of Component and GameObject (rigidbody, collider): each is GetComponent of that type.
namespace UnityEngine
{
	public partial class Component
	{
		public Rigidbody rigidbody { get { return owner != null ? owner.GetComponent<Rigidbody>() : null; } }
		public Collider collider { get { return owner != null ? owner.GetComponent<Collider>() : null; } }
	}

	public sealed partial class GameObject
	{
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
