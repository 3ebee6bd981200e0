// Part of the NGUI stand-in: widgets (labels, sprites, textures), panels, the root, atlases and fonts. Nothing is drawn:
// a widget keeps its colour, size, depth and content, which the game and the host read back.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	/// There are no anchors in the stand-in, so there is nothing to recompute.
	public virtual void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = Math.Max(w, 2);
		mHeight = Math.Max(h, 2);
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	/// Left, bottom, right, top of the widget in its own local space, placed by its pivot.
	internal Vector4 localRect
	{
		get
		{
			var offset = NGUIGeometry.PivotOffset(mPivot);
			float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	/// Rounds the position to whole pixels and the scale to one; subclasses then take their content's natural size.
	public virtual void MakePixelPerfect()
	{
		var pos = transform.localPosition;
		transform.localPosition = new Vector3((float)Math.Round(pos.x), (float)Math.Round(pos.y), (float)Math.Round(pos.z));
		var scale = transform.localScale;
		transform.localScale = new Vector3(Math.Sign(scale.x) < 0 ? -1f : 1f, Math.Sign(scale.y) < 0 ? -1f : 1f, 1f);
	}

	internal void SetNaturalSize(int w, int h)
	{
		if ((w & 1) == 1) w++;
		if ((h & 1) == 1) h++;
		SetDimensions(w, h);
	}
}

/// Text with NGUI's markup ([ff0000], [-], [b], [url=...] ...). Its size follows a simple layout model: each glyph is half
/// the font size wide (CJK and other wide characters the full size), each line the font size high.
public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	static readonly Regex markup = new Regex(@"\G\[(?:-|/?[bius]|/?sub|/?sup|/?c|/url|url=([^\]]*)|[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?)\]");

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (mOverflow == Overflow.ResizeFreely) AssumeNaturalSize();
			else if (mOverflow == Overflow.ResizeHeight) SetDimensions(width, (int)Math.Ceiling(SizeWithin(width).y));
		}
	}

	public int fontSize { get { return mFontSize; } set { mFontSize = Math.Max(value, 0); text = mText; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; text = mText; } }

	struct Glyph
	{
		public string url;
		public float x, width;
		public int line;
	}

	List<Glyph> Layout(float maxWidth, out int lines)
	{
		var glyphs = new List<Glyph>();
		string url = null;
		float x = 0f;
		int line = 0;
		for (int i = 0; i < mText.Length; i++)
		{
			if (mText[i] == '[')
			{
				var m = markup.Match(mText, i);
				if (m.Success)
				{
					if (m.Groups[1].Success) url = m.Groups[1].Value;
					else if (m.Value == "[/url]") url = null;
					i += m.Length - 1;
					continue;
				}
			}
			char c = mText[i];
			if (c == '\n') { line++; x = 0f; continue; }
			float advance = IsWide(c) ? mFontSize : mFontSize * 0.5f;
			if (x > 0f && x + advance > maxWidth) { line++; x = 0f; }
			glyphs.Add(new Glyph { url = url, x = x, width = advance, line = line });
			x += advance;
		}
		lines = mText.Length == 0 ? 0 : line + 1;
		return glyphs;
	}

	static bool IsWide(char c)
	{
		return c >= 0x1100 && c <= 0x115F || c >= 0x2E80 && c <= 0xA4CF || c >= 0xAC00 && c <= 0xD7A3 || c >= 0xF900 && c <= 0xFAFF
			|| c >= 0xFE30 && c <= 0xFE4F || c >= 0xFF00 && c <= 0xFF60 || c >= 0xFFE0 && c <= 0xFFE6;
	}

	float WrapWidth { get { return mOverflow == Overflow.ResizeFreely ? float.MaxValue : width; } }

	Vector2 SizeWithin(float maxWidth)
	{
		int lines;
		float w = 0f;
		foreach (var g in Layout(maxWidth, out lines)) w = Math.Max(w, g.x + g.width);
		return new Vector2(w, lines * mFontSize);
	}

	/// Resizes the label to its text on one line per line break, rounded up to even sizes.
	public void AssumeNaturalSize()
	{
		var size = SizeWithin(float.MaxValue);
		SetNaturalSize((int)Math.Ceiling(size.x), (int)Math.Ceiling(size.y));
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mOverflow == Overflow.ResizeFreely) AssumeNaturalSize();
	}

	/// The [url=...] link under the world position, or null; text runs from the label's top left corner.
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		var local = transform.InverseTransformPoint(worldPos);
		var rect = localRect;
		float x = local.x - rect.x, y = rect.w - local.y;
		if (x < 0f || y < 0f || mFontSize <= 0) return null;
		int line = (int)(y / mFontSize), lines;
		foreach (var g in Layout(WrapWidth, out lines))
			if (g.line == line && x >= g.x && x < g.x + g.width) return g.url;
		return null;
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width, height;
}

