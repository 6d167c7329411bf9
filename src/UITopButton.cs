/*
 * Button visual and event relay: pressing swaps the sprite to "unknown" and darkens its widgets
 * except any named ignoreSprite. A click forwards the GameObject's name and buttonId to
 * UIEventManager, where handlers such as UIViewCarState.OnButtonClick switch on that name.
 */
using System;
using UnityEngine;

public class UITopButton : MonoBehaviour {
    public int buttonId = -1;

    private UISprite sprite;
    private string spriteName;
    private UIWidget[] widgets;
    void Awake()
    {
        sprite = GetComponent<UISprite>();
        spriteName = sprite.spriteName;
    }

    void Start()
    {
        widgets = GetComponentsInChildren<UIWidget>();
    }

    public void OnPress(bool isPressed)
    {
        sprite.spriteName = isPressed ? "unknown" : spriteName;
        for (int i = 0; i < widgets.Length; i++)
        {
            if(widgets[i].name.Equals("ignoreSprite"))
                continue;
            widgets[i].color = isPressed ? Color.black : Var.buttonDefaultColor;
        }
    }

    void OnClick()
    {
        Singleton<UIEventManager>.Instance.HandleEvent(gameObject.name, buttonId);
    }
}
