// Stand-in for Unity's Time, Screen and Debug (Debug prints to standard output). Part of the engine stand-in;
// Unity is not rebuilt.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float _deltaTime;
		internal static bool inFixedStep;
		public static float time;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount;

		/// <summary>Inside FixedUpdate this is the fixed step, as in Unity.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } internal set { _deltaTime = value; } }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}
