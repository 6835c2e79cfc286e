// A stand-in for the Unity engine, which is not rebuilt here: its objects, components and
// transforms. A destroyed object compares equal to null, as in the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		public static Object Instantiate (Object original)
		{
			// A copy of the object, with fresh components of the same types.
			GameObject source = (GameObject) original;
			GameObject copy = new GameObject (source.name + "(Clone)");
			foreach (Component component in source.components) {
				copy.AddComponent (component.GetType ());
			}
			return copy;
		}

		// Takes effect at the end of the frame (Engine.Frame).
		public static void Destroy (GameObject obj)
		{
			if (obj != null) {
				Engine.pendingDestroys.Add (obj);
			}
		}

		public static bool operator == (Object a, Object b)
		{
			bool aNull = ReferenceEquals (a, null) || a.destroyed;
			bool bNull = ReferenceEquals (b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			Engine.objects.Add (this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; } = true;

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T) AddComponent (typeof (T));
		}

		internal Component AddComponent (System.Type type)
		{
			Component component = (Component) System.Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component component in components) {
				if (component is T) {
					return (T) component;
				}
			}
			return null;
		}

		// Looks in the object itself, then in its children, depth first.
		public T GetComponentInChildren<T> () where T : Component
		{
			T found = GetComponent<T> ();
			for (int i = 0; found == null && i < transform.childCount; i++) {
				found = transform.GetChild (i).gameObject.GetComponentInChildren<T> ();
			}
			return found;
		}

		// The first live object of that name, or null.
		public static GameObject Find (string name)
		{
			return Engine.objects.Find (o => o.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the local position, rotation and scale.
		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove (this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add (this);
				}
			}
		}

		// The world position; the stand-in neither rotates nor scales what it adds up.
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		// The world rotation; the stand-in composes no parent's rotation.
		public Quaternion rotation {
			get { return localRotation; }
			set { localRotation = value; }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}
	}
}
