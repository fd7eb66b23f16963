using UnityEngine;

/// <summary>
/// Tiled sprites are by their nature higher quality -- they don't have nearly as much force-stretching on them.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Reports Tiled so NGUI repeats the sprite to fill its area instead of stretching it.
	/// </summary>
	override public Type type { get { return Type.Tiled; } }
}
