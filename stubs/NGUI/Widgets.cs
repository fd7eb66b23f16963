// Stand-in for the UI toolkit's widgets (NGUI, global namespace), written from its callers: widgets
// hold their values, image buttons swap their target's sprite. No art is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Color color { get { return mColor; } set { mColor = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Transform cachedTransform { get { return transform; } }
	/// <summary>A centred pivot: the widget spans half its size either side.</summary>
	public Vector2 pivotOffset { get { return new Vector2(-0.5f, 0.5f); } }
	/// <summary>The widget's size relative to its scale, which is its size in pixels.</summary>
	public Vector2 relativeSize { get { return Vector2.one; } }
	/// <summary>No art here: the size stays as set.</summary>
	public virtual void MakePixelPerfect() { }
	public void MarkAsChangedLite() { }
}

public class UISprite : UIWidget {
	public enum Type { Simple = 0, Tiled = 2 }
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;
	public virtual Type type { get { return Type.Simple; } }
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp(value, 0f, 1f); } }
}
public class UISlicedSprite : UISprite { }

public class UILabel : UIWidget {
	[SerializeField] string mText = "";
	public string text { get { return mText; } set { mText = value ?? ""; } }
}
public class UITexture : UIWidget { }

public class UIAtlas : MonoBehaviour { }
public class UIFont : MonoBehaviour {
	[SerializeField] UIFont mReplacement;
	public UIFont replacement { get { return mReplacement; } set { mReplacement = value; } }
}

/// <summary>Shows normalSprite on its target while enabled, disabledSprite while disabled.</summary>
public class UIImageButton : MonoBehaviour {
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	internal override void OnToggle(bool on) {
		if (target != null) target.spriteName = on ? normalSprite : disabledSprite;
	}
}
