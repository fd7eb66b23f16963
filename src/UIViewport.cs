using UnityEngine;

/// <summary>
/// Attaching this script to the camera allows you to specify an area on the screen where the camera's view will be rendered.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Screen points become a normalized viewport rect. Viewport y starts at the bottom, so
			// br.y is the origin.
			Rect rect = new Rect(tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// Orthographic size follows the rect height; for example, a rect half the screen tall
			// gives fullSize * 0.5.
			float calcSize = fullSize * rect.height;
			// Assign only on change to avoid resetting the camera every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != calcSize) mCam.orthographicSize = calcSize;
		}
	}
}
