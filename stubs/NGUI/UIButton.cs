// Stands in for NGUI's buttons: UIWidgetContainer, UIButtonColor and UIButton. A button answers the OnClick and
// OnPress messages of a touch: it runs its onClick delegates and shows its normal, pressed or disabled sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
    public Color defaultColor { get; set; } = Color.white;
}

public class UIButton : UIButtonColor
{
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    bool state = true;

    public string normalSprite { get; set; }

    // Off, the button ignores touches and its collider is switched off, as NGUI does.
    public bool isEnabled
    {
        get { return state; }
        set
        {
            state = value;
            Collider box = GetComponent<Collider>();
            if (box != null)
            {
                box.enabled = value;
            }
            SetSprite(value ? normalSprite : disabledSprite);
        }
    }

    void Awake()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && normalSprite == null)
        {
            normalSprite = sprite.spriteName;
        }
    }

    void SetSprite(string name)
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && !string.IsNullOrEmpty(name))
        {
            sprite.spriteName = name;
        }
    }

    void OnPress(bool isPressed)
    {
        if (state)
        {
            SetSprite(isPressed ? pressedSprite : normalSprite);
        }
    }

    void OnClick()
    {
        if (state)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
