// Stands in for NGUI's value controls: UIToggle, UIProgressBar, UISlider and UIPopupList. Each keeps its value and
// runs its onChange delegates when the value changes; a touch (OnClick) flips a toggle.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool state;

    public bool value
    {
        get { return state; }
        set
        {
            if (state != value)
            {
                state = value;
                EventDelegate.Execute(onChange);
            }
        }
    }

    void OnClick()
    {
        value = !value;
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float current;

    public float value
    {
        get { return current; }
        set
        {
            value = Mathf.Clamp01(value);
            if (current != value)
            {
                current = value;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIPopupList : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string current;

    public string value
    {
        get { return current; }
        set
        {
            if (current != value)
            {
                current = value;
                EventDelegate.Execute(onChange);
            }
        }
    }
}
