// Stand-in for the game engine's built-in components (UnityEngine), not the engine itself: plain
// physics with no gravity or contact detection, plain audio timed on game time, art as blank
// textures, and an orthographic camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>The engine's frame moves a body that is not kinematic by its velocity and spin.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity, angularVelocity;

		public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
		public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
		public void AddTorque(float x, float y, float z) => angularVelocity += new Vector3(x, y, z) * Time.deltaTime;
	}

	public class HingeJoint : Component
	{
		public Vector3 axis = Vector3.right;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play() => isPlaying = true;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	public class Animation : Component
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public bool isPlaying;

		public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : states[name] = new AnimationState();

		public void Play() => isPlaying = true;
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material(), new Material() };
		public Material material => materials[0];
	}

	public class AudioClip : Object
	{
		public float length = 1;
	}

	/// <summary>Plays from Play until the clip's length has passed or Stop; always while loop.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		bool playing;
		float startedAt;

		public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length);

		public void Play()
		{
			playing = true;
			startedAt = Time.time;
		}

		public void Stop() => playing = false;
	}

	/// <summary>An orthographic view 2 units high, as wide as the screen's aspect, centred on the camera.</summary>
	public class Camera : Component
	{
		public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => (Camera)o.GetComponent(typeof(Camera))).FirstOrDefault(c => c != null);
		public static Camera mainCamera => main;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var centre = transform.position;
			float height = 2, width = height * Screen.width / Screen.height;
			return new Vector3((position.x - centre.x) / width + 0.5f, (position.y - centre.y) / height + 0.5f, position.z - centre.z);
		}
	}
}
