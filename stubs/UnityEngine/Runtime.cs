// The engine stand-in's frame loop: the scene's objects, messages by reflection in Unity's order, coroutines,
// destruction at the end of the frame and level loads. Part of the engine stand-in; Unity is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static List<GameObject> allObjects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static List<string> levelOrder = new List<string>();
		internal static AsyncOperation loading;
		static float fixedAccumulator;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly HashSet<string> bookkeeping = new HashSet<string> { "instanceID", "destroyed", "go", "awoken", "started", "live", "_name" };

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in allObjects)
				if (!go.destroyed && !go.transform.root.gameObject.isAsset) list.Add(go);
			return list;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components)
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			methods[key] = found;
			return found;
		}

		/// <summary>Calls the named message on the behaviour; false when it has no such method.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return false;
			object result = null;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && arg is IConvertible && ps[0].ParameterType.IsPrimitive) arg = Convert.ChangeType(arg, ps[0].ParameterType);
				result = m.Invoke(mb, ps.Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException;
				string[] trace = (inner.StackTrace ?? string.Empty).Split('\n');
				Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (" + mb.GetType().Name + "." + name + ")" + (trace.Length > 0 ? "\n  " + trace[0].Trim() : string.Empty));
			}
			if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			return true;
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken) return;
			mb.awoken = true;
			Invoke(mb, "Awake", null);
			if (mb.enabled && mb.gameObject.activeInHierarchy) Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.live) return;
			mb.live = true;
			Invoke(mb, "OnEnable", null);
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.live) return;
			mb.live = false;
			Invoke(mb, "OnDisable", null);
		}

		static void Subtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.children) Subtree(child.gameObject, list);
		}

		/// <summary>Runs a change to activeSelf or the parent, then sends Awake/OnEnable/OnDisable where the
		/// hierarchy's activity changed.</summary>
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> subtree = new List<GameObject>();
			Subtree(go, subtree);
			bool[] before = new bool[subtree.Count];
			for (int i = 0; i < subtree.Count; i++) before[i] = subtree[i].activeInHierarchy;
			change();
			for (int i = 0; i < subtree.Count; i++)
			{
				GameObject g = subtree[i];
				if (before[i] && !g.activeInHierarchy)
				{
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour) { Disable((MonoBehaviour)c); StopCoroutines((MonoBehaviour)c); }
				}
				else if (!before[i] && g.activeInHierarchy)
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb == null || !g.activeInHierarchy) continue;
						if (!mb.awoken) Awaken(mb);
						else if (mb.enabled) Enable(mb);
					}
				}
			}
		}

		internal static void Activate(GameObject root)
		{
			List<GameObject> subtree = new List<GameObject>();
			Subtree(root, subtree);
			foreach (GameObject g in subtree)
				foreach (Component c in g.components.ToArray())
					if (g.activeInHierarchy) Awaken(c);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines) if (c.owner == mb) c.done = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				allObjects.Remove(go);
			}
			else if (obj is Transform) DestroyNow(((Transform)obj).gameObject);
			else
			{
				DestroyComponent((Component)obj);
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				StopCoroutines(mb);
				if (mb.awoken) Invoke(mb, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		internal static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfValue = source.activeSelfValue;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (parent != null) Attach(copy.transform, parent);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children) CloneHierarchy(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Parents without activation messages, for objects that are being built.</summary>
		internal static void Attach(Transform child, Transform parent)
		{
			typeof(Transform).GetField("_parent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(child, parent);
			parent.children.Add(child);
		}

		/// <summary>Copies the serialized fields of each copied component, pointing references into the copied
		/// hierarchy at the copy.</summary>
		internal static void CopyFields(Dictionary<Object, Object> map)
		{
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (Type t = pair.Key.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				{
					bool engineType = t.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (bookkeeping.Contains(f.Name) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!engineType && !f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
						f.SetValue(pair.Value, MapValue(f.GetValue(pair.Key), map));
					}
				}
			}
		}

		/// <summary>
		/// Only engine Objects, arrays and generic lists are remapped or copied; any other
		/// reference, such as an instance of a plain serializable class, is shared by the original
		/// and the copy, unlike Unity's Instantiate, which gives the copy its own instance of such
		/// serialized values.
		/// </summary>
		static object MapValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (o != null) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			return value;
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb && mb.isActiveAndEnabled) { mb.started = true; Invoke(mb, "Start", null); }
		}

		internal static void Broadcast(string name, object arg = null)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb && mb.isActiveAndEnabled && mb.started) Invoke(mb, name, arg);
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (endOfFrame == (c.waitingOn is WaitForEndOfFrame)) c.Step();
			}
			coroutines.RemoveAll(delegate(Coroutine c) { return c.done; });
		}

		internal static void Frame()
		{
			Time.frameCount++;
			// Every frame counts as 0.02 seconds times timeScale, unlike Unity, where deltaTime is
			// the measured time of the last frame; at timeScale 2 this adds 0.04, so the loop
			// below runs two fixed steps.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts();
			Broadcast("Update");
			ResumeCoroutines(false);
			Broadcast("LateUpdate");
			foreach (GameObject go in SceneObjects())
			{
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.isActiveAndEnabled) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled) Invoke((MonoBehaviour)c, "OnPreRender", null);
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled) Invoke((MonoBehaviour)c, "OnPostRender", null);
			}
			ResumeCoroutines(true);
			foreach (Object o in pendingDestroy.ToArray()) DestroyNow(o);
			pendingDestroy.Clear();
			if (loading != null) StepLoad();
			Input.EndFrame();
		}

		static void StepLoad()
		{
			AsyncOperation op = loading;
			// Progress rises by 0.3 a frame up to 0.9, so the level is swapped in on the third
			// frame after a load starts, whatever its size, unlike Unity, where progress follows
			// the real loading.
			op.progressValue = Mathf.Min(0.9f, op.progressValue + 0.3f);
			if (op.progressValue < 0.9f) return;
			loading = null;
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null && !go.dontDestroyOnLoad) DestroyNow(go);
			levels[op.levelName]();
			op.progressValue = 1f;
			foreach (MonoBehaviour mb in Behaviours())
				if (mb && mb.isActiveAndEnabled) Invoke(mb, "OnLevelWasLoaded", levelOrder.IndexOf(op.levelName));
		}

		internal static void Reset()
		{
			foreach (GameObject go in allObjects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			allObjects.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			loading = null;
			fixedAccumulator = 0f;
			Time.time = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Input.Reset();
			PlayerPrefs.Load(null);
			RenderSettings.fog = false;
		}
	}
}
