// Stand-in for the NGUI UI kit: widgets and panels (UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIPanel, UIRoot). Not NGUI's code.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height { get; set; } = 100;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = Mathf.Clamp01(value); color = c; }
    }
}

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get { return mText; } set { mText = value; } }
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = "";
    float mFill = 1f;

    public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }

    // The sprite's own size is in the atlas art, which is missing: the size stays.
    public void MakePixelPerfect() { }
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
