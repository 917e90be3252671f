// Stand-in for the Unity engine (UnityEngine): the engine's inner workings behind the object model (internal):
// the live scene list, activation, the frame loop, coroutines, Invoke, Destroy and the Instantiate copier.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class UnityRuntime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();

		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; internal float rate; }

		// ---- reflection calls (Unity finds lifecycle and message methods by name, any access level) ----

		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methodCache.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) break;
			}
			methodCache[(type, name)] = m;
			return m;
		}

		internal static object Call(object target, MethodInfo m)
		{
			try { return m.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogError((e.InnerException ?? e).ToString()); }
			return null;
		}

		internal static void CallByName(object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m != null) Call(target, m);
		}

		// ---- activation ----

		// go has just become active in hierarchy: Awake/OnEnable for it and its active children.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && go.activeInHierarchy) mb.Activate();
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
		}

		// go has just become inactive in hierarchy: OnDisable and coroutines stopped for it and its children.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) mb.Deactivate(true);
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
		}

		internal static void ReplaceTransform(GameObject go, Transform t)
		{
			Transform old = go.transform;
			t.gameObject = go;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			t.m_parent = old.m_parent;
			if (!ReferenceEquals(old.m_parent, null)) old.m_parent.children[old.m_parent.children.IndexOf(old)] = t;
			foreach (Transform ch in old.children) { ch.m_parent = t; t.children.Add(ch); }
			old.children.Clear();
			old.destroyed = true;
			go.components[0] = t;
		}

		internal static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		// ---- finding ----

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- frame ----

		internal static void RunFrame(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt;
			Time.timeD += dt;
			Application.realtime += dt;

			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.isActiveAndEnabled)
				{
					mb.started = true;
					MethodInfo m = FindMethod(mb.GetType(), "Start");
					if (m == null) continue;
					object r = Call(mb, m);
					if (r is IEnumerator e && mb.isActiveAndEnabled) mb.StartCoroutine(e);
				}

			// Only Start and Update run each frame here. Unity also calls FixedUpdate and
			// LateUpdate, which this loop never looks up.
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled) CallByName(mb, "Update");

			foreach (Invocation inv in invokes.ToArray())
			{
				while (invokes.Contains(inv) && inv.due <= Time.timeD + 1e-5)
				{
					if (inv.owner.destroyed) { invokes.Remove(inv); break; }
					if (inv.rate > 0f) inv.due += inv.rate; else invokes.Remove(inv);
					MethodInfo m = FindMethod(inv.owner.GetType(), inv.method);
					if (m == null) { Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called."); invokes.Remove(inv); break; }
					Call(inv.owner, m);
				}
			}

			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.lastFrame < Time.frameCount) c.Step();
			coroutines.RemoveAll(c => c.done);

			// End of frame: destroys that are due (those queued by OnDestroy run in the same pass).
			for (int i = 0; i < destroys.Count; i++)
			{
				if (destroys[i].Value > Time.timeD + 1e-5) continue;
				Object o = destroys[i].Key;
				destroys.RemoveAt(i--);
				DestroyNow(o);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				Transform p = go.transform.m_parent;
				if (!ReferenceEquals(p, null)) p.children.Remove(go.transform);
				return;
			}
			Component c = o as Component;
			if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
			if (c != null)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
				return;
			}
			o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) DestroyComponent(c);
			go.destroyed = true;
			objects.Remove(go);
			foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.Deactivate(true);
				if (mb.awoken) CallByName(mb, "OnDestroy");
				behaviours.Remove(mb);
				invokes.RemoveAll(i => i.owner == mb);
			}
			c.destroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original is Component comp ? comp.gameObject : original as GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (srcGo == null)
			{
				// A plain asset (ScriptableObject etc.): a new instance with its serialized fields copied.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			GameObject root = CopyTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			if (!ReferenceEquals(parent, null)) root.transform.SetParent(parent, false);
			Transform t = root.transform;
			if (place) { t.position = position; t.rotation = rotation; }
			else if (ReferenceEquals(parent, null)) { t.localPosition = srcGo.transform.position; t.localRotation = srcGo.transform.rotation; }

			foreach (KeyValuePair<object, object> kv in map)
				if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map, 0);

			root.SetActive(srcGo.activeSelf);
			return (Object)map[original];
		}

		// Builds the copy inactive (no lifecycle yet), records every original -> copy pair.
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform);
			go.m_active = false;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (st is RectTransform sr) ((RectTransform)t).sizeDelta = sr.sizeDelta;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				if (c is Behaviour sb) ((Behaviour)nc).m_enabled = sb.m_enabled;
				go.components.Add(nc);
				if (nc is MonoBehaviour mb) behaviours.Add(mb);
				map[c] = nc;
			}
			foreach (Transform ch in st.children)
			{
				if (ch.gameObject.destroyed) continue;
				GameObject cgo = CopyTree(ch.gameObject, map);
				bool active = ch.gameObject.activeSelf;
				cgo.transform.SetParent(t, false);
				cgo.m_active = active;
			}
			return go;
		}

		static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

		static bool IsStubType(Type t) { return t.Assembly == typeof(UnityRuntime).Assembly; }

		// Game types: Unity's serialization rule (public or [SerializeField], not static/readonly/[NonSerialized],
		// no delegates). Stand-in types (UI, events...): every instance field.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && Array.IndexOf(coreTypes, t) < 0; t = t.BaseType)
			{
				bool stub = IsStubType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !stub) continue;
					if (!stub)
					{
						if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
						if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					}
					object v;
					if (CopyValue(f.GetValue(src), stub, map, depth, out v)) f.SetValue(dst, v);
				}
			}
		}

		static bool CopyValue(object v, bool stub, Dictionary<object, object> map, int depth, out object result)
		{
			result = v;
			// A null field is copied as null, even for arrays, lists and [Serializable] classes of
			// a game type. Unity's serializer has no null for these and gives the clone an empty
			// array or list, or a new instance.
			if (v == null || v is string || v.GetType().IsValueType) return true;
			object mapped;
			if (v is Object) { if (map.TryGetValue(v, out mapped)) result = mapped; return true; }
			if (v is Delegate d) { result = Rebind(d, map); return true; }
			if (depth > 20) return false;
			Type type = v.GetType();
			if (v is Array arr)
			{
				Array na = Array.CreateInstance(type.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e; if (CopyValue(arr.GetValue(i), stub, map, depth + 1, out e)) na.SetValue(e, i); }
				result = na;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v) { object e; nl.Add(CopyValue(item, stub, map, depth + 1, out e) ? e : item); }
				result = nl;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) || IsStubType(type))
			{
				object n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, n, map, depth + 1);
				result = n;
				return true;
			}
			// Not serializable: a stand-in keeps sharing it, a game field keeps its own initial value.
			return stub;
		}

		// A delegate bound to an object of the copied hierarchy is re-bound to the copy.
		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			// Delegates are copied here, including runtime listeners added to a UnityEvent, and
			// re-bound to the copy. Unity's Instantiate copies only an event's persistent
			// listeners, not those added with AddListener.
			Delegate result = null;
			foreach (Delegate one in d.GetInvocationList())
			{
				object target;
				Delegate nd = one.Target != null && map.TryGetValue(one.Target, out target)
					? Delegate.CreateDelegate(one.GetType(), target, one.Method)
					: one;
				result = Delegate.Combine(result, nd);
			}
			return result;
		}
	}
}
