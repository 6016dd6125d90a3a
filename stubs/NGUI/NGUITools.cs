// Part of the NGUI replacement (stubs/NGUI): helpers for building and changing UI objects.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Makes a copy of the prefab under the parent, at its origin with unit scale, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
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

    /// <summary>The component of that type on the object, added if it has none.</summary>
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        return comp;
    }

    /// <summary>Moves every widget on and under the object by that many depth steps.</summary>
    public static void AdjustDepth(GameObject go, int adjustment)
    {
        if (go == null) return;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>Destroys the object; a GameObject leaves its parent at once, so layouts done before the frame ends skip it.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// <summary>Tells the widgets under the object that their parent moved; nothing is anchored or drawn here, so nothing follows.</summary>
    public static void MarkParentAsChanged(GameObject go)
    {
    }
}
