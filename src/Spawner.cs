/*
 * Pools GameObjects per prefab so objects are reused instead of being created and destroyed.
 * listPrefab and queue are parallel lists: the prefab at index i owns the queue of inactive copies
 * at index i, and every lookup matches by object name. InitPrefab preloads copies, Instantiate
 * dequeues and activates one, refilling the queue when it is empty, and Destroy deactivates a copy
 * and queues it again. The static wrappers go through a lazily created instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {
	
	// Singleton
	private static Spawner instance = null;
	// grand singleton heretique
	private static Spawner Instance {
		get {
			// The first static call creates a bare GameObject that holds the pool, and pooled
			// copies are parented under it.
			if(instance == null) {
				var obj = new GameObject ("Default Spawner");
				instance = (Spawner)obj.AddComponent (typeof(Spawner));
			}
			
			return instance;
		}
	}
	/// <summary>
	/// Copy count used when a pool is registered without a count, and the batch size added whenever
	/// a pool runs empty.
	/// </summary>
	private int preloadMin = 15;
	
	private List<Queue<GameObject>> queue = new List<Queue<GameObject>>();
	private List<GameObject> listPrefab = new List<GameObject>();
	
	public static bool isInitPrefab(GameObject prefab) {
		return Instance.isInitPrefab2(prefab);
	}
	public static void InitPrefab(GameObject prefab) {
		Instance.initPrefab2(prefab);
	}
	public static void InitPrefab(GameObject prefab, int nb) {
		Instance.initPrefab2(prefab, nb);
	}
	public void initPrefab2(GameObject prefab) {
		initPrefab2(prefab, preloadMin);
	}
	
	public bool isInitPrefab2(GameObject prefab) {
		return listPrefab.Find(a => { return a.name == prefab.name; }) != null;
	}
	
	public void initPrefab2(GameObject prefab, int nb) {
		int i = 0;
		for (i = 0; i < listPrefab.Count; i++) {
			if (listPrefab[i].name == prefab.name) {
				Debug.LogWarning("Prefab deja initialisé");
				return;
			}
		}
		queue.Add(new Queue<GameObject>());
		for (int j = 0; j < nb; j++) {
			GameObject tmp;
			tmp = Object.Instantiate<GameObject>(prefab);
			// Object.Instantiate appends "(Clone)" to the name; resetting it keeps the copy
			// matchable by name when it is returned through Destroy.
			tmp.name = prefab.name;
			tmp.SetActive(false);
			tmp.transform.parent = transform;
			queue[queue.Count - 1].Enqueue(tmp);
		}
		listPrefab.Add(prefab);
	}
	
	public static void DestroyPrefab(GameObject prefab) {
		Instance.destroyPrefab2(prefab);
	}
	public void destroyPrefab2(GameObject prefab) {
		int i = 0;
		for (i = 0; i < listPrefab.Count; i++) {
			if (listPrefab[i].name == prefab.name) {
				break;
			}
		}
		if (i >= listPrefab.Count) {
			Debug.LogError("Prefab inexistant");
			return;
		}
		// The loop variable is typed Object, so this binds to Unity's Object.Destroy and destroys
		// the queued copies; copies currently handed out are not touched.
		foreach (Object obj in queue[i]) {
			Destroy(obj);
		}
		// Both lists drop the same index, so they stay aligned.
		listPrefab.RemoveAt(i);
		queue.RemoveAt(i);
	}
	
	
	public static void DestroyAllPrefab() {
		Instance.destroyAllPrefab2();
	}
	public void destroyAllPrefab2() {
		foreach (Queue<GameObject> q in queue) {
			foreach (Object obj in q) {
				Destroy(obj);
			}
		}
		queue.Clear();
		listPrefab.Clear();
	}
	
	public static GameObject Instantiate(GameObject prefab, Vector3 pos, Quaternion rot, GameObject parent) {
		return Instance.instantiate2(prefab, pos, rot, parent);
	}
	public static GameObject Instantiate(GameObject prefab, Vector3 pos, Quaternion rot) {
		return Instance.instantiate2(prefab, pos, rot, null);
	}
	public static GameObject Instantiate(GameObject prefab, Vector3 pos, GameObject parent) {
		return Instance.instantiate2(prefab, pos, Quaternion.identity, parent);
	}
	public static GameObject Instantiate(GameObject prefab, Vector3 pos) {
		return Instance.instantiate2(prefab, pos, Quaternion.identity, null);
	}
	public static GameObject Instantiate(GameObject prefab, GameObject parent) {
		return Instance.instantiate2(prefab, Vector3.zero, Quaternion.identity, parent);
	}
	public static GameObject Instantiate(GameObject prefab) {
		return Instance.instantiate2(prefab, Vector3.zero, Quaternion.identity, null);
	}
	
	public GameObject instantiate2(GameObject prefab, Vector3 pos, Quaternion rot, GameObject parent) {
		int i = 0;
		for (i = 0; i < listPrefab.Count; i++) {
			if (listPrefab[i].name == prefab.name) {
				break;
			}
		}
		if (i >= listPrefab.Count) {
			Debug.LogError("Prefab inexistant");
			return null;
		}
		// An empty queue gets preloadMin more copies (15), so the pool grows instead of failing.
		if(queue[i].Count == 0) {
			for (int j = 0; j < preloadMin; j++) {
				GameObject tmp;
				tmp = Object.Instantiate<GameObject>(prefab);
				tmp.name = prefab.name;
				tmp.SetActive(false);
				tmp.transform.parent = transform;
				queue[i].Enqueue(tmp);
			}
		}
		GameObject res = queue[i].Dequeue();
		if (parent != null) {
			res.transform.parent = parent.transform;
		} else {
			res.transform.parent = null;
		}
		// A reused copy keeps its scale from the last use; this resets it to the prefab's scale.
		res.transform.localScale = listPrefab[i].transform.localScale;
		res.SetActive(true);
		res.transform.position = pos;
		res.transform.rotation = rot;
		return res;
	}
	
	public static void Destroy(GameObject obj) {
		Instance.destroy2(obj);
	}
	public void destroy2(GameObject obj) {
		int i = 0;
		for (i = 0; i < listPrefab.Count; i++) {
			// Matches by name only: any object carrying a registered prefab's name is accepted
			// into that queue, and a renamed one is rejected with an error.
			if (listPrefab[i].name == obj.name) {
				break;
			}
		}
		if (i >= listPrefab.Count) {
			Debug.LogError("Prefab inexistant:" + obj.name);
			return;
		}
		obj.SetActive(false);
		queue[i].Enqueue(obj);
		// Assigning the parent keeps the world transform and so changes localScale; saving and
		// restoring the value keeps the copy's own scale.
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = transform;
		obj.transform.localScale = scale;
	}
}
