using System;
using System.Collections.Generic;
using UnityEngine;

// The placeholder prefabs: blank objects with the components and named children that the code looks up.
public static class Prefabs
{
    static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

    public static GameObject Get(string name, Action<GameObject> build)
    {
        GameObject go;
        if (!made.TryGetValue(name, out go))
            made[name] = go = Engine.Prefab(name, build);
        return go;
    }

    // A car: a blank placeholder of that car code, with the painted parts and the four lights of the garage.
    public static GameObject Car(string code)
    {
        return Get(code, car =>
        {
            Material paint = new Material((Shader)null) { name = code };
            foreach (string part in new[] { "body", "other" })
                Build.Child<MeshRenderer>(car.transform, part).sharedMaterial = paint;
            Transform lights = Build.Obj("lights", car.transform).transform;
            foreach (string light in new[] { "lightFL", "lightFR", "lightRL", "lightRR" })
                Build.Child<LensFlare>(lights, light).gameObject.AddComponent<LensFlareSensor>();
        });
    }

    // The level select cell (resource Prefabs/Cell): the level and unlock buttons that drag the scroll view.
    public static GameObject Cell()
    {
        return Get("Cell", cell =>
        {
            LevelButton level = Build.Wire(cell.AddComponent<LevelButton>(), 3);
            foreach (UIButton button in new[] { level.Button, level.UnlockButton })
            {
                button.gameObject.AddComponent<UIDragScrollView>();
                button.gameObject.AddComponent<BoxCollider>();
                button.gameObject.AddComponent<UILabel>().text = button == level.Button ? "PLAY" : "UNLOCK";
            }
            level.LevelTypeTex.gameObject.AddComponent<UIButton>();
        });
    }
}
