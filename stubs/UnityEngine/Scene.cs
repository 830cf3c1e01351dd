// Stand-in for the Unity engine's scene components: Camera (perspective projection), Renderer, MeshFilter,
// Mesh, colliders, CharacterController (a ground plane at y = 0), Animation with its clips and states,
// AnimationCurve and AudioClip. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }

		Vector2 HalfSize(float depth)
		{
			float h = depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfSize(v.z);
			return new Vector3((v.x / half.x + 1f) * 0.5f * Screen.width, (v.y / half.y + 1f) * 0.5f * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector2 half = HalfSize(s.z);
			Vector3 v = new Vector3((s.x / Screen.width * 2f - 1f) * half.x, (s.y / Screen.height * 2f - 1f) * half.y, s.z);
			return transform.position + transform.rotation * v;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Bounds bounds;
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) return;
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	/// <summary>Moves its transform; the ground is the plane y = 0.</summary>
	public class CharacterController : Collider
	{
		public bool isGrounded;
		/// <summary>
		/// Returns nothing and checks no colliders, unlike Unity, whose Move returns CollisionFlags
		/// and stops at colliders; here only reaching y = 0 sets isGrounded.
		/// </summary>
		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0f;
			if (isGrounded) p.y = 0f;
			transform.position = p;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public bool enabled;
		public float time, speed = 1f;
		public float length { get { return clip.length; } }
	}

	/// <summary>Plays clips over time: a state's time advances with its speed, and it stops at its clip's end.</summary>
	public class Animation : Behaviour, IEnumerable<AnimationState>
	{
		public AnimationClip clip;
		public List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator<AnimationState> GetEnumerator() { return states.ToList().GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { clip = clip, name = newName });
			if (this.clip == null) this.clip = clip;
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public void RemoveClip(AnimationClip clip) { states.RemoveAll(s => s.clip == clip); }

		/// <summary>Plays the clip from its start, stopping the others (all clips are on one layer here).</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) o.enabled = false;
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			return true;
		}
		/// <summary>
		/// fadeLength is ignored: the named clip starts at once with no blend, unlike Unity, which
		/// fades it in over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }

		void Update()
		{
			foreach (AnimationState s in states.Where(s => s.enabled))
			{
				s.time += Time.deltaTime * s.speed;
				// A state always stops at its clip's end here, whatever its wrap mode, and its
				// time goes back to 0; Unity can loop a clip by its wrap mode.
				if (s.time >= s.length) { s.enabled = false; s.time = 0f; }
			}
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public int AddKey(float time, float value)
		{
			List<Keyframe> list = keys.ToList();
			list.Add(new Keyframe(time, value));
			keys = list.OrderBy(k => k.time).ToArray();
			return Array.FindIndex(keys, k => k.time == time);
		}
		/// <summary>Eases between the keys around the time (flat tangents), clamped at the ends.</summary>
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float t = (time - a.time) / (b.time - a.time);
			return a.value + (b.value - a.value) * t * t * (3 - 2 * t);
		}
	}

	public class AudioClip : Object { }
}
