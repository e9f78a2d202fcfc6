// A plain stand-in for the Unity engine, not the engine: only what the scripts in src/ and the
// start in example/ call, doing the little work they rely on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new Vector3();
	public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
	public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
	public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
	public override string ToString() => string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
}

public struct Quaternion {
}

public struct Color {
	public float r, g, b;
	public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
}

public struct Rect {
	/// <summary>
	/// The arguments are dropped in this stub, unlike Unity, where a Rect keeps its position and
	/// size.
	/// </summary>
	public Rect(float x, float y, float width, float height) { }
}

public struct Bounds {
	public Vector3 min, max;
	public Bounds(Vector3 center, Vector3 size) { min = center - size * 0.5f; max = center + size * 0.5f; }
	public bool Contains(Vector3 point) => Intersects(new Bounds(point, Vector3.zero));
	public bool Intersects(Bounds b) => min.x <= b.max.x && b.min.x <= max.x && min.y <= b.max.y && b.min.y <= max.y && min.z <= b.max.z && b.min.z <= max.z;
}

// Every ray runs along +z, as the camera's do.
public struct Ray {
	public Vector3 origin;
}

public struct RaycastHit {
	public Collider collider;
	public Vector3 point;
}

public enum KeyCode { P, Q, W, E, R, T, LeftArrow, RightArrow, Mouse0 }

public enum ForceMode { Impulse }

public class Object {
	public virtual string name { get; set; }
	/// <summary>
	/// Only a null reference counts as false here; in Unity a destroyed object also tests false.
	/// </summary>
	public static implicit operator bool(Object o) => (object)o != null;

	// Copies the component's object into the scene and returns the copy's matching component.
	public static Object Instantiate(Object original) {
		var c = (Component)original;
		var copy = new GameObject(c.gameObject.name + "(Clone)") { layer = c.gameObject.layer };
		copy.components.Clear();
		foreach (var k in c.gameObject.components) copy.Add(k.Copy());
		return copy.components[c.gameObject.components.IndexOf(c)];
	}
}

public class GameObject : Object {
	public int layer;
	public List<Component> components = new List<Component>();
	public GameObject(string name) { this.name = name; AddComponent<Transform>(); Engine.scene.Add(this); }
	public Transform transform => GetComponent<Transform>();
	public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
	internal Component Add(Component c) { c.gameObject = this; components.Add(c); return c; }
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
}

public class Component : Object {
	public GameObject gameObject;
	public override string name => gameObject.name;
	public Transform transform => gameObject.transform;
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Collider collider => GetComponent<Collider>();
	public Renderer renderer => GetComponent<Renderer>();
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	internal virtual Component Copy() => (Component)MemberwiseClone();
}

public class Transform : Component {
	public Vector3 position;
	public Quaternion rotation;
	/// <summary>
	/// A plain field in this stub: moving a parent leaves its children where they are, unlike
	/// Unity, where children follow their parent.
	/// </summary>
	public Transform parent;
}

public class MonoBehaviour : Component {
	internal bool started;
}

// A struct, so that a copied renderer has a material of its own.
public struct Material {
	public Color color;
}

public class Renderer : Component {
	public bool enabled = true;
	public Material material;
}

public class LineRenderer : Renderer {
	public Vector3[] positions = new Vector3[2];
	public void SetPosition(int index, Vector3 position) => positions[index] = position;
	internal override Component Copy() { var l = (LineRenderer)base.Copy(); l.positions = (Vector3[])positions.Clone(); return l; }
}

public class Texture2D : Object {
}

// Mass 1 and no spin: an impulse adds to the velocity, each step moves the body and damps it.
public class Rigidbody : Component {
	public Vector3 velocity;
	public bool isKinematic;
	bool sleeping;
	public bool IsSleeping() => sleeping;
	public void WakeUp() => sleeping = false;
	/// <summary>
	/// The position and the mode are ignored in this stub, so no spin results; Unity also turns the
	/// body about the given point.
	/// </summary>
	public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { velocity += force; WakeUp(); }
	internal void Step() {
		if (isKinematic || sleeping) return;
		transform.position += velocity * 0.02f;
		velocity *= 0.95f;
		if (velocity.magnitude < 0.1f) { velocity = Vector3.zero; sleeping = true; }
	}
}

