// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform) with a live scene list, the lifecycle (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy), coroutines, Invoke, Instantiate and Destroy, driven frame by frame by the host through
// Application.RunFrame. Engine parts that are not rebuilt (sound, rendering, particles) are plain holders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		internal bool destroyed;
		string m_name = "";

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : m_name; }
			set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else m_name = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { if (!ReferenceEquals(obj, null)) UnityRuntime.QueueDestroy(obj, 0f); }
		// No scene loading here: every object already survives.
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object { return (T)UnityRuntime.Clone(original, null, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return UnityRuntime.Clone(original, null, true, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in UnityRuntime.FindAll(typeof(T))) return (T)o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> r = new List<T>();
			foreach (Object o in UnityRuntime.FindAll(typeof(T))) r.Add((T)o);
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_active = true;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			Transform t = rect ? new RectTransform() : new Transform();
			t.gameObject = this;
			this.components.Add(t);
			UnityRuntime.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { Transform p = transform.parent; return m_active && !destroyed && (ReferenceEquals(p, null) || p.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			bool now = activeInHierarchy;
			if (!was && now) UnityRuntime.Activate(this);
			else if (was && !now) UnityRuntime.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform)) UnityRuntime.ReplaceTransform(this, new RectTransform());
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				UnityRuntime.behaviours.Add(mb);
				if (activeInHierarchy) mb.Activate();
			}
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } internal set { m_gameObject = value; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> r = new List<T>();
			Collect(m_gameObject, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> r)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t) r.Add(t);
			foreach (Transform ch in go.transform.children) Collect(ch.gameObject, includeInactive, r);
		}

		// Calls the named method (no arguments) on every MonoBehaviour of this object and its active children.
		public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(false))
			{
				MethodInfo m = UnityRuntime.FindMethod(mb.GetType(), methodName);
				if (m == null) continue;
				received = true;
				UnityRuntime.Call(mb, m);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && !destroyed && m_gameObject.activeInHierarchy)
				{
					if (value) mb.Activate(); else mb.Deactivate(false);
				}
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && !destroyed && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableCalled, started;

		internal void Activate()
		{
			if (destroyed) return;
			if (!awoken)
			{
				awoken = true;
				UnityRuntime.CallByName(this, "Awake");
			}
			if (enabled && !enableCalled && !destroyed && m_gameObject.activeInHierarchy)
			{
				enableCalled = true;
				UnityRuntime.CallByName(this, "OnEnable");
			}
		}

		internal void Deactivate(bool stopCoroutines)
		{
			if (stopCoroutines) StopAllCoroutines();
			if (enableCalled)
			{
				enableCalled = false;
				UnityRuntime.CallByName(this, "OnDisable");
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			UnityRuntime.coroutines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = UnityRuntime.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in UnityRuntime.coroutines) if (c.owner == this) c.done = true;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			UnityRuntime.invokes.Add(new UnityRuntime.Invocation { owner = this, method = methodName, due = Time.timeD + time, rate = repeatRate });
		}
		public void CancelInvoke() { UnityRuntime.invokes.RemoveAll(i => i.owner == this); }
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// World position = parent's world position + localPosition (parents' rotation and scale are not applied).
		public Vector3 position
		{
			get { return ReferenceEquals(m_parent, null) ? localPosition : m_parent.position + localPosition; }
			set { localPosition = ReferenceEquals(m_parent, null) ? value : value - m_parent.position; }
		}
		public Quaternion rotation
		{
			get { return ReferenceEquals(m_parent, null) ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = ReferenceEquals(m_parent, null) ? value : UnityRuntime.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent { get { return m_parent; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, null) && ReferenceEquals(m_parent, null)) return;
			GameObject go = m_gameObject;
			bool was = go.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (!ReferenceEquals(m_parent, null)) m_parent.children.Remove(this);
			m_parent = parent;
			if (!ReferenceEquals(parent, null)) parent.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			bool now = go.activeInHierarchy;
			if (!was && now) UnityRuntime.Activate(go);
			else if (was && !now) UnityRuntime.Deactivate(go);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T so = (T)Activator.CreateInstance(typeof(T), true);
			UnityRuntime.CallByName(so, "Awake");
			UnityRuntime.CallByName(so, "OnEnable");
			return so;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		Sprite() { }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The rect and pivot are dropped, so the sprite keeps only its texture; a Unity sprite
			// stores both.
			return new Sprite { texture = texture };
		}
	}

	// The sound device is not rebuilt: Play prints what would sound.
	public sealed class AudioSource : Behaviour
	{
		public float pitch { get; set; } = 1f;
		/// <summary>
		/// isPlaying stays true after Play until Stop is called. In Unity it turns false by itself
		/// once the clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play()
		{
			isPlaying = true;
			Debug.Log("Sound: " + name + " pitch " + pitch.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
		}
		public void Stop() { isPlaying = false; }
	}

	public sealed class Animation : Behaviour
	{
		/// <summary>
		/// This always reports success. Unity's Animation.Play returns false when there is no
		/// default clip to play.
		/// </summary>
		public bool Play() { return true; }
	}

	public sealed class Light : Behaviour { }

	public sealed class ParticleSystem : Component
	{
		public uint randomSeed { get; set; }
		/// <summary>
		/// Simulate and Play do nothing here, so no particles exist; in Unity they advance or start
		/// the emission.
		/// </summary>
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Play() { }
	}

	public class Collider : Component
	{
		// Intersects the ray with the plane through this object's position facing its forward axis.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			Vector3 n = transform.forward;
			float denom = Vector3.Dot(ray.direction, n);
			if (Math.Abs(denom) < 1e-6f) return false;
			float t = Vector3.Dot(transform.position - ray.origin, n) / denom;
			// The plane has no edges, so a ray hits wherever it crosses the plane within
			// maxDistance. Unity tests the collider's bounded shape.
			if (t < 0 || t > maxDistance) return false;
			hitInfo.point = ray.GetPoint(t);
			hitInfo.normal = denom < 0 ? n : -n;
			return true;
		}
	}

	public sealed class Camera : Behaviour
	{
		// The first enabled camera in the scene.
		public static Camera main
		{
			// No tag is checked here. Unity's Camera.main returns only an enabled camera tagged
			// MainCamera.
			get
			{
				foreach (Object o in UnityRuntime.FindAll(typeof(Camera)))
					if (((Camera)o).enabled) return (Camera)o;
				return null;
			}
		}
		// Orthographic, one world unit per pixel: a ray from (x, y, -10) going forward.
		public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, -10f), Vector3.forward); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		double waitUntil;
		internal int lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		bool Waiting()
		{
			if (wait is WaitForSeconds) return Time.timeD + 1e-5 < waitUntil;
			if (wait is WWW w) return !w.isDone;
			if (wait is Coroutine c) return !c.done;
			return false;
		}

		// Runs the routine until its next yield (or its end).
		internal void Step()
		{
			if (done || Waiting()) return;
			lastFrame = Time.frameCount;
			wait = null;
			while (!done && stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator inner) { stack.Push(inner); continue; }
				wait = y;
				if (y is WaitForSeconds ws) waitUntil = Time.timeD + ws.seconds;
				return;
			}
			done = true;
		}
	}

	// A real HTTP GET of the URL, started at once.
	public class WWW
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
		readonly System.Threading.Tasks.Task task;
		byte[] bytes;
		Texture2D m_texture;

		public WWW(string url)
		{
			task = System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					using (System.Net.Http.HttpResponseMessage r = await client.GetAsync(url))
					{
						if (r.IsSuccessStatusCode) bytes = await r.Content.ReadAsByteArrayAsync();
					}
				}
				catch (Exception) { }
			});
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return isDone && bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : ""; } }
		// Size read from the PNG header; 0x0 for anything else.
		public Texture2D texture
		{
			get
			{
				if (m_texture != null) return m_texture;
				byte[] b = isDone ? bytes : null;
				int w = 0, h = 0;
				if (b != null && b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				{
					w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
					h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				}
				m_texture = new Texture2D(w, h);
				return m_texture;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("[Log] " + message); }
		public static void LogWarning(object message) { Console.WriteLine("[Warning] " + message); }
		public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
	}

	public class Time
	{
		internal static double timeD;
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// This advances only by the deltaTime passed to each frame, not by wall-clock time as in
		/// Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Application.realtime; } }
		public static int frameCount { get; internal set; }
	}

	public class Application
	{
		internal static double realtime;

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		public static string persistentDataPath
		{
			get
			{
				// The path comes from GAME_DATA_PATH or a fixed folder under the user profile.
				// Unity picks a per-platform folder derived from the company and product names.
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (!string.IsNullOrEmpty(p)) return p;
				return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "sector-game");
			}
		}

		// NOT Unity's: the host's frame pump. Advances one frame of deltaTime seconds: pending Start, Update,
		// due Invoke/InvokeRepeating, coroutines, then the destroys of this frame.
		public static void RunFrame(float deltaTime) { UnityRuntime.RunFrame(deltaTime); }
	}

	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				if (!string.IsNullOrEmpty(id)) return id;
				byte[] h = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}
	}

	// No pointer device here: the mouse stays at the origin.
	public class Input
	{
		static Vector3 m_mousePosition = Vector3.zero;
		public static Vector3 mousePosition { get { return m_mousePosition; } }
	}

	// Kept in PlayerPrefs.txt (JSON) under Application.persistentDataPath, written on every change.
	public class PlayerPrefs
	{
		static Dictionary<string, string[]> prefs;
		static string loadedFrom;

		static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string[]> Prefs
		{
			get
			{
				string file = FilePath;
				if (prefs == null || loadedFrom != file)
				{
					loadedFrom = file;
					prefs = null;
					try
					{
						if (System.IO.File.Exists(file))
							prefs = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(file));
					}
					catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + file + ": " + e.Message); }
					if (prefs == null) prefs = new Dictionary<string, string[]>();
				}
				return prefs;
			}
		}

		static void Set(string key, string type, string value) { Prefs[key] = new[] { type, value }; Save(); }
		static string Get(string key, string type)
		{
			string[] v;
			return Prefs.TryGetValue(key, out v) && v.Length == 2 && v[0] == type ? v[1] : null;
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "string", value); }
		public static int GetInt(string key, int defaultValue = 0)
		{
			string v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v = Get(key, "float");
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}
		public static string GetString(string key, string defaultValue = "") { return Get(key, "string") ?? defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void Save()
		{
			string file = FilePath;
			Dictionary<string, string[]> p = Prefs;
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			System.IO.File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(p));
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}
