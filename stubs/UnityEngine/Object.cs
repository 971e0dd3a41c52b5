// Stand-in for the Unity engine: objects, game objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get => _name; set => _name = value; }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Copy(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Engine.Copy(original, position, rotation);

		public static void Destroy(Object obj, float t = 0f)
		{
			// A component passed in takes its whole object with it; Unity's Destroy of a component
			// removes only that component.
			if (obj is Component c) obj = c.gameObject;
			if (obj is GameObject go) Engine.destroys.Add((go, Time.time + t));
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) =>
			Engine.Live().SelectMany(g => g.comps).FirstOrDefault(type.IsInstanceOfType);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool prefab;
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public string tag = "Untagged";
		public int layer;
		public GameObject gameObject => this;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's scripts.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			comps.Add(c);
			return c;
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Inactive children are searched too, while Unity's default skips inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T c = GetComponent<T>();
			foreach (Transform child in transform.children)
				if (c == null) c = child.gameObject.GetComponentInChildren<T>();
			return c;
		}

		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name => gameObject.name;
		public bool CompareTag(string t) => gameObject.tag == t;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		// Keeps the world position and rotation, as Unity's parent setter does.
		public Transform parent
		{
			get => _parent;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
			set => localPosition = _parent == null ? value : _parent.rotation.Inverse() * (value - _parent.position);
		}
		public Quaternion rotation
		{
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : _parent.rotation.Inverse() * value;
		}
		public Vector3 forward
		{
			get => rotation * Vector3.forward;
			// Only the heading is kept and the y of value is dropped; Unity sets rotation to
			// LookRotation(value), which also pitches.
			set => rotation = Quaternion.Euler(0, (float)(Math.Atan2(value.x, value.z) * 180 / Math.PI), 0);
		}
		// Degrees in 0..360, z applied first, then x, then y, as Quaternion.Euler builds them.
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = rotation;
				double x = Math.Asin(Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1));
				double y = Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y));
				double z = Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z));
				float Deg(double r) => (float)((r * 180 / Math.PI + 360) % 360);
				return new Vector3(Deg(x), Deg(y), Deg(z));
			}
		}
		public void Translate(Vector3 v) => position += rotation * v;
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		/// <summary>
		/// Matches a direct child's name only; Unity's Find also takes a path such as a/b.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled { get => _enabled; set => _enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string method) =>
			Engine.StartRoutine(this, (IEnumerator)Engine.Method(GetType(), method, 0).Invoke(this, null), method);
		public void StopCoroutine(string method) => Engine.routines.ForEach(r => { if (r.owner == this && r.name == method) r.stopped = true; });
	}

	public class Coroutine
	{
		internal Component owner;
		internal IEnumerator body;
		internal string name;
		internal float until;
		internal int frame;
		internal bool stopped;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public class Sprite : Object { }
}
