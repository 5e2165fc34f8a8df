/*
 * Keeps reusable instances of prefabs listed in PoolData. Spawn instantiates one and tags it with
 * a PoolMember holding its index, Despawn deactivates an object and queues it as inactive, and the
 * SpawnByID methods reactivate a queued object with the requested id instead of creating one. New
 * instances appear only through PreloadObjectsByID, so enough of each id must be preloaded; when
 * none is free, spawning does nothing or returns null.
 */
using System.Collections.Generic;
using UnityEngine;

#region Структуры объекта

[System.Serializable]
public class PoolData
{
    public PoolObject[] objects;
}

[System.Serializable]
public class PoolObject
{
    public string name;
    public GameObject prefab;
    public int id;
}

#endregion

public class PoolMember : MonoBehaviour
{
    public int id;
}

public class PoolObjects : MonoBehaviour
{
    public PoolData data;

    private List<PoolMember> inactiveMembers;

    public static PoolObjects Instance { get; set; }

    private void Awake()
    {
        if (Instance == null)
        {
            // Instance keeps the first pool to wake; later ones destroy their GameObject.
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        inactiveMembers = new List<PoolMember>();
    }

    public void PreloadObjectsByID(Transform parent, int id)
    {
        GameObject obj = Spawn(Vector3.zero, Quaternion.identity, parent, id);
        Despawn(obj);
    }

    private GameObject Spawn(Vector3 pos, Quaternion rot, Transform parent, int id)
    {
        // The id indexes data.objects by array position; PoolObject.id is not read here.
        GameObject obj = Instantiate(data.objects[id].prefab, pos, rot, parent);
        obj.AddComponent<PoolMember>().id = id;    

        return obj;
    }


    private GameObject GetPoolObjectByID(int id)
    {
        foreach (PoolMember pm in inactiveMembers)
        {
            if (pm.id == id)
            {
                // Returning right after Remove ends the loop before the changed list is enumerated
                // again.
                inactiveMembers.Remove(pm);
                return pm.gameObject;
            }
        }

        return null;
    }

    public void SpawnByID(Vector3 pos, Quaternion rot, int id)
    {
        if (inactiveMembers.Count > 0)
        {
            GameObject obj = GetPoolObjectByID(id);

            if (obj == null)
            {
                return;
            }

            obj.transform.position = pos;
            obj.transform.rotation = rot;

            obj.SetActive(true);
        }
    }

    public GameObject SpawnGoByID(Vector3 pos, Quaternion rot, int id)
    {
        GameObject obj = null;

        if (inactiveMembers.Count > 0)
        {
            obj = GetPoolObjectByID(id);

            if (obj == null)
            {
                return null;
            }

            obj.transform.position = pos;
            obj.transform.rotation = rot;

            obj.SetActive(true);
        }

        return obj;
    }

    public void Despawn(GameObject obj)
    {
        // An object despawned twice is queued twice and can be handed out twice.
        inactiveMembers.Add(obj.GetComponent<PoolMember>());
        obj.SetActive(false);
    }
}
