// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UITexture, UILabel, UIPanel, ...): they hold what they show.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;

    public override float alpha { get { return color.a; } set { color.a = value; } }

    /// <summary>Where the pivot sits in the widget's rectangle: x 0 left .. 1 right, y 0 bottom .. 1 top.</summary>
    internal Vector2 PivotOffset()
    {
        float x = pivot == Pivot.TopLeft || pivot == Pivot.Left || pivot == Pivot.BottomLeft ? 0f
            : pivot == Pivot.TopRight || pivot == Pivot.Right || pivot == Pivot.BottomRight ? 1f : 0.5f;
        float y = pivot == Pivot.BottomLeft || pivot == Pivot.Bottom || pivot == Pivot.BottomRight ? 0f
            : pivot == Pivot.TopLeft || pivot == Pivot.Top || pivot == Pivot.TopRight ? 1f : 0.5f;
        return new Vector2(x, y);
    }

    /// <summary>Fits the object's BoxCollider to the widget's rectangle.</summary>
    public void ResizeCollider()
    {
        var box = GetComponent<BoxCollider>();
        if (box == null) return;
        var p = PivotOffset();
        box.center = new Vector3((0.5f - p.x) * width, (0.5f - p.y) * height, 0f);
        box.size = new Vector3(width, height, 0f);
    }

    /// <summary>Snaps the widget to whole pixels.</summary>
    public virtual void MakePixelPerfect()
    {
        var p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), p.z);
    }
}

public class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material;
    public Vector4 border;

    public override void MakePixelPerfect()
    {
        if (mainTexture != null) { width = mainTexture.width; height = mainTexture.height; }
        base.MakePixelPerfect();
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow }
    public enum Crispness { Never, OnDesktop }

    [SerializeField] string mText = "";
    public int fontSize = 16;
    public int spacingY;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

    public string text { get { return mText; } set { mText = value ?? ""; } }

    /// <summary>The text as printed (markup kept; this stand-in does not wrap it).</summary>
    public string processedText { get { return mText; } }

    /// <summary>Hands the label's font size, width and line spacing to NGUIText.</summary>
    public void UpdateNGUIText()
    {
        // Only these three settings are handed over here; NGUI's UpdateNGUIText also hands over
        // the font, alignment, effects and more.
        NGUIText.fontSize = fontSize;
        NGUIText.rectWidth = width;
        NGUIText.spacingY = spacingY;
    }

    /// <summary>The [url=...] link under a point in the label's local space, or null.</summary>
    public string GetUrlAtPosition(Vector2 localPos)
    {
        var visible = new System.Text.StringBuilder();
        var urls = new System.Collections.Generic.List<string>();
        string url = null;
        for (int i = 0; i < mText.Length; i++)
        {
            int len = NGUIText.SymbolLength(mText, i);
            if (len > 0)
            {
                string sym = mText.Substring(i, len);
                if (sym.StartsWith("[url=")) url = sym.Substring(5, len - 6);
                else if (sym == "[/url]") url = null;
                i += len - 1;
                continue;
            }
            visible.Append(mText[i]);
            urls.Add(url);
        }
        UpdateNGUIText();
        var p = PivotOffset();
        float x = localPos.x + p.x * width, y = localPos.y - (1f - p.y) * height;
        // Hit testing uses NGUIText.Place's fixed widths (half the font size for a character below
        // 128, the full size otherwise), not the glyph metrics of the label's font that NGUI uses,
        // so a link's area can differ from what is drawn.
        var rects = NGUIText.Place(visible.ToString());
        for (int i = 0; i < rects.Count; i++)
        {
            var r = rects[i];
            if (x >= r.x && x <= r.z && y >= r.y && y <= r.w) return urls[i];
        }
        return null;
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public Vector4 baseClipRegion;
    public Vector2 clipOffset;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public int depth;
    public string sortingLayerName;
    public int startingRenderQueue = 3000;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    /// <summary>The clipping rectangle (older name of baseClipRegion).</summary>
    public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, SoftClip }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }
