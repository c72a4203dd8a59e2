// Replaces the NGUI user interface library (widgets: UIRect, UIWidget, UISprite, UITexture, UILabel, UIAtlas,
// UISpriteData, UIPanel, UIRoot, UIDrawCall, UIGeometry, NGUIText): own code written from the callers in src/.
// Widgets keep their values (text, colour, sprite name, size, depth, alpha, pivot ...); nothing is rendered.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>Base of widgets and panels: cached objects, alpha and anchors.</summary>
public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: the target and the offset from it.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    public abstract float alpha { get; set; }

    /// <summary>The nearest rect above this one.</summary>
    public UIRect parent { get { return transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent.gameObject) : null; } }

    /// <summary>Anchors all four sides to the target with no offset.</summary>
    public void SetAnchor(Transform t)
    {
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
        leftAnchor.relative = bottomAnchor.relative = 0f;
        rightAnchor.relative = topAnchor.relative = 1f;
        leftAnchor.absolute = rightAnchor.absolute = bottomAnchor.absolute = topAnchor.absolute = 0;
    }
}

/// <summary>A rectangle with a size, depth, colour and pivot.</summary>
public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int width = 100;
    public int height = 100;
    public int depth;

    public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>Counts the changes; there is no geometry to rebuild.</summary>
    public int changeCount;
    public void MarkAsChanged() { changeCount++; }

    public virtual void MakePixelPerfect() { }

    /// <summary>Fits the object's box collider to the widget's rectangle.</summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        int p = (int)pivot;
        box.center = new Vector3((0.5f - (p % 3) * 0.5f) * width, ((p / 3) * 0.5f - 0.5f) * height, box.center.z);
        box.size = new Vector3(width, height, box.size.z);
    }
}

/// <summary>Geometry a widget draws: here only the vertices that PrintOverlay lays out.</summary>
public class UIGeometry
{
    public List<Vector3> verts = new List<Vector3>();
    public List<Color> cols = new List<Color>();
    public bool hasVertices { get { return verts.Count > 0; } }
    public void Clear() { verts.Clear(); cols.Clear(); }
}

/// <summary>Sprite drawing modes shared by UISprite and UITexture.</summary>
public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Radial360;
    float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

/// <summary>One sprite of an atlas: its rectangle, border and padding.</summary>
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
    public int paddingLeft, paddingRight, paddingTop, paddingBottom;
    public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
}

/// <summary>A sprite sheet: the sprites it holds, by name.</summary>
public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0; i < spriteList.Count; i++)
            if (spriteList[i].name == name) return spriteList[i];
        return null;
    }
}

/// <summary>A widget showing one sprite of an atlas.</summary>
public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    public Material material { get { return atlas != null ? atlas.spriteMaterial : null; } }

    public UISpriteData GetAtlasSprite() { return atlas != null ? atlas.GetSprite(spriteName) : null; }

    /// <summary>Takes the size of the sprite (with its padding) from the atlas.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp == null || type == Type.Sliced || type == Type.Tiled) return;
        width = sp.width + sp.paddingLeft + sp.paddingRight;
        height = sp.height + sp.paddingTop + sp.paddingBottom;
    }
}

/// <summary>A widget showing a texture.</summary>
public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material;
    public bool fillGeometry = true;
    public UIGeometry geometry = new UIGeometry();

    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}

