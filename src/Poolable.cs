using UnityEngine;

/// <summary>
/// Base of every object that PoolManager hands out; resetPoolable runs each time a copy is made or
/// taken back out of its pool.
/// </summary>
public class Poolable : MonoBehaviour {

	public virtual void resetPoolable () {
	}
}
