// Stand-in for Unity's Component, Behaviour and MonoBehaviour, with Unity 4's shortcuts (renderer, collider,
// rigidbody, animation) and coroutines. Part of the engine stand-in; Unity is not rebuilt.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } }

		public bool CompareTag(string inTag) { return go.CompareTag(inTag); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Animation animation { get { return go.animation; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null) return;
				if (value && mb.awoken && gameObject.activeInHierarchy) Runtime.Enable(mb);
				if (!value) Runtime.Disable(mb);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool live;

		/// <summary>
		/// On an inactive object the first Step ends the routine at once without running it, and
		/// nothing is logged; Unity logs an error that the coroutine couldn't be started because
		/// the object is inactive.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			Runtime.coroutines.Add(c);
			c.Step();
			return c;
		}

	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitingOn;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Step()
		{
			if (done) return;
			if (!owner || !owner.gameObject.activeInHierarchy) { done = true; return; }
			if (routine.MoveNext()) waitingOn = routine.Current;
			else done = true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
