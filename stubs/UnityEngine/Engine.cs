// Stand-in for the Unity engine: the scene, the frame loop, coroutines and Instantiate/Destroy.
// Not part of Unity's API: Levels, Load, Frame, Run and Prefab are the calls the host and tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FixedStep = 0.02f;
		public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<(GameObject go, float due)> destroys = new List<(GameObject, float)>();
		internal static int pendingLevel = -1;
		static int frame;
		static float fixedTime;
		static string lastError;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Active objects of the loaded scene, prefabs left out.</summary>
		public static IEnumerable<GameObject> Live() => objects.Where(g => !g.prefab && !g.destroyed && g.activeInHierarchy);

		/// <summary>Takes a built object and its children out of the scene, to be copied with Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in Tree(go)) g.prefab = true;
			return go;
		}

		/// <summary>Replaces the loaded scene by the level's builder at once; its scripts start before the next frame.</summary>
		public static void Load(int level)
		{
			foreach (GameObject g in objects.ToList())
				if (!g.prefab) Send(g, "OnDestroy", null);
			foreach (GameObject g in objects) Kill(g);
			objects.Clear();
			routines.Clear();
			destroys.Clear();
			Physics.touching.Clear();
			pendingLevel = -1;
			fixedTime = 0;
			Console.WriteLine("Level " + level + " loaded");
			Levels[level]();
			StartPending();
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Mathf.RoundToInt(seconds * 60) && !quit; i++) Frame();
		}

		/// <summary>One frame as Unity runs it: Start, fixed steps with physics, Update, coroutines, then destroys and level loads.</summary>
		public static void Frame(float dt = 1f / 60)
		{
			frame++;
			StartPending();
			float scaled = dt * Time.timeScale;
			fixedTime += scaled;
			while (fixedTime >= FixedStep - 1e-5f)
			{
				fixedTime -= FixedStep;
				Time.deltaTime = FixedStep;
				foreach (MonoBehaviour mb in Behaviours()) Call(mb, "FixedUpdate");
				Physics.Step();
			}
			Time.deltaTime = scaled;
			Time.time += scaled;
			StartPending();
			// No LateUpdate is called, unlike Unity, which calls it after Update each frame.
			foreach (MonoBehaviour mb in Behaviours()) Call(mb, "Update");
			foreach (Coroutine r in routines.ToList())
			{
				// A routine ends here only once its owner is destroyed; Unity also stops it when
				// the owner's object is deactivated.
				if (r.stopped || r.owner == null) routines.Remove(r);
				else if (r.until >= 0 ? Time.time >= r.until : frame > r.frame) Advance(r);
			}
			foreach (var d in destroys.ToList())
				if (d.due <= Time.time) { destroys.Remove(d); DestroyNow(d.go); }
			Input.EndFrame();
			if (pendingLevel >= 0) Load(pendingLevel);
		}

		static List<MonoBehaviour> Behaviours() =>
			Live().SelectMany(g => g.comps).OfType<MonoBehaviour>().Where(mb => mb.enabled).ToList();

		/// <summary>
		/// Only Start is called; Unity also calls Awake when a script is created or instantiated,
		/// and OnEnable when it is enabled, which this stub never does.
		/// </summary>
		static void StartPending()
		{
			List<MonoBehaviour> fresh;
			while ((fresh = Behaviours().Where(mb => !mb.started).ToList()).Count > 0)
				foreach (MonoBehaviour mb in fresh)
				{
					mb.started = true;
					Call(mb, "Start");
				}
		}

		internal static Coroutine StartRoutine(Component owner, IEnumerator body, string name)
		{
			Coroutine r = new Coroutine { owner = owner, body = body, name = name };
			routines.Add(r);
			Advance(r);
			return r;
		}

		static void Advance(Coroutine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Report(r.owner, r.name, e); more = false; }
			if (!more || r.stopped) { routines.Remove(r); return; }
			// Any yielded value other than WaitForSeconds resumes on the next frame, so a nested
			// coroutine or WaitForEndOfFrame is not waited for as it is in Unity.
			r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : -1;
			r.frame = frame;
		}

		internal static MethodInfo Method(Type t, string name, int args)
		{
			if (!methods.TryGetValue((t, name, args), out MethodInfo m))
				methods[(t, name, args)] = m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return m;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name, 0);
			if (m != null) Invoke(mb, m, null);
		}

		/// <summary>Calls a message method on each script of the object, as Unity's messages and animation events do.</summary>
		internal static void Send(GameObject go, string name, object arg)
		{
			foreach (MonoBehaviour mb in go.comps.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Method(mb.GetType(), name, arg == null ? 0 : 1);
				if (m != null) Invoke(mb, m, arg == null ? null : new[] { arg });
			}
		}

		/// <summary>Runs a script's method; an exception is printed and the frame goes on, as Unity logs it.</summary>
		public static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(target, m.Name, e.InnerException); }
			return null;
		}

		static void Report(object target, string where, Exception e)
		{
			string line = "Exception in " + target.GetType().Name + "." + where + ": " + e.GetType().Name + ": " + e.Message;
			// A message equal to the previous one is not printed again, while Unity logs each
			// exception.
			if (line != lastError) Console.WriteLine(line);
			lastError = line;
		}

		static IEnumerable<GameObject> Tree(GameObject go) =>
			new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

		static void Kill(GameObject g)
		{
			g.destroyed = true;
			g.comps.ForEach(c => c.destroyed = true);
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			List<GameObject> tree = Tree(go).ToList();
			foreach (GameObject g in tree) Send(g, "OnDestroy", null);
			foreach (GameObject g in tree)
			{
				Kill(g);
				objects.Remove(g);
			}
			go.transform.parent?.children.Remove(go.transform);
		}

		internal static Object Copy(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original is Component c ? c.gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			root.name = src.name + "(Clone)";
			if (position.HasValue)
			{
				root.transform.position = position.Value;
				root.transform.rotation = rotation.Value;
			}
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					CopyFields(from, (Component)pair.Value, map);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.SetActive(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			foreach (Component comp in src.comps)
			{
				if (comp is Transform) continue;
				Component n = (Component)Activator.CreateInstance(comp.GetType());
				n.gameObject = go;
				go.comps.Add(n);
				map[comp] = n;
			}
			foreach (Transform child in src.transform.children)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		// Copies the public fields, as Unity copies serialized ones; references into the original point to the copies.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object && map.TryGetValue(v, out object copy)) return copy;
			if (v is Array a)
			{
				Array c = (Array)a.Clone();
				for (int i = 0; i < c.Length; i++) c.SetValue(Remap(a.GetValue(i), map), i);
				return c;
			}
			return v;
		}
	}
}
