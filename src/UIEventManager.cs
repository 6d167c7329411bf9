using UnityEngine;

// The button bus of the state UI: a button reports its click by name and id; every state listening
// hears it, then the top bar and the scene's UIStateManager (DispatchEvent).
public class UIEventManager : Singleton<UIEventManager>
{
    public delegate void OnButtonClick(string buttonName, int buttonId);

    private OnButtonClick listeners;

    public void RegisterListener(OnButtonClick listener)
    {
        listeners += listener;
    }

    public void UnRegisterListener(OnButtonClick listener)
    {
        listeners -= listener;
    }

    public void HandleEvent(string buttonName, int buttonId)
    {
        if (listeners != null)
        {
            listeners(buttonName, buttonId);
        }
        if (Singleton<UITopBar>.Instance != null)
        {
            Singleton<UITopBar>.Instance.OnButtonClick(buttonName, buttonId);
        }
        Singleton<UIStateManager>.Instance.DispatchEvent(buttonName, buttonId);
    }
}
