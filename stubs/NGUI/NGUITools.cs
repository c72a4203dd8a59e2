// Replaces the NGUI user interface library (NGUITools: adding children and widgets, finding roots, UI sound
// settings): own code written from the callers in src/.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Volume of the UI's sounds (there is no sound here: the setting is kept).</summary>
    public static float soundVolume = 1f;
    /// <summary>Whether UI sounds may play (the game's switch; kept).</summary>
    public static bool gCanPlayUISoundsFlag = true;
    /// <summary>Text copied by the UI (kept here: there is no system clipboard).</summary>
    public static string clipboard = "";

    /// <summary>A new empty child of parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        return Attach(new GameObject(), parent);
    }

    /// <summary>A copy of prefab as a child of parent, reset to the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Attach(Object.Instantiate(prefab) as GameObject, parent);
    }

    // go becomes a child of parent at the parent's origin, on its layer
    static GameObject Attach(GameObject go, GameObject parent)
    {
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>A new child holding a T, named after the type.</summary>
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    /// <summary>A new child widget at the given depth.</summary>
    public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
    {
        T w = AddChild<T>(go);
        w.width = 100;
        w.height = 100;
        w.depth = depth;
        return w;
    }

    public static void Destroy(Object obj)
    {
        if (obj != null) Object.Destroy(obj);
    }

    public static void DestroyChildren(Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            Transform c = t.GetChild(i);
            c.parent = null;
            Object.Destroy(c.gameObject);
        }
    }

    /// <summary>The topmost ancestor of the object.</summary>
    public static GameObject GetRoot(GameObject go)
    {
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    /// <summary>The object's path from the root: "Root/Panel/Button".</summary>
    public static string GetHierarchy(GameObject obj)
    {
        if (obj == null) return "";
        string path = obj.name;
        for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    /// <summary>The first T on the object or one of its ancestors.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}
