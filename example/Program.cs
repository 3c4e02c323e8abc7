// The start: Unity's part and no more. It builds the intro scene, runs frames and turns each typed command into what
// Unity's physics and input and NGUI would deliver, then prints what the game shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Keeps three tables across commands: the keys still held with their frames left, and the last
	/// printed text of each label and last printed state of each watched object. Start clears all
	/// three, so a restart prints from scratch.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Maps each held key to the number of frames left before Tick releases it.
		/// </summary>
		static readonly Dictionary<KeyCode, int> heldKeys = new Dictionary<KeyCode, int>();
		static readonly Dictionary<UILabel, string> shownLabels = new Dictionary<UILabel, string>();
		static readonly Dictionary<GameObject, bool> shownObjects = new Dictionary<GameObject, bool>();

		public static void Main(string[] args)
		{
			// The first argument names the prefs file, which defaults to game.prefs.
			Start(args.Length > 0 ? args[0] : "game.prefs");
			Console.WriteLine("Commands: tick N, click OBJ, press OBJ, release OBJ, send OBJ MESSAGE [ARG], key KEY, tilt X, trycar N, enter OBJ, leave OBJ, bump OBJ SPEED, goto X Z, flip, show");
			string line;
			while ((line = Console.ReadLine()) != null) Run(line);
			// Unity saves PlayerPrefs when the player quits.
			PlayerPrefs.Save();
		}

		/// <summary>A new start of the player: the prefs file, the intro scene and its first frame.</summary>
		public static void Start(string prefsFile)
		{
			Host.Reset();
			Host.PrefsFile(prefsFile);
			// A fixed seed makes the same commands give the same random results on every run.
			UnityEngine.Random.seed = 1;
			heldKeys.Clear();
			shownLabels.Clear();
			shownObjects.Clear();
			Level.BuildIntro();
			// One frame runs before the first Report, and the first Report records what is hidden
			// without printing it.
			Tick(1);
			Report();
		}

		public static void Run(string line)
		{
			// Splits on spaces and drops empty entries, so several spaces count as one.
			string[] w = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are neither run nor echoed.
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Command(w)) Console.WriteLine("Unknown command or missing argument: " + line.Trim());
			}
			catch (FormatException) { Console.WriteLine("Not a number in: " + line.Trim()); }
			// As Unity's console logs a script's exception, and the game goes on.
			catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n  " + (e.StackTrace ?? string.Empty).Split('\n')[0].Trim()); }
			// Report runs after every command that was echoed, including unknown ones and ones
			// that threw.
			Report();
		}

		static bool Command(string[] w)
		{
			string arg = w.Length > 1 ? w[1] : null;
			switch (w[0])
			{
				case "tick": if (arg == null) return false; Tick(int.Parse(arg)); return true;
				case "click": if (arg == null) return false; Button(arg, "OnClick", null); return true;
				case "press": if (arg == null) return false; Button(arg, "OnPress", true); return true;
				case "release": if (arg == null) return false; Button(arg, "OnPress", false); return true;
				// The optional fourth word goes through Value: "3" becomes an int, "2.5" a float,
				// "true" a bool, and anything else stays a string.
				case "send": if (w.Length < 3) return false; Send(arg, w[2], w.Length > 3 ? Value(w[3]) : null); return true;
				case "key":
					KeyCode key;
					// An unknown key prints its own message and returns true, so it is not also
					// reported as an unknown command.
					if (arg == null || !Enum.TryParse(arg, true, out key)) { Console.WriteLine("No key named " + arg); return true; }
					// A key is held for ten frames, as a finger presses it.
					Host.SetKey(key, false);
					// Setting the key to false and then to true restarts a key that is already
					// held, and its count goes back to ten.
					Host.SetKey(key, true);
					heldKeys[key] = 10;
					return true;
				// Only the x axis of the tilt is set; y and z are zero.
				case "tilt": if (arg == null) return false; Host.SetAcceleration(new Vector3(Number(arg), 0f, 0f)); return true;
				case "trycar":
					if (arg == null) return false;
					int car = int.Parse(arg);
					// The garage's try buttons are cars 0 to 8.
					if (car < 0 || car > 8) Console.WriteLine("The garage has cars 0 to 8 only.");
					else Instructor.tryCar(car);
					return true;
				case "enter": if (arg == null) return false; Trigger(arg, "OnTriggerEnter"); return true;
				case "leave": if (arg == null) return false; Trigger(arg, "OnTriggerExit"); return true;
				case "bump":
					// Returns false only when the speed word is missing. With no car it prints a
					// message and returns true.
					if (w.Length < 3 || Car() == null) return w.Length >= 3 && NoCar();
					GameObject hit = Nearest(arg);
					// The hit object gets a Collision built from the car's collider and the car's
					// forward direction times SPEED; e.g. bump X 20 sends forward × 20.
					if (hit != null) hit.SendMessage("OnCollisionEnter", new Collision(CarCollider(), Car().transform.forward * Number(w[2])), SendMessageOptions.DontRequireReceiver);
					return true;
				case "goto":
					if (w.Length < 3) return false;
					if (Car() == null) return NoCar();
					// Moves the car to ground level at (X, 0, Z) and stops it.
					Car().transform.position = new Vector3(Number(arg), 0f, Number(w[2]));
					Car().body.velocity = Vector3.zero;
					return true;
				case "flip":
					if (Car() == null) return NoCar();
					// On its roof, as a crash would leave it.
					Car().transform.rotation = Quaternion.Euler(0f, Car().transform.eulerAngles.y, 180f);
					return true;
				case "show": Show(); return true;
			}
			return false;
		}

		public static void Tick(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Host.Frames(1);
				// The Instructor's lines come and go within a few seconds, so they are printed as they show.
				if (Instructor.self != null)
					foreach (UILabel line in new UILabel[] { Instructor.self.line1, Instructor.self.line2, Instructor.self.line3 })
						if (line.gameObject.activeInHierarchy) ReportLabel(line);
				// The keys are copied because entries are removed inside the loop. After the key
				// command, the ten frames of Tick count 10 down to 0 and release the key on the
				// tenth.
				foreach (KeyCode key in new List<KeyCode>(heldKeys.Keys))
					if (--heldKeys[key] <= 0) { heldKeys.Remove(key); Host.SetKey(key, false); }
			}
		}

		static Motorcycle_Controller Car() { return Motorcycle_Controller.playerCar; }

		/// <summary>
		/// Returns true, so the caller counts the command as handled.
		/// </summary>
		static bool NoCar()
		{
			Console.WriteLine("No player car yet: choose a map first.");
			return true;
		}

		static Collider CarCollider()
		{
			// Prefers the car's child named Collider, which Level's vehicle prefabs have, and
			// otherwise uses the collider on the car itself.
			Transform c = Car().transform.Find("Collider");
			return c != null ? c.GetComponent<Collider>() : Car().collider;
		}

		static GameObject Find(string name)
		{
			GameObject go = GameObject.Find(name);
			if (go == null) Console.WriteLine("No active object named " + name);
			return go;
		}

		/// <summary>Of the active objects of that name, the one nearest the player car, as driving into it would reach.</summary>
		static GameObject Nearest(string name)
		{
			// Starts from Find's result so that a missing name prints its message. Distance gives
			// MaxValue for null, so any match found by the scan replaces it.
			GameObject nearest = Find(name);
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			{
				GameObject go = (GameObject)o;
				if (go.name == name && Distance(go) < Distance(nearest)) nearest = go;
			}
			return nearest;
		}

		/// <summary>
		/// Has no null check on the car, so callers reach it only after checking Car.
		/// </summary>
		static float Distance(GameObject go) { return go == null ? float.MaxValue : Vector3.Distance(go.transform.position, Car().transform.position); }

		static void Send(string target, string message, object value)
		{
			GameObject go = Find(target);
			if (go != null) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>NGUI reaches only an object whose collider is under the finger.</summary>
		static void Button(string target, string message, object value)
		{
			GameObject go = Find(target);
			if (go == null) return;
			if (go.GetComponent<Collider>() == null) Console.WriteLine(target + " has no collider: it is not a button.");
			else go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The player car's collider in a trigger: the trigger's object and its rigidbody's get the message.</summary>
		static void Trigger(string target, string message)
		{
			if (Car() == null) { NoCar(); return; }
			GameObject go = Nearest(target);
			if (go == null) return;
			Collider car = CarCollider();
			Collider own = go.GetComponent<Collider>();
			// Unity sends no trigger messages for a disabled collider.
			if (own != null && !own.enabled) return;
			go.SendMessage(message, car, SendMessageOptions.DontRequireReceiver);
			// A trigger on a child of a rigidbody also tells the rigidbody's object. For example,
			// a mission's endpoint child also tells its MissionHandler root.
			Rigidbody body = own != null ? own.attachedRigidbody : null;
			// Skipping the case where the rigidbody is on the object itself keeps that object from
			// getting the message twice.
			if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, car, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Invariant culture reads "2.5" as two and a half whatever the system's locale.
		/// </summary>
		static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static object Value(string s)
		{
			int i;
			float f;
			bool b;
			// The int test comes first, so "3" is an int and not a float.
			if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
			if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
			if (bool.TryParse(s, out b)) return b;
			return s;
		}

		/// <summary>Prints the labels and watched objects that changed since the last command.</summary>
		static void Report()
		{
			foreach (UnityEngine.Object label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel))) ReportLabel((UILabel)label);
			foreach (GameObject go in Level.watched)
			{
				if (go == null) continue;
				// A watched object counts as shown only when it is active in the hierarchy and its
				// renderer, if it has one, is enabled.
				bool active = go.activeInHierarchy && (go.renderer == null || go.renderer.enabled), was;
				// Objects whose state has not changed since the last print are skipped.
				if (shownObjects.TryGetValue(go, out was) && was == active) continue;
				// A parked car's quality levels are told by the car's name.
				string name = go.transform.parent != null && go.transform.parent.GetComponent<CVehicle>() != null ? go.transform.parent.name + "/" + go.name : go.name;
				// An object first seen hidden is only recorded, and later changes in either
				// direction are printed.
				if (shownObjects.ContainsKey(go) || active) Console.WriteLine("  (" + name + (active ? " shown)" : " hidden)"));
				shownObjects[go] = active;
			}
		}

		static void ReportLabel(UILabel label)
		{
			string shown;
			if (shownLabels.TryGetValue(label, out shown) && shown == label.text) return;
			shownLabels[label] = label.text;
			// Empty text is recorded but not printed.
			if (label.text != string.Empty) Console.WriteLine("  [" + label.name + "] " + label.text);
		}

		static void Show()
		{
			// Unlike Report, Show prints every current value whether or not it has changed.
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
				Console.WriteLine("  [" + ((UILabel)o).name + "] " + ((UILabel)o).text);
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UIProgressBar)))
				Console.WriteLine("  [" + ((UIProgressBar)o).name + "] " + ((UIProgressBar)o).value.ToString("0.00", CultureInfo.InvariantCulture));
			GameObject container = GameObject.Find("MinimapContainer");
			if (container != null)
				foreach (Transform marker in container.transform)
				{
					UISprite s = marker.GetComponent<UISprite>();
					if (marker.gameObject.activeSelf) Console.WriteLine("  [marker] " + s.spriteName + " at " + marker.localPosition + " scale " + marker.localScale + " colour " + s.color);
				}
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(AIHandler)))
			{
				AIHandler ai = (AIHandler)o;
				Console.WriteLine("  [traffic] " + ai.name + " at " + ai.transform.position + " group " + ai.currentGroup + " waypoint " + ai.currentWaypoint
					+ " motor " + ai.CarControlScript.motorInput.ToString("0.00", CultureInfo.InvariantCulture) + " steer " + ai.CarControlScript.steerInput.ToString("0.00", CultureInfo.InvariantCulture));
			}
			int dots = 0;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Renderer)))
				if (((Renderer)o).name == "GPSDot(Clone)" && ((Renderer)o).enabled) dots++;
			if (dots > 0) Console.WriteLine("  [gps] " + dots + " dots to the goal");
			int puffs = 0;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Puff)))
				if (((Puff)o).renderer.enabled && o.name.EndsWith("(Clone)")) puffs++;
			Console.WriteLine("  [puffs] " + puffs + " in view");
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Mine)))
				Console.WriteLine("  [mine] " + ((Mine)o).name + " at " + ((Mine)o).transform.position + (((Mine)o).renderer.enabled ? " shows" : " hidden"));
			GameObject board = GameObject.Find("Billboard");
			if (board != null) Console.WriteLine("  [billboard] heading " + Mathf.RoundToInt(board.transform.eulerAngles.y));
			if (Car() != null)
				Console.WriteLine("  car " + Car().name + " at " + Car().transform.position + " heading " + Mathf.RoundToInt(Car().transform.eulerAngles.y) + " speed " + (Car().body.velocity.magnitude * 3.6f).ToString("0", CultureInfo.InvariantCulture) + " km/h");
		}
	}
}
