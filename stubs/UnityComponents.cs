// Stand-in for the Unity engine (not on this machine): 2D bodies and colliders, animator, audio, sprites and camera.
// Nothing is drawn or heard; each component keeps its state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public sealed class Rigidbody2D : Component
	{
		public float mass = 1;
		public float drag;
		public float angularVelocity;
		public bool isKinematic;
		public Vector2 velocity;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic) return;
			velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		/// <summary>The body on this object or the nearest parent; its object hears this collider's contacts too.</summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				Rigidbody2D body = null;
				for (Transform t = transform; body == null && t != null; t = t.parent) body = t.GetComponent<Rigidbody2D>();
				return body;
			}
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 abs = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 1);
				return new Bounds(transform.position + Vector3.Scale(abs, offset), Vector3.Scale(abs, size));
			}
		}
	}

	/// <summary>A contact as one side sees it: the other object, its body and its collider.</summary>
	public sealed class Collision2D
	{
		internal Collision2D(Collider2D other) { collider = other; }
		public Collider2D collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct AnimatorStateInfo { }

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>Keeps bool parameters and the current state; state behaviours hear their state entered and left.</summary>
	public sealed class Animator : Behaviour
	{
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private readonly List<KeyValuePair<string, StateMachineBehaviour>> behaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();
		private string currentState;

		public void AddStateBehaviour(string state, StateMachineBehaviour behaviour)
		{
			behaviours.Add(new KeyValuePair<string, StateMachineBehaviour>(state, behaviour));
		}

		public void SetBool(string name, bool value) { bools[name] = value; }

		public void Play(string stateName)
		{
			foreach (var b in behaviours.Where(b => b.Key == currentState)) b.Value.OnStateExit(this, new AnimatorStateInfo(), 0);
			currentState = stateName;
			foreach (var b in behaviours.Where(b => b.Key == stateName)) b.Value.OnStateEnter(this, new AnimatorStateInfo(), 0);
		}
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool loop;
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1) { lastOneShot = oneShot; }
	}

	public sealed class Sprite : Object { }

	public sealed class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		/// <summary>A sprite is one unit square, scaled by the transform.</summary>
		public Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0)); } }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;

		/// <summary>The first active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}
	}
}
