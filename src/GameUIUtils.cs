using System.Collections.Generic;
using UnityEngine;

public static class GameUIUtils
{
    /// <summary>
    /// Every descendant, inactive ones too, keyed by name; the first one found keeps a shared name.
    /// </summary>
    public static Dictionary<string, GameObject> CollectAllGameObjects(GameObject root)
    {
        Dictionary<string, GameObject> result = new Dictionary<string, GameObject>();
        Collect(root.transform, result);
        return result;
    }

    private static void Collect(Transform parent, Dictionary<string, GameObject> result)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!result.ContainsKey(child.name))
            {
                result.Add(child.name, child.gameObject);
            }
            Collect(child, result);
        }
    }
}
