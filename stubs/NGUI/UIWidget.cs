// Stand-in for NGUI's widgets and panels (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel) and the
// layout components src names (UIRoot, UIAnchor, UIAtlas); they hold their state, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect {
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    public bool autoResizeBoxCollider;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int width { get { return mWidth; } set { mWidth = value; ResizeCollider(); } }
    public int height { get { return mHeight; } set { mHeight = value; ResizeCollider(); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    void ResizeCollider() { if (autoResizeBoxCollider) NGUITools.UpdateWidgetCollider(GetComponent<BoxCollider>()); }

    /// <summary>
    /// Does nothing here, whereas NGUI rounds the widget's position to whole pixels, and its
    /// sprites and labels also resize to fit their content.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget {
    [SerializeField] protected float mFillAmount = 1f;
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite {
    [SerializeField] protected string mSpriteName;
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite {
    [SerializeField] protected Texture mTexture;
    public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget {
    [SerializeField] protected string mText = "";
    [SerializeField] protected int mFontSize = 16;
    [SerializeField] protected Color mEffectColor = Color.black;
    [SerializeField] protected Color mGradientBottom = Color.white;

    public string text { get { return mText; } set { mText = value; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; } }
}

public class UIPanel : UIRect {
    [SerializeField] protected float mAlpha = 1f;
    [SerializeField] protected int mDepth;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }

    /// <summary>
    /// Does nothing in this stub, whereas NGUI's UIPanel.Refresh rebuilds the panel's draw calls.
    /// </summary>
    public void Refresh() { }
}

public class UIRoot : MonoBehaviour {
    public int manualHeight = 720;
}

public class UIAnchor : MonoBehaviour {
    public GameObject container;
    public Vector2 pixelOffset;
}

public class UIAtlas : MonoBehaviour { }
