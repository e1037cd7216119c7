/*
 * Priority queue of key/value pairs, kept as an implicit binary tree inside a list and ordered by
 * key, with the largest or smallest key at the front depending on the constructor flag. Push
 * appends a pair at the end, and SiftUp swaps it toward the root. Pop and Replace put a pair at
 * the root, and SiftDown swaps it toward the leaves. MaxNodeChild, MinNodeChild and NodeParent do
 * the index arithmetic that both sifts share.
 */
using System;
using System.Collections.Generic;

namespace MITETOR.Collections
{
	public class BinaryHeap<TKey, TValue> where TKey : IComparable
	{
		#region Member Variables
		/// <summary>
		/// Node i has its children at 2i+1 and 2i+2, and every parent key is at least (max heap) or
		/// at most (min heap) the keys of its children.
		/// </summary>
		private List<KeyValuePair<TKey, TValue>> data; 
		#endregion

		#region Constructors
		public BinaryHeap(bool isMaxHeap)
		{
			this.isMaxHeap = isMaxHeap;
			this.data = new List<KeyValuePair<TKey, TValue>>();
		} 
		#endregion

		#region Properties
		private int lastIndex
		{
			get
			{
				return data.Count - 1;
			}
		}

		public bool isMaxHeap { get; private set; }

		public int count
		{
			get { return data.Count; }
		} 
		#endregion

		#region Private Methods
		/// <summary>
		/// Returns the index of the larger child, the only child, or node itself when it is a leaf;
		/// returning node ends the SiftDown loop, because a key never compares greater than itself.
		/// On equal keys the right child is chosen.
		/// </summary>
		private int MaxNodeChild(int node)
		{
			int result = 1 + 2 * node;			// takes the left child

			if (result >= data.Count)			// returns node if there are no children
				return node;

			if (result + 1 >= data.Count)
				return result;

			var leftChild = data[result];

			return leftChild.Key.CompareTo(data[result + 1].Key) > 0 ? result : 1 + result;
		}

		private int MinNodeChild(int node)
		{
			int result = 1 + 2 * node;			// takes the left child

			if (result >= data.Count)			// returns node if there are no children
				return node;

			if (result + 1 >= data.Count)
				return result;

			var leftChild = data[result];

			return leftChild.Key.CompareTo(data[result + 1].Key) < 0 ? result : 1 + result;
		}

		/// <summary>
		/// The root maps to itself, which ends SiftUp at the root; for example, node 4 gives parent
		/// 1 and node 6 gives parent 2.
		/// </summary>
		private int NodeParent(int node)
		{
			if (node < 3) return 0;
			else return (node - 1) / 2;
		}

		private void SiftDown(int node)
		{
			// sift down method processes the paramater node to its correct height by searching children
			if (count <= node) return;

			if (isMaxHeap)
			{
				int child = MaxNodeChild(node);
				// Swaps with the favoured child until neither child beats the node; ties stop the
				// loop, so equal keys stay where they are.
				while (data[child].Key.CompareTo(data[node].Key) > 0) {

					KeyValuePair<TKey, TValue> tmp = data[node];
					data[node] = data[child];
					data[child] = tmp;

					node = child;
					child = MaxNodeChild(node);
				}
			}
			else
			{
				int child = MinNodeChild(node);
				while (data[child].Key.CompareTo(data[node].Key) < 0) {

					KeyValuePair<TKey, TValue> tmp = data[node];
					data[node] = data[child];
					data[child] = tmp;

					node = child;
					child = MinNodeChild(node);
				}
			}
		}

		private void SiftUp(int node)
		{
			// sift up method processes the paramater node to its correct height by searching parents
			if (count <= node) return;

			int parent = NodeParent(node);

			if (isMaxHeap)
			{
				while (data[node].Key.CompareTo(data[parent].Key) > 0)
				{
					KeyValuePair < TKey, TValue> tmp = data[node];
					data[node] = data[parent];
					data[parent] = tmp;

					node = parent;
					parent = NodeParent(parent);
				}
			}
			else
			{
				while (data[node].Key.CompareTo(data[parent].Key) < 0)
				{
					KeyValuePair<TKey, TValue> tmp = data[node];
					data[node] = data[parent];
					data[parent] = tmp;

					node = parent;
					parent = NodeParent(parent);
				}
			}
		} 
		#endregion

		#region Public Methods
		public KeyValuePair<TKey, TValue> Peek()
		{
			return data[0];
		}

		/// <summary>
		/// Throws on an empty heap through the list indexer. With one pair, the pair overwrites
		/// itself, the list empties, and SiftDown(0) returns at once because count is 0.
		/// </summary>
		public KeyValuePair<TKey, TValue> Pop()
		{
			KeyValuePair<TKey, TValue> result = data[0];		// Take the head of the arraylist		

			data[0] = data[this.lastIndex];						// Swap first node with the last node
			data.RemoveAt(this.lastIndex);						// Pop the last index off

			this.SiftDown(0);									// Re arrange the array to its correct form

			return result;
		}

		public void Push(KeyValuePair<TKey, TValue> pair)
		{
			data.Add(pair);
			// Example, min heap [2,5,3] push 1: index 3 swaps with parent 1 (key 5), then with
			// parent 0 (key 2), giving [1,2,3,5].
			SiftUp(this.lastIndex);
		}

		public void Push(TKey key, TValue value)
		{
			this.Push(new KeyValuePair<TKey, TValue>(key, value));
		}

		/// <summary>
		/// Returns the old root and sifts the new pair down from the root in a single pass, leaving
		/// the count unchanged; the heap must not be empty.
		/// </summary>
		public KeyValuePair<TKey, TValue> Replace(KeyValuePair<TKey, TValue> pair)
		{
			KeyValuePair<TKey, TValue> result = data[0];
			data[0] = pair;
			this.SiftDown(0);
			return result;
		}

		public KeyValuePair<TKey, TValue> Replace(TKey key, TValue value)
		{
			return this.Replace(new KeyValuePair<TKey, TValue>(key, value));
		}

		public void Clear()
		{
			data.Clear();
		} 
		#endregion
	}
}
