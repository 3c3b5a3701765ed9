using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of a prefab under a parent and hands them out again.
/// </summary>
public static class ObjectPooler
{
    public static void CreateObjects(GameObject prefab, Transform parent, int count, List<GameObject> list)
    {
        for (int i = 0; i < count; i++)
        {
            list.Add(CreateObject(prefab, parent));
        }
    }

    /// <summary>
    /// Returns an inactive copy; when all are in use, a new copy is added to the list.
    /// </summary>
    public static GameObject GetObject(GameObject prefab, Transform parent, List<GameObject> list)
    {
        foreach (GameObject obj in list)
        {
            if (!obj.activeSelf)
            {
                return obj;
            }
        }

        GameObject created = CreateObject(prefab, parent);
        list.Add(created);
        return created;
    }

    static GameObject CreateObject(GameObject prefab, Transform parent)
    {
        GameObject obj = Object.Instantiate(prefab) as GameObject;
        obj.transform.SetParent(parent);
        obj.SetActive(false);
        return obj;
    }
}
