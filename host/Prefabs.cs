using System;
using System.Collections.Generic;
using UnityEngine;

// The placeholder prefabs: blank objects with the components and named children that the code looks up.
public static class Prefabs
{
    static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

    static GameObject Get(string name, Action<GameObject> build)
    {
        GameObject go;
        if (!made.TryGetValue(name, out go))
            made[name] = go = Engine.Prefab(name, build);
        return go;
    }

    // A car: a blank placeholder of that car code.
    public static GameObject Car(string code)
    {
        return Get(code, car => { });
    }
}
