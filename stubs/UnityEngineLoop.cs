// Stand-in for the Unity engine (not on this machine): the player loop, scene loading and the plain 2D physics step.
// Engine is the host's side of the stand-in: the start program registers scene builders and drives frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<string> sceneOrder = new List<string>();
		private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
		private static List<MonoBehaviour> pending;
		private static bool inFrame;
		private static string pendingLoad;
		private static AsyncOperation pendingOperation;
		private static double fixedTime;
		internal static double time, realtime;

		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; private set; }

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		/// <summary>A GameObject by name, inactive ones too; an active one first, then the newest.</summary>
		public static GameObject Find(string name)
		{
			List<GameObject> found = objects.Where(g => g.name == name).ToList();
			return found.LastOrDefault(g => g.activeInHierarchy) ?? found.LastOrDefault();
		}

		public static void Run(float seconds)
		{
			for (double end = realtime + seconds - FrameTime / 2; realtime < end && !QuitRequested;) Frame();
		}

		public static void Frame()
		{
			inFrame = true;
			Time.frameCount++;
			realtime += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			time += Time.deltaTime;
			StartPass();
			float delta = Time.deltaTime;
			while (fixedTime + Time.fixedDeltaTime <= time)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours()) if (mb.isActiveAndEnabled && mb.started) Send(mb, "FixedUpdate");
				Physics2DWorld.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = delta;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.isActiveAndEnabled) continue;
				if (!mb.started) Start(mb);
				Send(mb, "Update");
			}
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.steppedFrame != Time.frameCount && co.Ready && co.owner.gameObject.activeInHierarchy) co.Step();
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.WaitsForEndOfFrame && co.owner.gameObject.activeInHierarchy) co.Step();
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
			inFrame = false;
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				AsyncOperation op = pendingOperation;
				pendingLoad = null;
				pendingOperation = null;
				LoadScene(name);
				if (op != null) op.isDone = true;
			}
		}

		/// <summary>Destroys what is not kept, builds the scene, then sends Awake, OnEnable and OnLevelWasLoaded.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
			if (inFrame) { pendingLoad = name; return; }
			foreach (GameObject go in objects.ToList()) if (!Root(go).kept) DestroyObject(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneOrder.IndexOf(name);
			pending = new List<MonoBehaviour>();
			try { scenes[name](); }
			finally
			{
				List<MonoBehaviour> created = pending;
				pending = null;
				foreach (MonoBehaviour mb in created) if (mb.gameObject.activeInHierarchy) Activate(mb);
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.isActiveAndEnabled) Send(mb, "OnLevelWasLoaded", Application.loadedLevel);
		}

		internal static AsyncOperation RequestLoad(string name, bool async)
		{
			AsyncOperation op = async ? new AsyncOperation() : null;
			if (!inFrame) { LoadScene(name); if (op != null) op.isDone = true; return op; }
			pendingLoad = name;
			pendingOperation = op;
			return op;
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour mb in Behaviours()) if (mb.isActiveAndEnabled) Send(mb, "OnApplicationQuit");
			foreach (GameObject go in objects.ToList()) DestroyObject(go);
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		/// <summary>Destroys every object (OnDisable, OnDestroy) and clears all engine state (for tests).</summary>
		public static void Reset()
		{
			pending = null;
			foreach (GameObject go in objects.ToList()) DestroyObject(go);
			coroutines.Clear();
			scenes.Clear();
			sceneOrder.Clear();
			Errors.Clear();
			QuitRequested = false;
			pendingLoad = null;
			inFrame = false;
			time = realtime = fixedTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0;
			Input.Reset();
			PlayerPrefs.Unload();
			Physics2DWorld.Reset();
			Analytics.Analytics.Sent.Clear();
		}

		internal static void ReportError(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e);
			Console.WriteLine("Exception: " + e);
		}

		internal static IEnumerable<Object> LiveObjects()
		{
			foreach (GameObject go in objects.ToList())
			{
				yield return go;
				foreach (Component c in go.components.ToList()) yield return c;
			}
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		private static GameObject Root(GameObject go)
		{
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			return go;
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (pending != null) pending.Add(mb);
			else if (mb.gameObject.activeInHierarchy) Activate(mb);
		}

		private static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy) { mb.enableSent = true; Send(mb, "OnEnable"); }
		}

		private static void Disable(MonoBehaviour mb)
		{
			if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
		}

		private static void Start(MonoBehaviour mb)
		{
			mb.started = true;
			Send(mb, "Start");
		}

		private static void StartPass()
		{
			foreach (MonoBehaviour mb in Behaviours()) if (!mb.started && mb.awoken && mb.isActiveAndEnabled) Start(mb);
		}

		internal static void ActivityChanged(GameObject go, bool nowActive)
		{
			if (pending != null) return;
			foreach (Component c in go.components.ToList())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				if (nowActive) Activate(mb);
				else { Disable(mb); StopCoroutines(mb); }
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf) ActivityChanged(child.gameObject, nowActive);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || pending != null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled) Activate(mb); else Disable(mb);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
		}

		private static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				Disable(mb);
				if (mb.awoken) Send(mb, "OnDestroy");
				StopCoroutines(mb);
			}
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
		}

		/// <summary>Calls the named message on the script if it has one; a returned IEnumerator runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			if (mb.destroyed) return;
			MethodInfo method = FindMessage(mb.GetType(), message);
			if (method == null) return;
			try
			{
				object result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			catch (Exception e) { ReportError(e); }
		}

		private static MethodInfo FindMessage(Type type, string message)
		{
			Tuple<Type, string> key = Tuple.Create(type, message);
			MethodInfo method;
			if (messages.TryGetValue(key, out method)) return method;
			for (Type t = type; method == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == message);
			messages[key] = method;
			return method;
		}

		internal static void SendToObject(GameObject go, string message, object arg)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				if (mb.isActiveAndEnabled) Send(mb, message, arg);
		}
	}

	/// <summary>
	/// Plain 2D physics: bodies move by velocity with drag; box colliders overlap as axis-aligned boxes; two solid bodies
	/// that touch are pushed apart and share their momentum along the contact axis; triggers only report contacts.
	/// </summary>
	internal static class Physics2DWorld
	{
		private const float Skin = 0.01f;
		private static HashSet<Tuple<Collider2D, Collider2D, bool>> contacts = new HashSet<Tuple<Collider2D, Collider2D, bool>>();

		internal static void Reset() { contacts.Clear(); }

		internal static void Step(float dt)
		{
			List<Rigidbody2D> bodies = Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
			foreach (Rigidbody2D rb in bodies)
			{
				// No gravity acts on any body in this stub, whereas Unity pulls every dynamic body
				// each step by the global 2D gravity times its gravityScale; here only drag and
				// the body's own velocity move it.
				if (!rb.isKinematic) rb.velocity = rb.velocity * (1f / (1f + rb.drag * dt));
				rb.transform.position += (Vector3)(rb.velocity * dt);
			}
			List<Collider2D> colliders = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
			HashSet<Tuple<Collider2D, Collider2D, bool>> now = new HashSet<Tuple<Collider2D, Collider2D, bool>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == rb) continue;
					Bounds ba = a.bounds, bb = b.bounds;
					float ox = Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x);
					float oy = Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y);
					if (ox < -Skin || oy < -Skin) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger && (ox <= 0 || oy <= 0)) continue;
					// Solid pairs are reported as collisions even when neither body is dynamic,
					// such as kinematic against kinematic or against a collider with no body,
					// where Resolve moves nothing; Unity by default reports no collision for those
					// pairs.
					if (!trigger) Resolve(ra, rb, ba, bb, ox, oy);
					now.Add(Tuple.Create(a, b, trigger));
				}
			foreach (var c in now) Report(c, contacts.Contains(c) ? "Stay" : "Enter");
			foreach (var c in contacts) if (!now.Contains(c)) Report(c, "Exit");
			contacts = now;
		}

		/// <summary>
		/// Contacts are settled by pushing the bodies apart along the axis of least overlap and
		/// giving both one mass-weighted speed on that axis, so nothing bounces, feels friction or
		/// turns, unlike Unity's 2D physics, which handles restitution, friction and rotation.
		/// </summary>
		private static void Resolve(Rigidbody2D ra, Rigidbody2D rb, Bounds ba, Bounds bb, float ox, float oy)
		{
			bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
			if (!dynA && !dynB) return;
			bool alongX = ox < oy;
			float overlap = Math.Max(alongX ? ox : oy, 0);
			float dir = (alongX ? bb.center.x - ba.center.x : bb.center.y - ba.center.y) >= 0 ? 1 : -1;
			float ma = dynA ? ra.mass : 0, mb = dynB ? rb.mass : 0;
			float shareA = !dynB ? 1 : !dynA ? 0 : mb / (ma + mb);
			Vector3 axis = alongX ? new Vector3(dir, 0, 0) : new Vector3(0, dir, 0);
			if (dynA) ra.transform.position -= axis * (overlap * shareA);
			if (dynB) rb.transform.position += axis * (overlap * (1 - shareA));
			float va = ra != null ? (alongX ? ra.velocity.x : ra.velocity.y) : 0;
			float vb = rb != null ? (alongX ? rb.velocity.x : rb.velocity.y) : 0;
			if ((va - vb) * dir <= 0) return;
			float common = !dynB ? vb : !dynA ? va : (ma * va + mb * vb) / (ma + mb);
			if (dynA) ra.velocity = alongX ? new Vector2(common, ra.velocity.y) : new Vector2(ra.velocity.x, common);
			if (dynB) rb.velocity = alongX ? new Vector2(common, rb.velocity.y) : new Vector2(rb.velocity.x, common);
		}

		private static void Report(Tuple<Collider2D, Collider2D, bool> c, string phase)
		{
			Collider2D a = c.Item1, b = c.Item2;
			Send(a, c.Item3 ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", c.Item3 ? (object)b : new Collision2D(b));
			Send(b, c.Item3 ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", c.Item3 ? (object)a : new Collision2D(a));
		}

		private static void Send(Collider2D self, string message, object arg)
		{
			Engine.SendToObject(self.gameObject, message, arg);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) Engine.SendToObject(body.gameObject, message, arg);
		}
	}
}
