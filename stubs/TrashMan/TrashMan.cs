// Stand-in for the TrashMan object pool: one recycle bin per prefab listed in `prefabs` (set by the CNBTrashMan prefab file).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrashManRecycleBin
{
    public GameObject prefab;
    public event Action<GameObject> onDespawnedEvent;
    internal readonly Stack<GameObject> pooled = new Stack<GameObject>();
    internal void Despawned(GameObject go) => onDespawnedEvent?.Invoke(go);
}

public class TrashMan : MonoBehaviour
{
    public static TrashMan instance;
    public GameObject[] prefabs;
    [NonSerialized] public List<TrashManRecycleBin> recycleBinCollection;
    [NonSerialized] readonly Dictionary<GameObject, TrashManRecycleBin> owners = new Dictionary<GameObject, TrashManRecycleBin>();

    void Awake()
    {
        instance = this;
        recycleBinCollection = new List<TrashManRecycleBin>();
        foreach (var p in prefabs) recycleBinCollection.Add(new TrashManRecycleBin { prefab = p });
    }

    /// <summary>Takes a pooled instance of the named prefab (or makes one) at the root of the scene, placed and active.</summary>
    public static GameObject spawn(string gameObjectName, Vector3 position = default, Quaternion rotation = default)
    {
        var bin = instance.recycleBinCollection.Find(b => b.prefab.name == gameObjectName);
        if (bin == null) { Debug.LogError("TrashMan: no recycle bin for " + gameObjectName); return null; }
        if (rotation.x == 0 && rotation.y == 0 && rotation.z == 0 && rotation.w == 0) rotation = Quaternion.identity;
        GameObject go = null;
        while (bin.pooled.Count > 0 && go == null) go = bin.pooled.Pop();
        if (go == null) { go = Instantiate(bin.prefab, position, rotation); instance.owners[go] = bin; }
        else { go.transform.SetParent(null, false); go.transform.position = position; go.transform.rotation = rotation; }
        go.SetActive(true);
        return go;
    }

    /// <summary>Deactivates a pooled instance, moves it out of its parent into the pool and fires its bin's onDespawnedEvent.</summary>
    public static void despawn(GameObject go)
    {
        if (!instance.owners.TryGetValue(go, out var bin)) { go.transform.SetParent(null, false); Destroy(go); return; }
        if (bin.pooled.Contains(go)) return;
        go.SetActive(false);
        go.transform.SetParent(instance.transform, false);
        bin.pooled.Push(go);
        bin.Despawned(go);
    }

    public static void despawnAfterDelay(GameObject go, float delayInSeconds) => instance.StartCoroutine(DespawnLater(go, delayInSeconds));
    static IEnumerator DespawnLater(GameObject go, float delay) { yield return new WaitForSeconds(delay); if (go != null) despawn(go); }
}
