// Part of the NGUI replacement (stubs/NGUI): the drawn elements; they hold what is set on them, nothing is rendered.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One edge's anchor: relative is the fraction of the target's size, absolute a pixel offset.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    /// <summary>Anchors all four edges to the object's edges with the given pixel offsets.</summary>
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.target = t; leftAnchor.relative = 0f; leftAnchor.absolute = left;
        bottomAnchor.target = t; bottomAnchor.relative = 0f; bottomAnchor.absolute = bottom;
        rightAnchor.target = t; rightAnchor.relative = 1f; rightAnchor.absolute = right;
        topAnchor.target = t; topAnchor.relative = 1f; topAnchor.absolute = top;
    }
}

public class UIWidget : UIRect
{
    [SerializeField] Color mColor = Color.white;

    public int depth;
    public int width = 100;
    public int height = 100;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    /// <summary>Asks for the geometry to be rebuilt; with nothing drawn there is nothing to rebuild.</summary>
    public void SetDirty() { }
}

public abstract class UIBasicSprite : UIWidget
{
    [SerializeField] float mFillAmount = 1f;

    public bool invert;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
    public UIAtlas atlas { get; set; }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";

    public int fontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}

/// <summary>A sprite sheet; sprites refer to it by name only.</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}

/// <summary>Top of a UI hierarchy; list holds the enabled roots in the order they came up.</summary>
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }
}
