using UnityEngine;

// Scene indexes and small helpers for building objects and driving the UI.
public static class GameHelper
{
    public const int SCENE_LOADING = 1;

    // The scene the loading scene goes on to; 0 is the main menu.
    public static int SCENE_NEXT = 0;

    // A copy of the prefab, named and placed at the parent's origin.
    public static T CreateGameObject<T>(T prefab, Transform parent, string name) where T : Object
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        go.name = name;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        return go as T;
    }

    // A child object with a source for the clip. A source made at run time has already woken, so
    // playOnAwake changes nothing and only play starts it.
    public static AudioSource CreateAudioSource(Transform parent, string name, float volume, float pitch, AudioClip clip, bool loop, bool playOnAwake, bool play)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        AudioSource source = go.AddComponent<AudioSource>();
        source.volume = volume;
        source.pitch = pitch;
        source.clip = clip;
        source.loop = loop;
        if (play)
        {
            source.Play();
        }
        return source;
    }

    // The root and every transform below it, inactive ones included.
    public static Transform[] GetChildren(Transform root)
    {
        return root.GetComponentsInChildren<Transform>(true);
    }

    // Sets the whole hierarchy, so activating only the root afterwards leaves its children hidden.
    public static void SetActive(GameObject go, bool active)
    {
        go.SetActiveRecursively(active);
    }

    public static void SetActive(Component component, bool active)
    {
        SetActive(component.gameObject, active);
    }

    // A disabled button keeps showing but no longer takes touches.
    public static void EnableButton(GameObject button, bool enable)
    {
        button.GetComponent<Collider>().enabled = enable;
    }

    // A click on the button reaches the listener with the button's name and the given id.
    public static void InitButtonClickListener(Component button, int buttonId, OnButtonClickListener listener)
    {
        UIEventListener.Get(button.gameObject).onClick = delegate(GameObject go)
        {
            listener.OnButtonClick(go.name, buttonId);
        };
    }

    public static void ChangeButtonSpriteName(GameObject button, string spriteName)
    {
        ChangeSpriteName(button, spriteName);
        button.GetComponent<UIButton>().normalSprite = spriteName;
    }

    public static void ChangeSpriteName(GameObject go, string spriteName)
    {
        go.GetComponent<UISprite>().spriteName = spriteName;
    }

    // Plays UICenterIn or UICenterOut; going back plays the mirrored clip of the same name with "Back"
    // appended.
    public static void PlayUICenterInOutAnimation(Animation animation, bool isIn, bool isBack)
    {
        string clip = isIn ? "UICenterIn" : "UICenterOut";
        if (isBack)
        {
            clip += "Back";
        }
        animation.Play(clip);
    }

    // Puts the object on its parent's origin, facing the parent's way.
    public static void ClearPosition(GameObject go)
    {
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
    }
}
