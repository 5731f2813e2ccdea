// Stand-in for UnityEngine, the Unity engine that hosts these scripts; Unity is not rebuilt here.
// It holds the members the scripts call, kept plain, and Host, the one entry through which a host
// (the example or a test) registers the scenes, runs frames and sets input, screen and network.
// PlayerPrefs are kept in memory. Nothing is drawn: a host reads the scene and prints it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool alive { get { return !destroyed; } }

		public static implicit operator bool(Object o) { return o != null && o.alive; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, and its children are not copied; Unity also
			// copies components and the whole child hierarchy.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			foreach (Component c in source.components.Skip(1))
			{
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				if (k is MonoBehaviour b)
					b.awoken = b.started = false;
				copy.components.Add(k);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction takes effect at once in this stub, so the object tests false straight
			// away; Unity waits until after the current Update loop.
			if (obj is GameObject g && !g.destroyed)
			{
				foreach (Transform child in g.transform.children.ToList())
					Destroy(child.gameObject);
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => b.awoken))
					b.Send("OnDestroy");
				g.transform.parent = null;
			}
			else if (obj is Component c)
				c.gameObject.components.Remove(c);
			if (obj != null)
				obj.destroyed = true;
		}

		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only a flag is set: no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

		/// <summary>
		/// Any tag is accepted in this stub; Unity throws a UnityException for a tag that is not
		/// defined.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Host.objects.FirstOrDefault(o => o && o.tag == tag && o.activeInHierarchy); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public AudioSource audio { get { return gameObject.audio; } }

		internal override bool alive { get { return !destroyed && gameObject.alive; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Host.timers.Add((this, methodName, Host.clock + time)); }

		internal void Send(string message, object argument = null)
		{
			MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				// The script's exception is rethrown and stops the run; Unity logs the exception
				// and goes on with the frame.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	public class Transform : Component
	{
		Vector3 local;
		Quaternion localRotation = Quaternion.identity;
		Transform up;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				up?.children.Remove(this);
				up = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 localPosition { get { return local; } set { local = value; } }

		public Vector3 position
		{
			get { return up == null ? local : up.position + up.rotation * local; }
			set { local = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position); }
		}

		public Quaternion rotation
		{
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			float pitch = -MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler(pitch, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Unity's order: z first, then x, then y
		public static Quaternion Euler(float x, float y, float z) { return Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z); }

		static Quaternion Turn(float ax, float ay, float az, float degrees)
		{
			float h = degrees * Mathf.Deg2Rad / 2, s = MathF.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(h));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				float ex = MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
				float ey = MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				float ez = MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float radians) { return (radians * Mathf.Rad2Deg + 360) % 360; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0, 1); }

		public static float LerpAngle(float a, float b, float t)
		{
			float d = ((b - a) % 360 + 360) % 360;
			return Lerp(a, a + (d > 180 ? d - 360 : d), t);
		}
	}

	public static class Random
	{
		static System.Random source = new System.Random();
		public static void InitState(int seed) { source = new System.Random(seed); }
		public static int Range(int min, int max) { return source.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)source.NextDouble() * (max - min); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static bool down, up;
		internal static KeyCode key;
		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode k) { return k == key; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(int index) { Host.pending = index; }
		public static void LoadLevel(string name) { Host.pending = Host.scenes.First(s => s.Value.name == name).Key; }
		public static void Quit() { Host.quit = true; }
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T otherwise) { return values.TryGetValue(key, out object v) && v is T t ? t : otherwise; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static string GetString(string key) { return Get(key, ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored in this stub; Unity makes a texture of that size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;

		// the transform's position is a fraction of the screen; the inset is added in pixels
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}

		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
	}

	public class Camera : Behaviour { }

	public class AudioSource : Behaviour
	{
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Pause is called; in Unity it turns false when a clip that
		/// does not loop ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public class AnimationClip : Object { }

	public struct AnimationInfo
	{
		public AnimationClip clip;
	}

	// plays the clip mapped to the last bool set true, else its idle clip; the state moves on at the end of a frame
	public class Animator : Behaviour
	{
		public string idle;
		public Dictionary<string, string> clips = new Dictionary<string, string>();
		string[] setTrue = new string[0];
		internal string playing;

		public void SetBool(string name, bool value) { setTrue = setTrue.Where(b => b != name).Concat(value ? new[] { name } : new string[0]).ToArray(); }

		internal void Advance() { playing = setTrue.Reverse().Where(clips.ContainsKey).Select(b => clips[b]).FirstOrDefault() ?? idle; }

		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			return playing == null ? new AnimationInfo[0] : new[] { new AnimationInfo { clip = new AnimationClip { name = playing } } };
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	// an axis-aligned box around the transform's position
	public class BoxCollider : Collider
	{
		public Vector3 center, size = new Vector3(1, 1, 1);
	}

	// falls under gravity to the ground at y = 0
	public class Rigidbody : Component
	{
		internal float fall;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class UnityException : Exception { }

	// what Unity's player does around the scripts: scenes, frames, input, screen and network
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		internal static List<(MonoBehaviour target, string method, float at)> timers = new List<(MonoBehaviour, string, float)>();
		internal static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		internal static int? pending;
		internal static float clock;

		public static bool quit { get; internal set; }
		public static string levelName { get { return scenes[Application.loadedLevel].name; } }

		// the active objects of the scene, in the order they were made
		public static List<GameObject> scene { get { return objects.Where(o => o && o.activeInHierarchy).ToList(); } }

		public static void Scene(int index, string name, Action build) { scenes[index] = (name, build); }

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

		public static void SetNetwork(bool on) { Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }

		public static void SetTilt(float x) { Input.acceleration = new Vector3(x, 0, 0); }

		// the touch (mouse button 0) and key of the next frame
		public static void Touch(float x, float y, bool down, bool up)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.down = down;
			Input.up = up;
		}

		public static void Key(KeyCode key) { Input.key = key; }

		// a prefab stays out of the scene until Instantiate puts a copy into it
		public static GameObject Prefab(GameObject go)
		{
			objects.Remove(go);
			return go;
		}

		public static void Load(int index)
		{
			pending = null;
			foreach (GameObject o in objects.ToList())
				if (!Root(o).keep)
					Object.Destroy(o);
			objects.RemoveAll(o => !o);
			timers.RemoveAll(t => !t.target);
			Application.loadedLevel = index;
			scenes[index].build();
		}

		static GameObject Root(GameObject o) { return o.transform.parent == null ? o : Root(o.transform.parent.gameObject); }

		static List<MonoBehaviour> Behaviours() { return scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList(); }

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			// Awake waits here for the next frame, unlike Unity, which calls it when the scene
			// loads or the object is instantiated.
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
				if (b)
				{
					b.awoken = true;
					b.Send("Awake");
				}
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
				if (b)
				{
					b.started = true;
					b.Send("Start");
				}
			foreach (string message in new[] { "Update", "LateUpdate" })
				foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
					if (b)
						b.Send(message);
			clock += Time.deltaTime;
			foreach (var t in timers.Where(t => t.at <= clock + 1e-4f).ToList())
			{
				timers.Remove(t);
				if (t.target)
					t.target.Send(t.method);
			}
			// Physics runs after Update in this stub; in Unity, physics steps and their messages
			// come before Update.
			Physics();
			foreach (Animator a in scene.Select(o => o.GetComponent<Animator>()).Where(a => a != null))
				a.Advance();
			objects.RemoveAll(o => !o);
			Input.down = Input.up = false;
			Input.key = KeyCode.None;
			if (pending != null)
				Load(pending.Value);
		}

		static void Physics()
		{
			foreach (Rigidbody body in scene.Select(o => o.GetComponent<Rigidbody>()).Where(r => r != null))
			{
				Vector3 p = body.transform.position;
				body.fall -= 9.81f * Time.deltaTime;
				p.y += body.fall * Time.deltaTime;
				if (p.y <= 0)
					p.y = body.fall = 0;
				body.transform.position = p;
			}
			// Every overlapping pair of boxes reports here, even when neither object has a
			// Rigidbody; Unity sends these messages only when at least one of them has one.
			List<BoxCollider> boxes = scene.Select(o => o.GetComponent<BoxCollider>()).Where(c => c != null).ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
					if (Overlap(boxes[i], boxes[j]))
						now.Add((boxes[i], boxes[j]));
			var entered = now.Where(pair => !touching.Contains(pair)).ToList();
			touching = now;
			foreach (var (a, b) in entered)
			{
				bool trigger = a.isTrigger || b.isTrigger;
				Tell(a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision { gameObject = b.gameObject });
				Tell(b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision { gameObject = a.gameObject });
			}
		}

		static void Tell(GameObject o, string message, object argument)
		{
			foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
				if (b && b.started)
					b.Send(message, argument);
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 d = (a.transform.position + a.center) - (b.transform.position + b.center);
			return MathF.Abs(d.x) * 2 < a.size.x + b.size.x && MathF.Abs(d.y) * 2 < a.size.y + b.size.y && MathF.Abs(d.z) * 2 < a.size.z + b.size.z;
		}

		// a new run: every object, timer, pref and input goes
		public static void Reset()
		{
			foreach (GameObject o in objects.ToList())
				Object.Destroy(o);
			objects.Clear();
			timers.Clear();
			touching.Clear();
			PlayerPrefs.values.Clear();
			pending = null;
			quit = false;
			clock = 0;
			Time.timeScale = 1;
			Input.acceleration = Vector3.zero;
			Application.loadedLevel = -1;
		}
	}
}
