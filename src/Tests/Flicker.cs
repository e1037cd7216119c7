/*
 * Hides the target on start and shows it only while flickerKey is held.
 */
using UnityEngine;

namespace Tests
{
    public class Flicker : MonoBehaviour
    {
        public KeyCode flickerKey;
        public GameObject target;

        private void Start() => target.SetActive(false);
        private void Update() => target.SetActive(Input.GetKey(flickerKey));
    }
}
