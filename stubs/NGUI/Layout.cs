// Stand-in for the UI toolkit's layout parts (NGUI, global namespace), written from its callers:
// the UI root and its scale, camera, panels with clipping, grids, draggable panels and NGUITools.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Scales its transform by 2/activeHeight, so the screen is activeHeight units high.</summary>
public class UIRoot : MonoBehaviour {
	public static List<UIRoot> list = new List<UIRoot>();
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public int activeHeight {
		get {
			int h = manualHeight > 0 ? manualHeight : Screen.height;
			if (minimumHeight > 0 && h < minimumHeight) h = minimumHeight;
			if (maximumHeight > 0 && h > maximumHeight) h = maximumHeight;
			return h;
		}
	}
	void OnEnable() { list.Add(this); Scale(); }
	void OnDisable() { list.Remove(this); }
	void Update() { Scale(); }
	void Scale() { float s = 2f / activeHeight; transform.localScale = new Vector3(s, s, s); }
}

public class UICamera : MonoBehaviour {
	/// <summary>The camera of the UI that is handling events: here, the last UI camera woken.</summary>
	public static Camera currentCamera;
	void Awake() { currentCamera = GetComponent<Camera>(); }
}

public class UIDrawCall : MonoBehaviour {
	public enum Clipping { None = 0, SoftClip = 3 }
}

public class UIPanel : MonoBehaviour {
	public UIDrawCall.Clipping clipping { get; set; }
	/// <summary>Centre in x, y and size in z, w, in the panel's own space.</summary>
	public Vector4 clipRange { get; set; }
	public Transform cachedTransform { get { return transform; } }
	/// <summary>How far content spanning min..max must move to sit inside the clip area, or, when larger, to cover it.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max) {
		if (clipping == UIDrawCall.Clipping.None) return Vector3.zero;
		Vector4 c = clipRange;
		return new Vector3(Offset(min.x, max.x, c.x - c.z / 2f, c.x + c.z / 2f), Offset(min.y, max.y, c.y - c.w / 2f, c.y + c.w / 2f), 0f);
	}
	static float Offset(float lo, float hi, float areaLo, float areaHi) {
		if (hi - lo <= areaHi - areaLo) {
			if (lo < areaLo) return areaLo - lo;
			if (hi > areaHi) return areaHi - hi;
		} else {
			if (hi < areaHi) return areaHi - hi;
			if (lo > areaLo) return areaLo - lo;
		}
		return 0f;
	}
}

/// <summary>Lays its active children in one column, cellHeight apart, top first.</summary>
public class UIGrid : MonoBehaviour {
	public float cellHeight = 200f;
	public bool repositionNow;
	public void Reposition() {
		int i = 0;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0f, -i * cellHeight, child.localPosition.z);
			i++;
		}
	}
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }
}

/// <summary>Moves its panel; content bounds are its widgets' boxes in the panel's space.</summary>
public class UIDraggablePanel : MonoBehaviour {
	public delegate void OnDragFinished();
	public OnDragFinished onDragFinished;
	public float momentumAmount = 35f;
	public Vector3 currentMomentum { get; set; }
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public Bounds bounds {
		get {
			bool any = false;
			Vector3 lo = Vector3.zero, hi = Vector3.zero;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
				Vector3 c = transform.InverseTransformPoint(w.transform.position);
				Vector3 s = Vector3.Scale(w.transform.lossyScale, new Vector3(1f / transform.lossyScale.x, 1f / transform.lossyScale.y, 1f)) * 0.5f;
				Vector3 a = c - s, b = c + s;
				if (!any) { lo = a; hi = b; any = true; continue; }
				lo = new Vector3(Mathf.Min(lo.x, a.x), Mathf.Min(lo.y, a.y), 0f);
				hi = new Vector3(System.Math.Max(hi.x, b.x), System.Math.Max(hi.y, b.y), 0f);
			}
			Bounds box = new Bounds();
			box.min = lo;
			box.max = hi;
			return box;
		}
	}
	/// <summary>Moves the panel by a world-space offset, shifting its clip area back so the window stays.</summary>
	public void MoveAbsolute(Vector3 absolute) {
		Transform up = transform.parent;
		Vector3 local = up == null ? absolute : up.InverseTransformPoint(transform.position + absolute) - transform.localPosition;
		transform.localPosition += local;
		UIPanel p = panel;
		if (p != null) { Vector4 c = p.clipRange; c.x -= local.x; c.y -= local.y; p.clipRange = c; }
	}
}

public static class NGUITools {
	public static T FindInParents<T>(GameObject go) where T : Component {
		for (Transform t = go == null ? null : go.transform; t != null; t = t.parent) {
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}
	/// <summary>A camera on an object of that layer, else the main camera.</summary>
	public static Camera FindCameraForLayer(int layer) {
		foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
			if (((Camera)o).gameObject.layer == layer) return (Camera)o;
		return Camera.main;
	}
	/// <summary>A copy of the prefab under parent, keeping the prefab's local transform and taking the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate<GameObject>(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localRotation = prefab.transform.localRotation;
		go.transform.localScale = prefab.transform.localScale;
		go.layer = parent.layer;
		return go;
	}
}
