using UnityEngine;

// Base of the pooled objects. A Pool makes the copies, calls Init once on each, and keeps them
// inactive until it hands one out (Reset, then active); Remove gives the item back to its pool.
public class PoolItem : MonoBehaviour {

	// The pool that made this copy.
	Pool pool;

	// Called once by the pool, right after it made the copy.
	public virtual void Init(Pool pool) {
		this.pool = pool;
	}

	// Puts back what the last use changed; the pool calls it each time before it hands the item out.
	public virtual void Reset() {
	}

	// Deactivates the item and returns it to its pool, to be handed out again.
	public virtual void Remove() {
		pool.TakeBack(this);
	}
}
