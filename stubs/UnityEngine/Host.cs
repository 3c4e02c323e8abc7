// The host's side of the engine stand-in: what Unity itself does outside the scripts (running frames, registering
// and building levels, prefabs as assets, input devices, the ground, the prefs file). Every member here is a host
// hook that Unity has no counterpart for; the example and the tests use it. Unity is not rebuilt.
using System;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Host hook: runs n frames (Start, FixedUpdate and physics, Update, coroutines, LateUpdate,
		/// camera render messages, destruction, level loading).</summary>
		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Runtime.Frame();
		}

		/// <summary>Host hook: the builder of a level that Application.LoadLevelAsync loads by name.</summary>
		public static void RegisterLevel(string levelName, Action build)
		{
			if (!Runtime.levels.ContainsKey(levelName)) Runtime.levelOrder.Add(levelName);
			Runtime.levels[levelName] = build;
		}

		/// <summary>Host hook: a new prefab, an asset outside the scene; Instantiate makes scene copies of it.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.isAsset = true;
			return go;
		}

		/// <summary>Host hook: a key held down (true) or let go (false).</summary>
		public static void SetKey(KeyCode key, bool pressed) { Input.SetKey(key, pressed); }

		/// <summary>Host hook: the device's tilt, as Input.acceleration reads it.</summary>
		public static void SetAcceleration(Vector3 acceleration) { Input.tilt = acceleration; }

		/// <summary>Host hook: the collider the wheels stand on at y = 0.</summary>
		public static Collider Ground { get { return Physics.ground; } set { Physics.ground = value; } }

		/// <summary>Host hook: the file PlayerPrefs are read from now and written to on Save (null: memory only).</summary>
		public static void PrefsFile(string path) { PlayerPrefs.Load(path); }

		/// <summary>Host hook: clears the scene, time, input and prefs, as a new start of the player.</summary>
		public static void Reset() { Runtime.Reset(); }
	}
}
