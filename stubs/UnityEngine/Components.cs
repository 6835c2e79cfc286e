// A stand-in for the Unity engine, which is not rebuilt here: the components that the game uses,
// each keeping only its state. Nothing is played, animated or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}
	}

	public class Animator : Component
	{
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value)
		{
			bools [name] = value;
		}

		public bool GetBool (string name)
		{
			return bools.TryGetValue (name, out bool value) && value;
		}
	}

	public class Material
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public Material material = new Material ();
	}

	public class Camera : Component
	{
		public bool orthographic;

		// The first live camera.
		public static Camera main {
			get {
				foreach (GameObject o in Engine.objects) {
					Camera camera = o.GetComponent<Camera> ();
					if (camera != null) {
						return camera;
					}
				}
				return null;
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
