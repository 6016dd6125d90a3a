using UnityEngine;

/// <summary>
/// Finds the scene's objects by name, inactive ones too (GameObject.Find sees only active ones).
/// </summary>
public class CManagerTrackedGameObjects
{
    private static CManagerTrackedGameObjects _instance;

    public static CManagerTrackedGameObjects instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CManagerTrackedGameObjects();
            }
            return _instance;
        }
    }

    public GameObject FindGameObject(string name)
    {
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            if (go.name == name && go.scene.IsValid())
            {
                return go;
            }
        }
        return null;
    }
}
