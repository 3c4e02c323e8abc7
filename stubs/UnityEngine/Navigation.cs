// Stand-in for Unity's navigation, plainly: an agent's path is the straight line from its position to the
// destination, computed at once; it finds no edges and weighs no layer costs. Part of the engine stand-in; Unity
// is not rebuilt.

namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathInvalid }

	public struct NavMeshHit
	{
		public Vector3 position;
		public float distance;
	}

	public sealed class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
	}

	public sealed class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool updatePosition = true;
		public bool updateRotation = true;
		Vector3 _destination;
		bool hasDestination;
		bool stopped;

		public Vector3 destination { get { return _destination; } }
		public bool pathPending { get { return false; } }
		public bool hasPath { get { return hasDestination; } }
		public NavMeshPathStatus pathStatus { get { return hasDestination ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; } }

		/// <summary>The straight line from the agent's position to its destination, as it stands now.</summary>
		public NavMeshPath path
		{
			get
			{
				NavMeshPath p = new NavMeshPath();
				if (hasDestination) CalculatePath(_destination, p);
				return p;
			}
		}

		/// <summary>Where the agent would be after this frame's step along its path.</summary>
		public Vector3 nextPosition
		{
			get
			{
				Vector3 pos = transform.position;
				if (!hasPath || stopped) return pos;
				return Vector3.MoveTowards(pos, _destination, speed * Time.deltaTime);
			}
		}

		public bool SetDestination(Vector3 target)
		{
			_destination = target;
			hasDestination = true;
			return true;
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.corners = new Vector3[] { transform.position, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			return true;
		}

		/// <summary>The path is the straight line to the destination, so it is computed again at once.</summary>
		public void ResetPath() { }
		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }
		public bool FindClosestEdge(out NavMeshHit hit) { hit = new NavMeshHit(); return false; }
		public void SetLayerCost(int layer, float cost) { }
	}
}
