// Stand-in for the Unity engine, which does not run here: the scene's objects and components, a simple physics step and the host's frame.
// It draws nothing and has no colliders.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		public static GameObject Instantiate(GameObject original)
		{
			// The clone is always active and gets no children, unlike Unity, which keeps the
			// original's active state and clones the whole hierarchy; components are shallow
			// copies.
			GameObject clone = new GameObject { name = original.name + "(Clone)", tag = original.tag, layer = original.layer };
			clone.components.Clear();
			foreach (Component c in original.components) { clone.Add((Component)c.MemberwiseClone()); }
			return clone;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = Instantiate(original);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		/// <summary>
		/// Takes effect at once, unlike Unity, which destroys at the end of the frame.
		/// </summary>
		public static void Destroy(GameObject obj)
		{
			obj.destroyed = true;
			GameObject.all.Remove(obj);
			foreach (GameObject child in GameObject.all.Where(g => g.transform.parent == obj.transform).ToList()) { Destroy(child); }
		}

		public static T[] FindObjectsOfType<T>() => GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag;
		public int layer;
		public Transform transform;

		/// <summary>
		/// Every object gets a RectTransform here, unlike Unity, where only UI objects do; Scene
		/// relies on it for the HUD panel's rect.
		/// </summary>
		public GameObject() { all.Add(this); Add(new RectTransform()); }
		public bool activeSelf { get; private set; } = true;
		public void SetActive(bool value) => activeSelf = value;
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeSelf && g.tag == tag).ToArray();

		internal Component Add(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t) { transform = t; }
			return c;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	// Scale is kept but not applied to positions.
	public class Transform : Component
	{
		Transform parentTR;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent { get => parentTR; set => SetParent(value); }

		public void SetParent(Transform p)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentTR = p;
			position = pos;
			rotation = rot;
		}

		public Vector3 position
		{
			get => parentTR == null ? localPosition : parentTR.position + parentTR.rotation * localPosition;
			set => localPosition = parentTR == null ? value : parentTR.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentTR == null ? localRotation : parentTR.rotation * localRotation;
			set => localRotation = parentTR == null ? value : Quaternion.Inverse(parentTR.rotation) * value;
		}

		public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);
		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
		public Vector3 InverseTransformPoint(Vector3 point) => InverseTransformDirection(point - position);
		public void Rotate(Vector3 eulers, Space relativeTo) => localRotation = localRotation * Quaternion.Euler(eulers);
	}

	public class RectTransform : Transform
	{
		public Rect rect;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		Vector3 force;
		Vector3 torque;

		public void AddRelativeForce(Vector3 f) => force += transform.TransformDirection(f);
		public void AddRelativeTorque(Vector3 t) => torque += transform.TransformDirection(t);

		public void AddForceAtPosition(Vector3 f, Vector3 position)
		{
			force += f;
			torque += Vector3.Cross(position - transform.position, f);
		}

		// One physics step: gravity and force over mass into velocity, torque into angular velocity, each less its drag; then the body moves and turns.
		internal void Step(float dt)
		{
			Vector3 gravity = useGravity ? new Vector3(0f, -9.81f, 0f) : Vector3.zero;
			velocity = (velocity + (force / mass + gravity) * dt) * (1f - dt * drag);
			angularVelocity = (angularVelocity + torque * dt) * (1f - dt * angularDrag);
			transform.position += velocity * dt;
			float angle = Vector3.Magnitude(angularVelocity) * dt;
			// Angular velocity has no cap here, unlike Unity, whose default maxAngularVelocity is
			// 7 radians per second.
			if (angle > 0f) { transform.rotation = new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(angularVelocity.n), angle)) * transform.rotation; }
			force = Vector3.zero;
			torque = Vector3.zero;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Always false here, unlike Unity, which reports hits on colliders.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
	}

	// A flat terrain at the height that the host sets.
	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
		public float height;
		public static Terrain[] activeTerrains => FindObjectsOfType<Terrain>();
		public float SampleHeight(Vector3 worldPosition) => height;
	}

	public class TerrainData : Object
	{
		public Vector3 size;
	}

	public class Mesh : Object { }
	public class Sprite : Object { }
	public class Camera : Behaviour { }
	public class AudioListener : Behaviour { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	// The host's frame, as Unity orders it: Start where not yet started, FixedUpdate, the physics step, Update, LateUpdate.
	public static class Host
	{
		public static void Step(params KeyCode[] held)
		{
			Input.held = new HashSet<KeyCode>(held);
			Call("Start");
			Call("FixedUpdate");
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) { if (!rb.isKinematic) { rb.Step(Time.fixedDeltaTime); } }
			Call("Update");
			Call("LateUpdate");
			Time.time += Time.fixedDeltaTime;
			Input.last = Input.held;
		}

		static void Call(string method)
		{
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (b.enabled && b.gameObject && b.gameObject.activeSelf && b.started != (method == "Start"))
				{
					b.started = true;
					b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
				}
			}
		}
	}
}
