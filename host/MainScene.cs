// The parts of the scene "main" that the game's own code looks up by name or index and that the
// blank scene can't give (rows that a script counts, objects that must be there before a script
// wakes). Each block names the code that needs it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static void BuildScreens(Transform window)
    {
    }

    // an active child carrying the given components
    static GameObject Child(Transform parent, string name, params System.Type[] scripts)
    {
        GameObject go = Make(parent, name);
        foreach (System.Type t in scripts)
        {
            typeof(GameObject).GetMethod("AddComponent", System.Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
        }
        go.SetActive(true);
        return go;
    }
}
