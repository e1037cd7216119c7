/*
 * Pushes count random keys into a BinaryHeap, each paired with a growing string of indexes, then
 * pops and prints count pairs. With count 10, the keys range from 0 to 99 and the third value is
 * "1 2 3 ".
 */
using UnityEngine;

using MITETOR.Collections;

namespace Tests
{
    public class HeapTest : MonoBehaviour
    {
        public int count = 10;
        private BinaryHeap<int, string> heap = new BinaryHeap<int, string>(true);

        private void Start()
        {
            string message = string.Empty;
            for(int index = 1; index <= count; index++)
            {
                message += index + " ";
                heap.Push(Random.Range(0, count * 10), message);
            }

            for(int index = 0; index < count; index++)
            {
                System.Collections.Generic.KeyValuePair<int, string> pair = heap.Pop();
                print(pair.Key + ": " + pair.Value);
            }
        }
    }
}