/// An atlas holds the sprites its description lists (spriteList); a placeholder atlas holds none.
public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (var sprite in mSprites)
			if (sprite != null && sprite.name == name) return sprite;
		return null;
	}

	public BetterList<string> GetListOfSprites()
	{
		var names = new BetterList<string>();
		foreach (var sprite in mSprites)
			if (sprite != null && !string.IsNullOrEmpty(sprite.name)) names.Add(sprite.name);
		return names;
	}
}

public class UIFont : MonoBehaviour { }

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Math.Clamp(value, 0f, 1f); } }

	/// Takes the sprite's size from the atlas.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		var sprite = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sprite != null && sprite.width > 0 && sprite.height > 0) SetNaturalSize(sprite.width, sprite.height);
	}
}

public class UI2DSprite : UIWidget
{
	Sprite mSprite;

	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
}

public class UITexture : UIWidget
{
	Texture mTexture;
	[SerializeField] Material mMat;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Material material { get { return mMat; } set { mMat = value; } }

	/// Takes the texture's size.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null) SetNaturalSize(mTexture.width, mTexture.height);
	}
}

/// A panel's clip region is baseClipRegion (centre and size in the panel's space) moved by clipOffset; a panel without
/// one covers the screen at the root's scale.
public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] int mSortingOrder;
	[SerializeField] Vector4 mClipRange;
	[SerializeField] Vector2 mClipOffset;

	internal OnClippingMoved onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Math.Clamp(value, 0f, 1f); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset.x == value.x && mClipOffset.y == value.y) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	internal bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	/// Centre and size of the visible region in the panel's local space.
	internal Vector4 finalClipRegion
	{
		get
		{
			if (hasClipping) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			var root = NGUITools.FindInParents<UIRoot>(gameObject);
			float h = root != null ? root.activeHeight : Screen.height;
			var center = root != null ? transform.InverseTransformPoint(root.transform.position) : Vector3.zero;
			return new Vector4(center.x, center.y, h * Screen.width / Screen.height, h);
		}
	}

	public float width { get { return finalClipRegion.z; } }

	/// Bottom left, top left, top right, bottom right of the visible region, in world space.
	internal Vector3[] worldCorners
	{
		get
		{
			var r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
			return new[] { transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)), transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	/// Nothing is drawn, so there are no draw calls to rebuild.
	public void RebuildAllDrawCalls() { }
}

/// The root keeps its scale at one: world units are the UI's pixels at manualHeight.
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	internal int activeHeight { get { return manualHeight > 0 ? manualHeight : Screen.height; } }
}

/// Cycles its sprite through the atlas sprites whose names start with namePrefix, in name order.
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;
	[NonSerialized] UISprite mSprite;
	[NonSerialized] float mDelta;
	[NonSerialized] int mIndex;
	[NonSerialized] List<string> mSpriteNames;

	void Start()
	{
		mSprite = GetComponent<UISprite>();
		mSpriteNames = new List<string>();
		if (mSprite != null && mSprite.atlas != null)
			foreach (var name in mSprite.atlas.GetListOfSprites())
				if (string.IsNullOrEmpty(mPrefix) || name.StartsWith(mPrefix, StringComparison.Ordinal)) mSpriteNames.Add(name);
		mSpriteNames.Sort(string.CompareOrdinal);
	}

	void Update()
	{
		if (mSprite == null || mSpriteNames == null || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				if (!mLoop) { mIndex = mSpriteNames.Count - 1; enabled = false; return; }
				mIndex = 0;
			}
			mSprite.spriteName = mSpriteNames[mIndex];
		}
	}
}
