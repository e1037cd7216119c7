/*
 * On Awake, asks the scene's PoolManager to create one pool of poolSize copies for each listed
 * prefab.
 */
using UnityEngine;

namespace MITETOR.Unity.Pooling
{
    public class PoolRequest : MonoBehaviour
    {
        public GameObject[] prefabs = new GameObject[0];
        public int poolSize;

        void Awake()
        {
            foreach (GameObject prefab in prefabs)
            {
                PoolManager.instance.CreatePool(prefab, poolSize);
            }
        }
    }
}
