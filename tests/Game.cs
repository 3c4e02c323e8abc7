using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the example as a player would, in this process, and keeps what it prints.</summary>
	public static class Game
	{
		static StringWriter output;
		static int mark;

		/// <summary>A new start with empty prefs (or the given prefs file), then the commands.</summary>
		public static string Start(params string[] commands)
		{
			return StartWith(Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N") + ".prefs"), commands);
		}

		public static string StartWith(string prefsFile, params string[] commands)
		{
			output = new StringWriter();
			mark = 0;
			Console.SetOut(output);
			RestartPlayer();
			Example.Program.Start(prefsFile);
			return Run(commands);
		}

		static Dictionary<FieldInfo, object> firstValues;

		/// <summary>A new process would start with the game's statics as first loaded: they are put back to the
		/// values they had then (collections copied, so a game's changes don't stay).</summary>
		static void RestartPlayer()
		{
			bool first = firstValues == null;
			if (first) firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameManager).Assembly.GetTypes())
			{
				if (t.Name.Contains("<") || t.ContainsGenericParameters) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly) continue;
					if (first) firstValues[f] = Copy(f.GetValue(null));
					else f.SetValue(null, Copy(firstValues[f]));
				}
			}
		}

		static object Copy(object value)
		{
			if (value is Array) return ((Array)value).Clone();
			if (value is IList || value is IDictionary)
			{
				object copy = Activator.CreateInstance(value.GetType());
				if (value is IList) foreach (object item in (IList)value) ((IList)copy).Add(item);
				else foreach (DictionaryEntry e in (IDictionary)value) ((IDictionary)copy).Add(e.Key, e.Value);
				return copy;
			}
			return value;
		}

		/// <summary>More commands; returns what was printed since the last start or commands.</summary>
		public static string Run(params string[] commands)
		{
			foreach (string c in commands) Example.Program.Run(c);
			string text = output.ToString().Substring(mark);
			mark = output.GetStringBuilder().Length;
			return text;
		}

		/// <summary>A purchase in the billing stand-in, which only the tests may make.</summary>
		public static void Buy(string item)
		{
			((List<string>)typeof(IAB_Manager).GetField("purchases", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Add(item);
		}

		/// <summary>The stunt map loaded and the player car standing in it.</summary>
		public static string InGame(params string[] commands)
		{
			string s = Start("click StuntMap", "tick 60");
			return s + Run(commands);
		}
	}
}
