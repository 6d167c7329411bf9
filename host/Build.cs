using System;
using System.Reflection;
using UnityEngine;

// What the scene files would hold: objects, their components, and the inspector references between them.
public static class Build
{
    // A new object under parent (a scene root when parent is null).
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        return go;
    }

    // A new child object carrying the component T.
    public static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject go = Obj(name, parent);
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    // Fills each empty inspector reference of c (a public field of a GameObject or component type, or an array
    // of them) with a child object named after the field, carrying that component; arrays get arrayLength
    // elements. The new components are filled the same way, down to depth levels.
    public static T Wire<T>(T c, int arrayLength = 1, int depth = 1) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.GetValue(c) != null && !(f.GetValue(c) is Array a && a.Length == 0))
                continue;
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                continue;
            if (!f.FieldType.IsArray)
            {
                f.SetValue(c, Make(t, c.transform, f.Name, depth));
                continue;
            }
            Array arr = Array.CreateInstance(t, arrayLength);
            for (int i = 0; i < arrayLength; i++)
                arr.SetValue(Make(t, c.transform, f.Name + i, depth), i);
            f.SetValue(c, arr);
        }
        return c;
    }

    static object Make(Type t, Transform parent, string name, int depth)
    {
        GameObject go = Obj(name, parent);
        if (t == typeof(GameObject))
            return go;
        if (t == typeof(Transform))
            return go.transform;
        Component made = go.AddComponent(t);
        if (depth > 1)
            Wire(made, 1, depth - 1);
        return made;
    }

    // A page: its object with the component, hidden until shown; its inspector references filled unless
    // arrayLength is 0 (the caller places them).
    public static T Page<T>(Transform parent, string name, int arrayLength = 1, int depth = 1) where T : Component
    {
        T page = Child<T>(parent, name);
        page.gameObject.SetActive(false);
        return arrayLength > 0 ? Wire(page, arrayLength, depth) : page;
    }

    public static UIButton Button(Transform parent, string name, EventDelegate.Callback onClick)
    {
        return On(Child<UIButton>(parent, name), onClick);
    }

    // A button whose handler takes the button object itself.
    public static UIButton Button(Transform parent, string name, Action<GameObject> onClick)
    {
        UIButton button = Child<UIButton>(parent, name);
        return On(button, () => onClick(button.gameObject));
    }

    public static UIButton On(UIButton button, EventDelegate.Callback onClick)
    {
        button.onClick.Add(new EventDelegate(onClick));
        button.gameObject.AddComponent<BoxCollider>();
        if (button.GetComponent<UILabel>() == null)
            button.gameObject.AddComponent<UILabel>().text = button.name;
        return button;
    }
}