/// <summary>A text widget. Layout is monospaced: a character is fontSize wide, a line fontSize high.</summary>
public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public string text = "";
    public int fontSize = 16;
    public Font trueTypeFont;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public Effect effectStyle = Effect.None;
    public Vector2 effectDistance = Vector2.one;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public int overflowWidth;
    public int maxLineCount;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

    string[] Lines() { return NGUIText.StripSymbols(text ?? "").Split('\n'); }

    /// <summary>Size of the printed text.</summary>
    public Vector2 printedSize
    {
        get
        {
            string[] lines = Lines();
            int iMax = 0;
            for (int i = 0; i < lines.Length; i++) iMax = Mathf.Max(iMax, lines[i].Length);
            int iLines = maxLineCount > 0 ? Mathf.Min(maxLineCount, lines.Length) : lines.Length;
            return new Vector2(iMax * fontSize, iLines * fontSize);
        }
    }

    /// <summary>Applies the label's settings before measuring: the overflow size.</summary>
    public void UpdateNGUIText()
    {
        if (overflowMethod == Overflow.ResizeFreely)
        {
            Vector2 size = printedSize;
            width = overflowWidth > 0 ? Mathf.Min((int)size.x, overflowWidth) : (int)size.x;
            height = (int)size.y;
        }
    }

    /// <summary>Index in the stripped text of the character at a world position (-1 if none).</summary>
    public int GetCharacterIndexAtPosition(Vector3 worldPos, bool precise)
    {
        Vector3 local = transform.InverseTransformPoint(worldPos);
        string[] lines = Lines();
        // Local (0,0) is the pivot; the text starts at the top left corner.
        float left = -width * PivotX(), top = height * (1f - PivotY());
        int iLine = Mathf.FloorToInt((top - local.y) / fontSize);
        int iCol = Mathf.FloorToInt((local.x - left) / fontSize);
        if (iLine < 0 || iLine >= lines.Length || iCol < 0) return -1;
        if (iCol >= lines[iLine].Length) { if (precise) return -1; iCol = lines[iLine].Length; }
        int idx = 0;
        for (int i = 0; i < iLine; i++) idx += lines[i].Length + 1;
        return idx + iCol;
    }

    /// <summary>The link ([url=...]) under a world position, or null.</summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int idx = GetCharacterIndexAtPosition(worldPos, true);
        if (idx < 0) return null;
        // Walk the raw text, counting printed characters, tracking the open link.
        string raw = text ?? "", url = null;
        int printed = 0;
        for (int i = 0; i < raw.Length; )
        {
            int sym = NGUIText.SymbolLength(raw, i);
            if (sym > 0)
            {
                string s = raw.Substring(i, sym);
                if (s.StartsWith("[url=")) url = s.Substring(5, s.Length - 6);
                else if (s == "[/url]") url = null;
                i += sym;
                continue;
            }
            if (printed == idx) return url;
            printed++;
            i++;
        }
        return null;
    }

    /// <summary>Fills the geometries with a quad per character: caret one at start, selection ones for start..end.</summary>
    public void PrintOverlay(int start, int end, UIGeometry caret, UIGeometry highlight, Color caretColor, Color highlightColor)
    {
        if (caret != null) caret.Clear();
        if (highlight != null) highlight.Clear();
        if (start > end) { int t = start; start = end; end = t; }
        string[] lines = Lines();
        float left = -width * PivotX(), top = height * (1f - PivotY());
        int idx = 0;
        for (int l = 0; l < lines.Length; l++)
        {
            for (int c = 0; c <= lines[l].Length; c++, idx++)
            {
                float x = left + c * fontSize, y = top - l * fontSize;
                if (caret != null && idx == start) AddQuad(caret, x, y, 1f, caretColor);
                if (highlight != null && idx >= start && idx < end && c < lines[l].Length) AddQuad(highlight, x, y, fontSize, highlightColor);
            }
        }
    }

    void AddQuad(UIGeometry g, float x, float y, float w, Color c)
    {
        g.verts.Add(new Vector3(x, y - fontSize, 0f)); g.verts.Add(new Vector3(x, y, 0f));
        g.verts.Add(new Vector3(x + w, y, 0f)); g.verts.Add(new Vector3(x + w, y - fontSize, 0f));
        for (int i = 0; i < 4; i++) g.cols.Add(c);
    }

    float PivotX() { int p = (int)pivot % 3; return p * 0.5f; }
    float PivotY() { int p = (int)pivot / 3; return 1f - p * 0.5f; }

    public override void MakePixelPerfect()
    {
        Vector2 size = printedSize;
        width = (int)size.x;
        height = (int)size.y;
    }
}

/// <summary>Draw call settings: the clipping modes.</summary>
public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

/// <summary>A group of widgets with a depth, an alpha and an optional clip region.</summary>
public class UIPanel : UIRect
{
    /// <summary>The older name of the clipping values.</summary>
    public static class ClippingMethod
    {
        public const UIDrawCall.Clipping None = UIDrawCall.Clipping.None;
        public const UIDrawCall.Clipping SoftClip = UIDrawCall.Clipping.SoftClip;
    }

    public int depth;
    float mAlpha = 1f;
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector2 clipOffset;
    public Vector2 clipSoftness = new Vector2(4f, 4f);
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

    /// <summary>The clip region moved by the clip offset.</summary>
    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }

    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

    /// <summary>Visible size: the clip region's, or the screen's without clipping.</summary>
    public Vector2 GetViewSize()
    {
        if (clipping != UIDrawCall.Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
        return new Vector2(Screen.width, Screen.height);
    }
}

/// <summary>Top of a UI hierarchy: the virtual screen height.</summary>
public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
    public bool fitWidth;
    public bool fitHeight = true;
    public int activeHeight { get { return manualHeight; } }

    // NGUI 的根縮放自己為 2 / activeHeight: UI 的一像素是這麼多世界單位, orthographicSize 1 的 UI 攝影機的螢幕高正好是 activeHeight 像素
    void Awake() { Update(); }
    void Update() { float f = activeHeight > 0 ? 2f / activeHeight : 1f; transform.localScale = new Vector3(f, f, f); }
}

/// <summary>Text helpers: alignment values and removal of the [..] symbols.</summary>
public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }

    /// <summary>Length of the symbol ([ffffff], [-], [b], [url=..], ...) that starts at index, or 0.</summary>
    public static int SymbolLength(string text, int index)
    {
        if (text[index] != '[') return 0;
        int close = text.IndexOf(']', index);
        if (close < 0) return 0;
        string s = text.Substring(index + 1, close - index - 1);
        switch (s)
        {
            case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
            case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url":
                return close - index + 1;
        }
        if (s.StartsWith("url=")) return close - index + 1;
        if (s.Length == 6 || s.Length == 8 || s.Length == 2)
        {
            foreach (char ch in s) if (!System.Uri.IsHexDigit(ch)) return 0;
            return close - index + 1;
        }
        return 0;
    }

    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; )
        {
            int n = SymbolLength(text, i);
            if (n > 0) { i += n; continue; }
            sb.Append(text[i++]);
        }
        return sb.ToString();
    }
}
