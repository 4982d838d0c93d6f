using UnityEngine;

/// <summary>
/// Attaching this script to an object will cause its position to become tied to the edge of the screen.
/// </summary>
public class HexAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// <summary>
	/// Camera used to determine the anchor's bounds.
	/// </summary>
	public Camera cam;
	
	/// <summary>
	/// Which part of the screen the object will be attached to.
	/// </summary>
	public Side side = Side.Top;
	
	/// <summary>
	/// Whether a half-pixel offset will be used on certain implementations (will look better).
	/// </summary>
	public bool halfPixelOffset = true;
	
	/// <summary>
	/// Offset relative to the size of the screen.
	/// </summary>
	public Vector2 relativeOffset = Vector2.zero;

	Transform mTrans;
	Animation mAnim;
	Rect mRect;
	UIRoot mRoot;

	[SerializeField]
	float iosDepth = 285;
	[SerializeField]
	float androidDepth = 265;

	bool mNeedsHalfPixelOffset = false;
	
	void Awake ()
	{
		mTrans = transform;
		// While an enabled animation is playing, the anchor leaves the position alone.
		mAnim = animation;
		mRect = new Rect();
	}

	void Start ()
	{
		mRoot = NGUITools.FindInParents<UIRoot>(gameObject);

		// Halftexel offset can improve the look of sprites
		mNeedsHalfPixelOffset =
			((Application.platform == RuntimePlatform.WindowsPlayer ||
			 Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.WindowsEditor));
		
		// The half-pixel offset applies only on Windows with a shader level below 40.
		if (mNeedsHalfPixelOffset) mNeedsHalfPixelOffset = (SystemInfo.graphicsShaderLevel < 40);

		// Falls back to the camera that renders this object's layer.
		if (cam == null) cam = NGUITools.FindCameraForLayer(gameObject.layer);

		// Runs once right away, so the position is correct on the first frame.
		Update();
	}

	void Update ()
	{
		// If there is an animation attached, don't do anything
		if (mAnim != null && mAnim.enabled && mAnim.isPlaying) return;

		mRect = cam.pixelRect;
		// Midpoints of the camera's pixel rect, not of the screen. A rect from 0 to 1280 gives hw
		// 640.
		float hw = (mRect.xMin + mRect.xMax) * 0.5f;
		float hh = (mRect.yMin + mRect.yMax) * 0.5f;
		Vector3 pos = new Vector3(hw, hh, 0f);

		if (side != Side.Center)
		{
			if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) pos.x = mRect.xMax;
			else if (side == Side.Top|| side == Side.Center || side == Side.Bottom) pos.x = hw;
			else pos.x = mRect.xMin;

			if (side == Side.Top || side == Side.TopRight || side == Side.TopLeft) pos.y = mRect.yMax;
			else if (side == Side.Left || side == Side.Center ||side == Side.Right) pos.y = hh;
			else pos.y = mRect.yMin;
		}

		float w = mRect.width;
		float h = mRect.height;

		// Apply the pixel offset
		pos.x += relativeOffset.x * w;
		pos.y += relativeOffset.y * h;

		if (cam.orthographic)
		{
			// Whole pixels keep orthographic sprites on the pixel grid.
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);

			if (halfPixelOffset && mNeedsHalfPixelOffset)
			{
				pos.x -= 0.5f;
				pos.y += 0.5f;
			}
		}

		// Distance from the camera. Screens wider than 1900 px use 70%, so 265 becomes 185.5.
		pos.z = Screen.width > 1900 ? androidDepth * 0.7f : androidDepth;
		
		pos = cam.ScreenToWorldPoint(pos);
		
		// Assigning only on change avoids touching the transform every frame.
		if (mTrans.position != pos)
		{
			mTrans.position = pos;
		}
	}
}
