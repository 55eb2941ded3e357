using UnityEngine;
using System.Collections.Generic;

// Keeps inactive copies of its prefabs, hands them out and takes them back (PoolItem.Remove).
// Items are indexed by prefab: GetItem(i) / PeekItem(i) give a copy of prefabs[i], GetRandomItem a
// copy of a random prefab, and Size is the number of prefabs. The int of Init is the number of
// copies made of each prefab. When every copy of a prefab is out, one more is made.
public class Pool : MonoBehaviour {

	// Set in the scene: the kinds of item this pool holds.
	public PoolItem[] prefabs;

	// Set in the scene: the copies of each prefab that Init() makes.
	public int count = 1;

	// The copies of each prefab that are in the pool.
	List<PoolItem>[] free;

	// The prefab index of every copy made.
	Dictionary<PoolItem, int> kinds;

	public int Size {
		get { return prefabs.Length; }
	}

	public void Init() {
		Init(count);
	}

	public void Init(int count) {
		free = new List<PoolItem>[prefabs.Length];
		kinds = new Dictionary<PoolItem, int>();

		for(int i = 0; i < prefabs.Length; i++) {
			free[i] = new List<PoolItem>();
			for(int j = 0; j < count; j++)
				free[i].Add(Create(i));
		}
	}

	public T GetItem<T>() where T : PoolItem {
		return GetItem<T>(0);
	}

	// Hands out a copy of prefabs[index]: it leaves the pool, is Reset and becomes active.
	public T GetItem<T>(int index) where T : PoolItem {
		PoolItem item = Next(index);
		free[index].Remove(item);

		item.Reset();
		item.gameObject.SetActive(true);

		return (T)item;
	}

	public T GetRandomItem<T>() where T : PoolItem {
		return GetItem<T>(Random.Range(0, Size));
	}

	public T PeekItem<T>() where T : PoolItem {
		return PeekItem<T>(0);
	}

	// The copy that GetItem(index) would hand out next, left in the pool.
	public T PeekItem<T>(int index) where T : PoolItem {
		return (T)Next(index);
	}

	// Called by PoolItem.Remove; an item that is already in the pool stays as it is.
	public void TakeBack(PoolItem item) {
		List<PoolItem> list = free[kinds[item]];
		if(list.Contains(item))
			return;

		item.gameObject.SetActive(false);
		item.transform.parent = transform;
		list.Add(item);
	}

	PoolItem Next(int index) {
		if(free[index].Count == 0)
			free[index].Add(Create(index));
		return free[index][0];
	}

	// A new copy of prefabs[index] under the pool, initialised and inactive.
	PoolItem Create(int index) {
		PoolItem item = Instantiate(prefabs[index], transform);
		kinds[item] = index;

		item.Init(this);
		item.gameObject.SetActive(false);

		return item;
	}
}
