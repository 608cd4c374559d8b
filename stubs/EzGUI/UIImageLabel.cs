// Stand-in for the EZ GUI style UI kit's UIImageLabel: an image label (item icons, photos) that keeps its size settings; nothing is drawn.
using UnityEngine;

public class UIImageLabel : AutoSpriteControlBase
{
	public float width;
	public float height;
	public Vector3 offset;
	public bool pixelPerfect = true;
	public bool autoResize = true;
}