// A box of the given size around its object's position.
public class Collider : Component {
	public Vector3 size;
	public bool isTrigger;
	public Bounds bounds => new Bounds(transform.position, size);
}

// Looks along +z at the x-y plane, one screen pixel to one world unit.
public class Camera {
	public static Camera main = new Camera();
	public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = new Vector3(position.x, position.y, -1000) };
}

public static class Physics {
	// Objects on layer 2 (Ignore Raycast) are passed over.
	public static bool Raycast(Ray ray, out RaycastHit hit) {
		hit = new RaycastHit();
		foreach (var c in Engine.All<Collider>()) {
			var point = ray.origin;
			point.z = Math.Max(point.z, c.bounds.min.z);
			if (c.gameObject.layer != 2 && c.bounds.Contains(point) && (!hit.collider || point.z < hit.point.z)) {
				hit.collider = c;
				hit.point = point;
			}
		}
		return hit.collider;
	}
}

// The start sets the cursor and the keys held.
public static class Input {
	public static Vector3 mousePosition;
	public static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
	public static bool GetKey(KeyCode key) => held.Contains(key);
	public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
	public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
	public static bool GetMouseButtonUp(int button) => last.Contains(KeyCode.Mouse0 + button) && !held.Contains(KeyCode.Mouse0 + button);
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
}

public static class Application {
	public static int loadedLevel;
	/// <summary>
	/// Both overloads only log the request in this stub; Unity loads the level and replaces the
	/// scene.
	/// </summary>
	public static void LoadLevel(int index) => Debug.Log("LoadLevel " + index);
	public static void LoadLevel(string name) => Debug.Log("LoadLevel " + name);
}

public static class GUI {
	public static Texture2D drawn;
	/// <summary>
	/// Only remembers the last image in this stub and ignores the rectangle; Unity draws the
	/// texture on screen.
	/// </summary>
	public static void DrawTexture(Rect position, Texture2D image) => drawn = image;
}

// The engine's own part: the scene and its frame, in Unity's order.
public static class Engine {
	public static List<GameObject> scene = new List<GameObject>();
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

	public static List<T> All<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();

	public static void Reset() {
		scene.Clear();
		touching.Clear();
		Input.held.Clear();
		Input.last.Clear();
		Input.mousePosition = Vector3.zero;
	}

	// Found by name, private ones too.
	static void Send(Component script, string method, params object[] args) {
		script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
	}

	// A frame at a high frame rate may have no physics step.
	public static void Frame(bool step = true) {
		var scripts = All<MonoBehaviour>();
		foreach (var s in scripts.Where(s => !s.started)) {
			s.started = true;
			Send(s, "Start");
		}
		if (step) {
			foreach (var s in scripts) Send(s, "FixedUpdate");
			foreach (var body in All<Rigidbody>()) body.Step();
		}
		foreach (var trigger in All<Collider>().Where(c => c.isTrigger)) {
			foreach (var body in All<Rigidbody>()) {
				bool inside = trigger.bounds.Intersects(body.collider.bounds);
				if (inside ? touching.Add((trigger, body.collider)) : touching.Remove((trigger, body.collider))) {
					foreach (var s in trigger.gameObject.components.OfType<MonoBehaviour>()) Send(s, inside ? "OnTriggerEnter" : "OnTriggerExit", body.collider);
				}
			}
		}
		foreach (var s in scripts) Send(s, "Update");
		foreach (var s in scripts) Send(s, "OnGUI");
		Input.last = new HashSet<KeyCode>(Input.held);
	}
}

}
