using UnityEngine;

/// <summary>
/// A short-lived puff of smoke taken from the "puff_source" pool; it returns itself to the pool
/// when its life is over.
/// </summary>
public class Puff : Poolable {

	public float lifeTime = 1f;

	// -1 means no return is pending (the pool's source never returns itself).
	private float dieTime = -1f;

	public override void resetPoolable () {
		dieTime = Time.time + lifeTime;
		base.resetPoolable();
	}

	void Update () {
		if (dieTime > -1 && Time.time >= dieTime) {
			dieTime = -1;
			PoolManager.unMake(gameObject);
		}
	}

	/// <summary>
	/// Makes three puffs scattered around pos, six when big.
	/// </summary>
	public static void makeManyPuffs (Vector3 pos, bool big) {
		int count = big ? 6 : 3;
		for (int i = 0; i < count; i++) {
			GameObject p = PoolManager.make("puff_source");
			p.transform.position = pos + new Vector3(Random.Range(-1f, 1f), Random.Range(0f, 1f), Random.Range(-1f, 1f));
		}
	}
}
