// Stand-in for the Unity engine, which can't be had here: the types and members that src/ calls,
// a frame step with box physics in the x-z plane, and a few host-facing members for example/ and
// the tests (Application.RunFrame, Application.scenes, Input.held, AudioSource.played,
// Application.quitRequested, GameObject.Prefab). Nothing is drawn and nothing is heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal static int nextId = 1;
		internal int id = nextId++;
		internal bool gone;
		public string name;

		internal virtual bool isGone { get { return gone; } }

		public int GetInstanceID() {
			return id;
		}

		// A destroyed Object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.isGone;
			bool bNull = (object)b == null || b.isGone;
			if(aNull || bNull) {
				return aNull && bNull;
			}
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return this == other as Object;
		}

		public override int GetHashCode() {
			return id;
		}

		// A live copy named name(Clone), with copies of the original's components.
		public static GameObject Instantiate(GameObject original) {
			// Only the object's own components are copied, as shallow field copies: children are
			// not copied, the copy always starts active, and fields that point at the original's
			// components still point there, whereas Unity copies the whole hierarchy, keeps the
			// active state and redirects such references to the copy.
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.tag = original.tag;
			copy.components.Clear();
			foreach(Component component in original.components) {
				Component clone = component.CloneFor(copy);
				if(clone is Transform) {
					copy.transform = (Transform)clone;
				}
			}
			copy.transform.parent = null;
			return copy;
		}

		public static void Destroy(Object obj) {
			Application.destroyed.Add(obj);
		}

		public static T FindObjectOfType<T>() where T : Object {
			foreach(GameObject go in GameObject.scene) {
				if(go.activeInHierarchy) {
					T found = go.GetComponent<T>();
					if(found != null) {
						return found;
					}
				}
			}
			return null;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name) : this(name, true) {
		}

		GameObject(string name, bool joinScene) {
			this.name = name;
			transform = AddComponent<Transform>();
			if(joinScene) {
				scene.Add(this);
			}
		}

		/// <summary>
		/// Host-facing: a prefab, kept out of the scene (never found, started or updated).
		/// </summary>
		public static GameObject Prefab(string name) {
			return new GameObject(name, false);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		/// <summary>
		/// No Awake or OnEnable is sent here, so a new MonoBehaviour first hears Start in the next
		/// RunFrame, while Unity calls Awake and OnEnable inside AddComponent.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Object {
			foreach(Component component in components) {
				if(component is T) {
					return component as T;
				}
			}
			return null;
		}

		public static GameObject Find(string name) {
			foreach(GameObject go in scene) {
				if(go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		internal override bool isGone { get { return gone || gameObject.isGone; } }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() where T : Object {
			return gameObject.GetComponent<T>();
		}

		internal virtual Component CloneFor(GameObject owner) {
			Component clone = (Component)MemberwiseClone();
			clone.id = nextId++;
			clone.gameObject = owner;
			owner.components.Add(clone);
			return clone;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

		// Messages reach private methods too, as the engine's do.
		internal void SendMessage(string message, params object[] args) {
			string key = GetType().FullName + "." + message;
			MethodInfo method;
			if(!messages.TryGetValue(key, out method)) {
				method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[key] = method;
			}
			if(method != null) {
				method.Invoke(this, args.Length == method.GetParameters().Length ? args : null);
			}
		}
	}

	public enum Space { World, Self }

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion rotation = Quaternion.identity;
		public Transform parent;

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
			Quaternion turn = Quaternion.Euler(xAngle, yAngle, zAngle);
			rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
		}

		public void Rotate(Vector3 eulers) {
			Rotate(eulers.x, eulers.y, eulers.z, Space.Self);
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized {
			get {
				float length = magnitude;
				return length > 1e-5f ? this * (1f / length) : zero;
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		// Equal when closer than 1e-5, so float noise does not tell two directions apart.
		public static bool operator ==(Vector3 a, Vector3 b) {
			return (a - b).magnitude < 1e-5f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Vector3 && this == (Vector3)other;
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		static Quaternion Axis(float angle, float ax, float ay, float az) {
			float half = angle * Mathf.Deg2Rad / 2f;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		// Turns about z, then x, then y: Euler(0, a, 0) * (1, 0, 0) is (cos a, 0, -sin a).
		public static Quaternion Euler(float x, float y, float z) {
			return Axis(y, 0f, 1f, 0f) * Axis(x, 1f, 0f, 0f) * Axis(z, 0f, 0f, 1f);
		}

		public static Quaternion Euler(Vector3 euler) {
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(p.x, p.y, p.z);
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
	}

	public static class Random {
		static System.Random random = new System.Random();

		// The upper bound is left out for whole numbers and kept for floats.
		public static int Range(int min, int max) {
			return max <= min ? min : random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public enum KeyCode { Space, Z, Escape }

	public static class Input {
		/// <summary>
		/// Host-facing: the names of the keys held this frame (Left, Right, Up, Down, Space, Z,
		/// Escape, Fire1, Fire2, Fire3).
		/// </summary>
		public static HashSet<string> held = new HashSet<string>();

		static float Axis(string negative, string positive) {
			return (held.Contains(positive) ? 1f : 0f) - (held.Contains(negative) ? 1f : 0f);
		}

		public static float GetAxisRaw(string axisName) {
			// Any axis name other than Horizontal reads Up and Down, and keys are plain names in
			// held, while Unity throws for an axis that is not set up.
			return axisName == "Horizontal" ? Axis("Left", "Right") : Axis("Down", "Up");
		}

		public static bool GetKey(KeyCode key) {
			return held.Contains(key.ToString());
		}

		public static bool GetButton(string buttonName) {
			return held.Contains(buttonName);
		}
	}

	public static class QualitySettings {
		public static int vSyncCount;
	}

	public static class Application {
		public static int targetFrameRate;
		/// <summary>Host-facing: the builder of each scene, by the name LoadLevel takes.</summary>
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		/// <summary>Host-facing: set by Quit.</summary>
		public static bool quitRequested;
		public static string loadedLevelName;
		/// <summary>Host-facing: frames run since the program began.</summary>
		public static int frameCount;
		internal static List<Object> destroyed = new List<Object>();
		static string pendingLevel;
		static bool inFrame;
		static HashSet<long> contacts = new HashSet<long>();

		public static void Quit() {
			quitRequested = true;
		}

		// Inside a frame the level replaces the scene at the frame's end; outside one, at once.
		public static void LoadLevel(string name) {
			// An unknown name throws KeyNotFoundException from the scenes table, while Unity logs
			// an error and loads nothing.
			pendingLevel = name;
			if(!inFrame) {
				LoadPending();
			}
		}

		static void LoadPending() {
			foreach(GameObject go in GameObject.scene) {
				go.gone = true;
			}
			GameObject.scene.Clear();
			contacts.Clear();
			loadedLevelName = pendingLevel;
			pendingLevel = null;
			scenes[loadedLevelName]();
		}

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach(GameObject go in GameObject.scene.ToArray()) {
				if(go.activeInHierarchy) {
					foreach(Component component in go.components.ToArray()) {
						if(component is MonoBehaviour && !component.isGone) {
							list.Add((MonoBehaviour)component);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Host-facing: one frame. Start for each component not yet started, physics, Update for
		/// each started component of each active object, the destroyed objects go, then a level
		/// that LoadLevel asked for replaces the scene.
		/// </summary>
		public static void RunFrame() {
			inFrame = true;
			foreach(MonoBehaviour behaviour in Behaviours()) {
				if(!behaviour.started) {
					behaviour.started = true;
					behaviour.SendMessage("Start");
				}
			}
			// One step per frame moves each active Rigidbody by velocity / 60 in x and z only,
			// with no gravity, mass or rotation, unlike Unity's fixed-step physics.
			Physics();
			foreach(MonoBehaviour behaviour in Behaviours()) {
				if(behaviour.started && behaviour.gameObject.activeInHierarchy) {
					behaviour.SendMessage("Update");
				}
			}
			foreach(Object obj in destroyed) {
				obj.gone = true;
				GameObject.scene.Remove(obj as GameObject);
			}
			destroyed.Clear();
			inFrame = false;
			frameCount++;
			if(pendingLevel != null) {
				LoadPending();
			}
		}

		static void Send(Collider to, string message, object arg) {
			foreach(Component component in to.gameObject.components.ToArray()) {
				if(component is MonoBehaviour) {
					((MonoBehaviour)component).SendMessage(message, arg);
				}
			}
		}

		static void Physics() {
			List<Collider> colliders = new List<Collider>();
			List<bool> moving = new List<bool>();
			foreach(GameObject go in GameObject.scene) {
				if(!go.activeInHierarchy) {
					continue;
				}
				Rigidbody body = go.GetComponent<Rigidbody>();
				if(body != null) {
					go.transform.position.x += body.velocity.x / 60f;
					go.transform.position.z += body.velocity.z / 60f;
				}
				Collider collider = go.GetComponent<Collider>();
				if(collider != null) {
					colliders.Add(collider);
					moving.Add(body != null);
				}
			}
			HashSet<long> touching = new HashSet<long>();
			for(int i = 0; i < colliders.Count; i++) {
				for(int j = i + 1; j < colliders.Count; j++) {
					if(!moving[i] && !moving[j]) {
						continue;
					}
					Collider a = colliders[i];
					Collider b = colliders[j];
					long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
					// Only the Enter messages and OnCollisionExit are sent, with no Stay messages
					// and no OnTriggerExit, unlike Unity, and a Collision carries only the other
					// GameObject.
					bool solid = !a.isTrigger && !b.isTrigger;
					if(!a.Overlaps(b)) {
						if(contacts.Contains(key) && solid) {
							Send(a, "OnCollisionExit", new Collision(b.gameObject));
							Send(b, "OnCollisionExit", new Collision(a.gameObject));
						}
						continue;
					}
					touching.Add(key);
					if(solid) {
						// A solid contact only flips one velocity component, along the axis of
						// least overlap; the bodies are never pushed apart, whereas Unity's solver
						// separates them and applies bounciness and friction.
						a.TurnAwayFrom(b);
						b.TurnAwayFrom(a);
					}
					if(contacts.Contains(key)) {
						continue;
					}
					if(solid) {
						Send(a, "OnCollisionEnter", new Collision(b.gameObject));
						Send(b, "OnCollisionEnter", new Collision(a.gameObject));
					}
					else {
						Send(a, "OnTriggerEnter", b);
						Send(b, "OnTriggerEnter", a);
					}
				}
			}
			contacts = touching;
		}
	}

	public static class Resources {
		// Reads Resources/<path>.txt beside the program.
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if(!File.Exists(file)) {
				return null;
			}
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = path;
			return asset;
		}
	}

	public class TextAsset : Object {
		public string text;

		public TextAsset(string text) {
			this.text = text;
		}
	}

	public class Material : Object {
		// Nothing is drawn, so the offset only has to be accepted.
		public void SetTextureOffset(string propertyName, Vector2 offset) {
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public enum ForceMode { VelocityChange }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity = velocity + force;
		}

		public void Sleep() {
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}
	}

	/// <summary>A box of the object's localScale x by z around its position.</summary>
	public class Collider : Component {
		public bool isTrigger;

		float OverlapX(Collider other) {
			return (transform.localScale.x + other.transform.localScale.x) / 2f - Math.Abs(transform.position.x - other.transform.position.x);
		}

		float OverlapZ(Collider other) {
			return (transform.localScale.z + other.transform.localScale.z) / 2f - Math.Abs(transform.position.z - other.transform.position.z);
		}

		internal bool Overlaps(Collider other) {
			return OverlapX(other) > 0f && OverlapZ(other) > 0f;
		}

		// A moving body's velocity turns away from the other along the axis of least overlap.
		internal void TurnAwayFrom(Collider other) {
			Rigidbody body = GetComponent<Rigidbody>();
			if(body == null) {
				return;
			}
			if(OverlapX(other) < OverlapZ(other)) {
				float away = transform.position.x - other.transform.position.x;
				if(body.velocity.x * away < 0f) {
					body.velocity.x = -body.velocity.x;
				}
			}
			else {
				float away = transform.position.z - other.transform.position.z;
				if(body.velocity.z * away < 0f) {
					body.velocity.z = -body.velocity.z;
				}
			}
		}
	}

	public class Collision {
		public GameObject gameObject;

		public Collision(GameObject gameObject) {
			this.gameObject = gameObject;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		/// <summary>Host-facing: the names of the clips played, in order.</summary>
		public static List<string> played = new List<string>();
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		public void Play() {
			// Play only appends the clip name, once even when loop is set, and volume is never
			// read.
			played.Add(clip.name);
		}

		public void PlayOneShot(AudioClip clip) {
			played.Add(clip.name);
		}
	}

	public class ParticleSystem : Component {
		/// <summary>Frames the particles live after the system is made.</summary>
		public int lifetime = 60;
		int born = Application.frameCount;

		internal override Component CloneFor(GameObject owner) {
			ParticleSystem clone = (ParticleSystem)base.CloneFor(owner);
			clone.born = Application.frameCount;
			return clone;
		}

		public bool IsAlive() {
			return Application.frameCount - born < lifetime;
		}
	}

	public struct AnimatorStateInfo {
		public int shortNameHash;
	}

	public class Animator : Component {
		AnimatorStateInfo state;

		// Nothing is animated, so a parameter only has to be accepted.
		public void SetInteger(string name, int value) {
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return state;
		}

		public void Play(int stateNameHash, int layer, float normalizedTime) {
			state.shortNameHash = stateNameHash;
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}
}
