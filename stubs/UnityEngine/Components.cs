// Stand-in for the engine's camera, sound, mesh, renderers and particles: plain data, nothing drawn
// or heard.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// The active camera tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Component c in Engine.components) {
					Camera camera = c as Camera;
					if (camera != null && camera.enabled && camera.tag == "MainCamera" && camera.gameObject.activeInHierarchy) {
						return camera;
					}
				}
				return null;
			}
		}

		// Orthographic: the screen spans twice orthographicSize in height around the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
			Vector3 camera = transform.position;
			return new Vector3(camera.x + (position.x / Screen.width * 2 - 1) * halfWidth, camera.y + (position.y / Screen.height * 2 - 1) * halfHeight, camera.z + position.z);
		}
	}

	public sealed class AudioClip : Object { }

	// Its play time runs with the simulated clock while it plays.
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		float position, since;

		public bool isPlaying { get; private set; }

		public float time {
			get { return isPlaying ? position + Time.realtimeSinceStartup - since : position; }
			set { position = value; since = Time.realtimeSinceStartup; }
		}

		public void Play() { UnPause(); }
		public void Stop() { Pause(); position = 0; }
		public void Pause() { position = time; isPlaying = false; }
		public void UnPause() { since = Time.realtimeSinceStartup; isPlaying = true; }

		/// <summary>
		/// The body is empty in this stub, unlike Unity, which plays the clip from a temporary
		/// object at the position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];

		public int vertexCount { get { return vertices.Length; } }

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public sealed class Material : Object
	{
		public Color color = Color.white;

		/// <summary>
		/// Always returns true in this stub and sets no rendering state, unlike Unity.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 0.2f;
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float startSpeed = 5;
	}

	public sealed class ParticleEmitter : Component
	{
		public Vector3 worldVelocity;
	}

	public sealed class ParticleAnimator : Component
	{
		public Vector3 force;
	}
}
