/*
 * Keeps, for each tag, a fixed ring of copies of a prefab made in Start, and hands them out in
 * turn instead of making new ones. Start must run before InstantiatePooledObject is called. Each
 * tag may appear only once, since Dictionary.Add throws on a repeat.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPooler : MonoBehaviour
{
    [System.Serializable]
    public class Pool
    {
        public string tag;
        public GameObject prefab;
        public int size;
    }

    public static ObjectsPooler instance;

    public List<Pool> pools;

    Dictionary<string, Queue<GameObject>> poolDictionary;

    void Awake()
    {
        instance = this;
    }

    // Fill each pool with inactive copies of its prefab
    void Start()
    {
        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (Pool pool in pools)
        {
            Queue<GameObject> objectPool = new Queue<GameObject>();

            for (int i = 0; i < pool.size; i++)
            {
                GameObject obj = Instantiate(pool.prefab);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }

            poolDictionary.Add(pool.tag, objectPool);
        }
    }

    // Reuse the oldest copy of the tag; activating it again runs the OnEnable of its parts
    public GameObject InstantiatePooledObject(string tag, Vector3 position, Quaternion rotation)
    {
        // The copy goes straight back to the tail, so with size 8 the ninth call moves the first
        // copy again even if it is still in play. The SetActive(false) first makes the OnEnable
        // fire even for a copy that was already active. An unknown tag throws
        // KeyNotFoundException.
        GameObject objectToSpawn = poolDictionary[tag].Dequeue();

        objectToSpawn.SetActive(false);
        objectToSpawn.transform.position = position;
        objectToSpawn.transform.rotation = rotation;
        objectToSpawn.SetActive(true);

        poolDictionary[tag].Enqueue(objectToSpawn);

        return objectToSpawn;
    }
}
