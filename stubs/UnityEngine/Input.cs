// Stand-in for Unity's Input and KeyCode: key state and acceleration, set by the host through Host.
// Part of the engine stand-in; Unity is not rebuilt.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape, U }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static Vector3 tilt = Vector3.zero;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static Vector3 acceleration { get { return tilt; } }

		internal static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed) held.Remove(key);
		}

		internal static void EndFrame() { down.Clear(); }

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			tilt = Vector3.zero;
		}
	}
}
