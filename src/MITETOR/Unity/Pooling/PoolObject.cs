/*
 * Base component for pooled objects: hooks run at pool creation and on each reuse, and Destroy
 * only deactivates.
 */
using UnityEngine;

namespace MITETOR.Unity.Pooling
{
    public class PoolObject : MonoBehaviour
    {
        public virtual void OnObjectInstantiation() {}
        public virtual void OnObjectReuse() {}

        protected void Destroy()
        {
            gameObject.SetActive(false);
        }
    }
}
