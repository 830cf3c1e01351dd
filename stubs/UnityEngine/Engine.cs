// Stand-in for the Unity engine's player loop. The host (example/ or a test) steps it frame by frame:
// Start, Update, coroutines and invokes, LateUpdate, OnGUI, then the objects destroyed in the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<Object, float>> destroyLater = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, rate;
		}

		/// <summary>Advances one frame of the given unscaled length.</summary>
		public static void Step(float dt)
		{
			// A frame here has no FixedUpdate and no physics step, unlike Unity's player loop, so
			// a behaviour's FixedUpdate is never called.
			Time.Advance(dt);
			foreach (Behaviour b in Live().Where(b => !b.started && b.isActiveAndEnabled).ToArray())
			{
				b.started = true;
				Call(b, "Start", null, false);
			}
			Broadcast("Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.lastFrame != Time.frameCount && !co.Waiting) co.Step();
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation inv in invokes.OrderBy(i => i.due).ToArray())
			{
				if (inv.due > Time.time || !invokes.Contains(inv)) continue;
				if (inv.rate > 0f) inv.due += inv.rate; else invokes.Remove(inv);
				if (!inv.owner.destroyed) Call(inv.owner, inv.method, null, false);
			}
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per frame here, while Unity sends it at least twice a frame (a
			// layout and a repaint event), so the GUI stub's text field and grid numbers count
			// each call only once.
			Broadcast("OnGUI");
			Input.EndFrame();
			EndOfFrame();
		}

		/// <summary>Destroys what Destroy asked for in this frame.</summary>
		public static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> p in destroyLater.Where(p => p.Value <= Time.time).ToArray())
			{
				destroyLater.Remove(p);
				destroyQueue.Add(p.Key);
			}
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		/// <summary>OnApplicationQuit to every live behaviour, then saves PlayerPrefs.</summary>
		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object and clears the loop, for a new scene in the same process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			destroyLater.Clear();
			Time.timeScale = 1f;
			PlayerPrefs.Reload();
		}

		internal static bool loading;

		/// <summary>
		/// Loads a scene as the engine does: the build creates the objects, then each active object's
		/// components get Awake and OnEnable, in creation order, so every object can be found in Awake.
		/// </summary>
		public static void LoadScene(Action build)
		{
			loading = true;
			try
			{
				build();
			}
			finally
			{
				loading = false;
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) Activate(c);
			}
		}

		/// <summary>Marks a GameObject as a prefab asset: it stays out of the scene until instantiated.</summary>
		public static GameObject AsPrefab(GameObject go)
		{
			go.isAsset = true;
			return go;
		}

		static IEnumerable<Behaviour> Live()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && !b.destroyed && b.awoken) yield return b;
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (Behaviour b in Live().ToArray())
			{
				if (b.isActiveAndEnabled && !b.destroyed && (b.started || message == "OnApplicationQuit")) Call(b, message, null, false);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				}
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Calls a message by name; a message returning IEnumerator runs as a coroutine.</summary>
		internal static bool Call(Component target, string name, object arg, bool withArg)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object result;
			try
			{
				Type pt = ps.Length == 0 ? null : ps[0].ParameterType;
				if (arg is string && pt != null && pt != typeof(string) && pt != typeof(object)) arg = pt.IsEnum ? Enum.Parse(pt, (string)arg) : Convert.ChangeType(arg, pt);
				result = m.Invoke(target, ps.Length == 0 ? null : new[] { withArg || arg != null ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			if (result is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
			return true;
		}

		/// <summary>Awake, then OnEnable if enabled, for a component of an active object.</summary>
		internal static void Activate(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.destroyed || loading) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabledField && !b.destroyed && b.gameObject.activeInHierarchy) SetEnabledState(b, true);
		}

		internal static void SetEnabledState(Behaviour b, bool on)
		{
			if (b.onEnabledCalled == on) return;
			b.onEnabledCalled = on;
			Call(b, on ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void HierarchyActiveChanged(Transform t, bool active, bool root = true)
		{
			GameObject go = t.gameObject;
			if (!root && !go.activeSelfField) return;
			foreach (Component c in go.components.ToArray())
			{
				if (active) Activate(c);
				else if (c is Behaviour && ((Behaviour)c).awoken)
				{
					SetEnabledState((Behaviour)c, false);
					if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
				}
			}
			foreach (Transform child in t.children.ToArray()) HierarchyActiveChanged(child, active, false);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray().Reverse()) DestroyComponent(c);
				if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component)
			{
				DestroyComponent((Component)o);
				((Component)o).gameObject.components.Remove((Component)o);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && b.awoken)
			{
				if (b.gameObject.activeInHierarchy) SetEnabledState(b, false);
				Call(b, "OnDestroy", null, false);
			}
			c.destroyed = true;
			coroutines.RemoveAll(co => co.owner == c);
			invokes.RemoveAll(i => i.owner == c);
		}

		/// <summary>
		/// Instantiate: copies the hierarchy and its components' serialized fields. References to objects
		/// inside the copied hierarchy point at their copies; others are kept.
		/// </summary>
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject srcGo = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(srcGo.transform, map);
			copy.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map.ToArray())
			{
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			}
			if (parent != null) copy.transform.SetParent(parent, false);
			if (copy.activeInHierarchy) HierarchyActiveChanged(copy.transform, true);
			return map[original];
		}

		static GameObject CopyTree(Transform src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.activeSelfField = src.gameObject.activeSelfField;
			go.layer = src.gameObject.layer;
			go.tag = src.gameObject.tag;
			go.isAsset = true;
			map[src.gameObject] = go;
			Transform t = go.transform;
			map[src] = t;
			t.localPosition = src.localPosition;
			t.localRotation = src.localRotation;
			t.localScale = src.localScale;
			foreach (Component c in src.gameObject.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectField = go;
				if (c is Behaviour) ((Behaviour)nc).enabledField = ((Behaviour)c).enabledField;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.children)
			{
				GameObject cg = CopyTree(child, map);
				cg.transform.parentField = t;
				t.children.Add(cg.transform);
			}
			go.isAsset = false;
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type type = src.GetType(); type != null && type != typeof(Object) && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Unity's Instantiate copies only public or SerializeField fields of types it
					// serializes. This copy also takes private fields of types in the UnityEngine
					// namespace or in the assembly that holds Engine. A field of a type Unity does
					// not serialize, such as a Dictionary, is shared by reference with the
					// original, where Unity would leave it at its default.
					bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || type.Namespace == "UnityEngine" || type.Assembly == typeof(Engine).Assembly)
						&& !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType);
					if (serialized) f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			if (v is Array)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) n.Add(CopyValue(x, map));
				return n;
			}
			if (t.IsClass && t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))
			{
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
