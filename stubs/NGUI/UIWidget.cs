// Stands in for NGUI's widgets: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel and UIPanel.
// They keep what is set on them (text, sprite name, fill, colour, size); nothing is drawn.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public virtual float alpha { get; set; } = 1f;
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3((float)Math.Round(pos.x), (float)Math.Round(pos.y), (float)Math.Round(pos.z));
    }
}

public class UIBasicSprite : UIWidget
{
    float fill = 1f;

    public bool invert { get; set; }

    public float fillAmount
    {
        get { return fill; }
        set { fill = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
    public int fontSize { get; set; } = 16;
}

public class UIPanel : UIRect
{
    public void Invalidate(bool includeChildren)
    {
    }
}
