/*
 * Keeps pools of inactive copies of prefabs, made in advance and keyed by the prefab's instance
 * ID, under holder objects that are children of the manager. CreatePool builds one pool per
 * prefab. ReuseObject then hands copies out in strict rotation, activating and placing each one,
 * and ObjectInstance wraps a copy to call its optional PoolObject hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MITETOR.Unity.Pooling
{
    public class PoolManager : MonoBehaviour
    {
        Dictionary<int, Queue<ObjectInstance>> poolDictionary = new Dictionary<int, Queue<ObjectInstance>>();
        static PoolManager _instance;
        public static PoolManager instance
        {
            // Searches the scene for a PoolManager on first use and caches it; the search repeats
            // while none is found.
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<PoolManager>();
                return _instance;
            }
        }

        public void CreatePool(GameObject prefab, int poolSize)
        {
            if (poolSize > 0)
            {

                int poolKey = prefab.GetInstanceID();

                // A second request for the same prefab only logs a message; a poolSize of zero or
                // less creates nothing.
                if (!poolDictionary.ContainsKey(poolKey))
                {
                    GameObject poolHolder = new GameObject(prefab.name + " pool");
                    poolHolder.transform.parent = transform;

                    poolDictionary.Add(poolKey, new Queue<ObjectInstance>());

                    for (int i = 0; i < poolSize; i++)
                    {
                        ObjectInstance newObject = new ObjectInstance(Instantiate(prefab));
                        poolDictionary[poolKey].Enqueue(newObject);
                        newObject.SetParent(poolHolder.transform);
                    }
                }
                else
                {
                    Debug.Log("DEBUG - PoolManager:CreatePool\n" +
                        "Message: Pool for " + prefab.name + " already exists.");
                }
            }
        }

        public GameObject ReuseObject(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            GameObject available = null;

            int poolKey = prefab.GetInstanceID();

            if (poolDictionary.ContainsKey(poolKey))
            {
                // This is round-robin: the front copy goes straight to the back. A pool of A, B, C
                // serves A, B, C, A on four calls, whether or not an earlier copy is still active.
                ObjectInstance objectToReuse = poolDictionary[poolKey].Dequeue();
                poolDictionary[poolKey].Enqueue(objectToReuse);
                objectToReuse.Reuse(position, rotation);
                available = objectToReuse.GetGameObject();
            }
            // This stays null when no pool exists for the prefab.
            return available;
        }

        public class ObjectInstance
        {
            GameObject gameObject;
            Transform transform;

            bool isPoolObject;
            PoolObject poolObjectScript;

            public ObjectInstance(GameObject objectInstance)
            {
                gameObject = objectInstance;
                transform = gameObject.transform;

                if (gameObject.GetComponent<PoolObject>())
                {
                    isPoolObject = true;
                    poolObjectScript = gameObject.GetComponent<PoolObject>();
                    // The instantiation hook runs once, before the copy is deactivated.
                    poolObjectScript.OnObjectInstantiation();
                }

                gameObject.SetActive(false);
            }

            public void Reuse(Vector3 position, Quaternion rotation)
            {
                gameObject.SetActive(true);
                transform.position = position;
                transform.rotation = rotation;

                if (isPoolObject)
                {
                    poolObjectScript.OnObjectReuse();
                }
            }

            public void SetParent(Transform parent, bool worldPositionStays = false)
            {
                // With worldPositionStays false, the copy keeps its local position, rotation and
                // scale under the new parent.
                transform.SetParent(parent, worldPositionStays);
            }

            public GameObject GetGameObject()
            {
                return gameObject;
            }
        }
    }
}
