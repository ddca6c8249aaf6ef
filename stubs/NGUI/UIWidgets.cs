// Stand-in for the NGUI UI kit: widgets and panels (UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIPanel, UIRoot). Not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public virtual int height { get; set; } = 100;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
    }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    string mText = "";
    public string text { get { return mText; } set { mText = value; } }
    public int fontSize = 16;
    public int spacingY;
    public Overflow overflowMethod = Overflow.ShrinkContent;

    // A ResizeHeight label is as tall as its lines.
    public override int height
    {
        get
        {
            if (overflowMethod != Overflow.ResizeHeight) return base.height;
            int lines = string.IsNullOrEmpty(text) ? 1 : text.Split('\n').Length;
            return lines * (fontSize + spacingY);
        }
        set { base.height = value; }
    }
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
    float mFill = 1f;

    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }

    // Takes the sprite's own size from the atlas, when the atlas knows it.
    public void MakePixelPerfect()
    {
        UISpriteData d = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (d == null) return;
        width = d.width;
        height = d.height;
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;
    public int depth;
    float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
