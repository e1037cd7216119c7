/*
 * Prints a message whenever this component or its object is disabled.
 */
using UnityEngine;

namespace Tests
{
    public class OnDisableTest : MonoBehaviour
    {
        private void OnDisable()
        {
            print("hallo i am de best yes");
        }
    }
}
