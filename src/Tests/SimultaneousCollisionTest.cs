/*
 * Switches its collider on only while Space is held, and prints each object that enters it
 * together with a running count, so hits are numbered from the moment the collider was last
 * switched on. The list is cleared whenever the collider is off and when the component is
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Tests
{
    [RequireComponent(typeof(Collider2D))]
    [RequireComponent(typeof(Rigidbody2D))]
    public class SimultaneousCollisionTest : MonoBehaviour
    {
        private Collider2D _collider;
        /// <summary>
        /// Looks up the Collider2D on first use and caches it.
        /// </summary>
        private Collider2D collider
        {
            get
            {
                if(_collider == null)
                {
                    _collider = this.gameObject.GetComponent<Collider2D>();
                }
                return _collider;
            }
        }

        private List<GameObject> objectsFound = new List<GameObject>();
        
        private void Start() => collider.enabled = false;

        private void Update()
        {
            collider.enabled = Input.GetKey(KeyCode.Space);
            if(!collider.enabled)
                objectsFound.Clear();
        }
        
        private void OnDisable() => objectsFound.Clear();

        private void OnTriggerEnter2D(Collider2D col)
        {
            objectsFound.Add(col.gameObject);
            print("Hit #" + objectsFound.Count + ": " + col.gameObject.name);
        }
    }
}
