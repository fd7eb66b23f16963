using UnityEngine;

/// <summary>
/// Very simple script that can be used to attach one object to another on the screen.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Anchor2")]
public class UIAnchor2 : MonoBehaviour
{
	
	/// <summary>
	/// Ignore leaves that axis where it is, Center uses the container midpoint, and the other
	/// values snap to an edge.
	/// </summary>
	public enum SideHorizontal
	{
		Left,
		Center,
		Right,
		Ignore
	}
	
	public enum SideVertical
	{
		Top,
		Center,
		Bottom,
		Ignore
	}
	
	public SideHorizontal sideHorizontal = SideHorizontal.Ignore;
	
	public SideVertical sideVertical = SideVertical.Ignore;

	public bool halfPixelOffset = true;
	
	/// <summary>
	/// A fraction of the container size: (0.1, 0) on an 800-wide rect shifts the anchor 80 units
	/// right.
	/// </summary>
	public Vector2 relativeOffset = Vector2.zero;

	public Camera uiCamera;
	
	public UIWidget widgetContainer;
	
	public UIPanel panelContainer;
	
	public bool runOnlyOnce;
	
	Transform mTrans;	
	Animation mAnim;
	Rect mRect;
	UIRoot mRoot;
	bool mNeedsHalfPixelOffset; // Adjust by half a pixel in non-pixel-perfect mode
		
	void Awake ()
	{
		mTrans = transform;
		mAnim = GetComponent<Animation>();
		mRect = new Rect();
	}

	void Start()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);

		// Legacy functionality
		mNeedsHalfPixelOffset = (Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.WindowsWebPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor);

		if (mNeedsHalfPixelOffset)
		{
			// Only pre-dx10 Windows machines need the half-pixel offset
			mNeedsHalfPixelOffset = SystemInfo.graphicsShaderLevel < 40;
		}

		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		// Runs once at start so the position is already set before the first frame.
		Update();
	}

	void Update()
	{
		// Skipped while an animation plays, so the anchor does not fight it.
		if (mAnim != null && mAnim.enabled && mAnim.isPlaying) return;
		bool isOrtho = false;

		// The first set source wins: panel, then widget, then camera. With none, nothing moves.
		if (panelContainer != null)
		{
			if (panelContainer.clipping == UIDrawCall.Clipping.None)
			{
				// With no clipping, the pixel rect is simply the current screen size
				float ratio = (mRoot != null) ? (float)mRoot.activeHeight / Screen.height * 0.5f : 0.5f;
				// Example: activeHeight 640 and Screen.height 1280 give a ratio of 0.25, so a
				// 720-wide screen spans -180 to 180.
				mRect.xMin = -Screen.width  * ratio;
				mRect.yMin = -Screen.height * ratio;
				mRect.xMax = -mRect.xMin;
				mRect.yMax = -mRect.yMin;
			}
			else
			{
				// Panel's clipping rect is the anchor
				Vector4 cr = panelContainer.clipRange;
				// clipRange holds the centre in x,y and the size in z,w.
				mRect.x = cr.x - (cr.z * 0.5f);
				mRect.y = cr.y - (cr.w * 0.5f);
				mRect.width  = cr.z;
				mRect.height = cr.w;
			}
		}
		else if (widgetContainer != null)
		{
			Transform t = widgetContainer.cachedTransform;
			Vector3 scaleOffset = t.localScale;
			Vector3 pos = t.localPosition;
			
			Vector3 size = widgetContainer.relativeSize;
			Vector3 po = widgetContainer.pivotOffset;
			po.y--;
			po.x *= widgetContainer.relativeSize.x * scaleOffset.x;
			po.y *= widgetContainer.relativeSize.y * scaleOffset.y;
			mRect.x = pos.x + po.x;
			mRect.y = pos.y + po.y;
			mRect.width  = size.x * scaleOffset.x;
			mRect.height = size.y * scaleOffset.y;
		}
		else if (uiCamera != null)
		{
			// Screen position -- common case for most HUD elements
			isOrtho = true;
			// Pixel rect in screen space, converted to world further down.
			mRect = uiCamera.pixelRect;
		}
		else return;

		// Calculate the anchor pivot point
		float x = (mRect.xMin + mRect.xMax) * 0.5f;
		float y = (mRect.yMin + mRect.yMax) * 0.5f;

		// Calculate the pivot offset based on the scale
		Vector3 v = new Vector3(x, y, 0);

		if (sideHorizontal != SideHorizontal.Ignore  && sideHorizontal != SideHorizontal.Center)
		{
			// Left and right
			if(sideHorizontal == SideHorizontal.Right) v.x = mRect.xMax; else v.x = mRect.xMin;
		}

		if (sideVertical != SideVertical.Ignore && sideVertical != SideVertical.Center)
		{
			// Top and bottom
			if (sideVertical == SideVertical.Top) v.y = mRect.yMax;
			else v.y = mRect.yMin;
		}

		//relativeOffset
		v.x += relativeOffset.x * mRect.width;
		v.y += relativeOffset.y * mRect.height;
		// If this is a UI camera, make sure the position is an integer
		// It's also important to make sure that the anchored object is also an integer
		// otherwise antialiasing artifacts appear as soon as the object is no longer aligned
		// to a whole pixel when it moves.
		if (isOrtho)
		{
			if (uiCamera.orthographic)
			{
				// Make sure we're on a whole number
				v.x = Mathf.Round(v.x);
				v.y = Mathf.Round(v.y);

				if (halfPixelOffset && mNeedsHalfPixelOffset)
				{
					v.x -= 0.5f;
					v.y += 0.5f;
				}
			}
			// Keeps the object's current depth from the camera, so ScreenToWorldPoint returns a
			// point at the same distance.
			v.z = uiCamera.WorldToScreenPoint(mTrans.position).z;

			// Since the screen can be of different than the expected size, we want to convert
			// mixed coordinates (screen coordinates * expected coordinates) into purely world ones.
			v = uiCamera.ScreenToWorldPoint(v);
		}
		else
		{
			// Make sure we're on a whole number
			v.x = Mathf.Round(v.x);
			v.y = Mathf.Round(v.y);

			// For non-orthographic cameras, just convert the point to world space
			if (panelContainer != null)
			{
				v = panelContainer.cachedTransform.TransformPoint(v);
			}
			else if (widgetContainer != null)
			{
				// Don't adjust the Z -- caused issues.
				Transform wt = widgetContainer.cachedTransform.parent;
				if (wt != null) v = wt.TransformPoint(v);
			}
			v.z = mTrans.position.z;
		}

		// Update the position if it changed
		if (
		    (mTrans.position.x != v.x && sideHorizontal != SideHorizontal.Ignore) ||
		    (mTrans.position.y != v.y && sideVertical != SideVertical.Ignore)
		    )
		{
			// Only axes not set to Ignore are written; z always takes v.z.
			float x1 = mTrans.position.x;
			float y1 = mTrans.position.y;
			if (sideHorizontal != SideHorizontal.Ignore)
			{
				x1 = v.x;
			}

			if (sideVertical != SideVertical.Ignore)
			{
				y1 = v.y;
			}
			mTrans.position = new Vector3(x1, y1, v.z);
		}

		//destroy after run
		if (runOnlyOnce && Application.isPlaying)
		{
			// Removes only this component, and only in play mode, so edit-mode anchoring keeps
			// working.
			Destroy(this);
		}
	}
}
