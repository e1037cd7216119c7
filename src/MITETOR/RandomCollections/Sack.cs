/*
 * Keeps a master list of items and a draw pool copied from it. Each draw removes a random item
 * from the pool, so every stored copy comes out once before the pool is restocked. Any change to
 * the master list through Add or a Remove method restocks the pool at once, which drops the draws
 * already made.
 */
using System.Collections.Generic;
using System;

namespace MITETOR.RandomCollections
{
    /// <summary>
    /// A database with items that is periodically automatically refilled.
    /// Like a Rig class, but with a predefined init_size and max_size for each datum.
    /// </summary>
    public class Sack<T>
    {
        /// <summary>
        /// setdata is the master contents; getdata holds what is still left to draw and is rebuilt
        /// from setdata by Refill.
        /// </summary>
        private List<T> getdata, setdata;
        private Random rng;
        public Sack()
        {
            rng = new Random();
            getdata = new List<T>();
            setdata = new List<T>();
        }

        public Sack(params T[] data)
        {
            rng = new Random();
            getdata = new List<T>();
            setdata = new List<T>();

            foreach (T i in data)
                Add(i, 1);
        }

        public bool isEmpty
        {
            get { return getdata.Count <= 0; }
        }

        public void Add(T datum, int count = 1)
        {
            // A count of zero or less is ignored and the pool is not restocked.
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                    setdata.Add(datum);

                Refill();
            }
        }

        public void Clear()
        {
            getdata.Clear();
            setdata.Clear();
        }

        public void Refill()
        {
            getdata.Clear();
            foreach (T ele in setdata)
                getdata.Add(ele);
        }

        public void Remove(T datum, bool all = false)
        {
            if (all)
                RemoveAll(datum);
            else
                RemoveOnce(datum);
        }

        public void RemoveOnce(T datum)
        {
            if (setdata.Contains(datum))
            {
                setdata.Remove(datum);
                Refill();
            }
        }

        public void RemoveAll(T datum)
        {
            if (setdata.Contains(datum))
            {
                while (setdata.Contains(datum))
                    setdata.Remove(datum);
                Refill();
            }
        }

        public void RemoveAt(int index)
        {
            if (index > -1 && index < setdata.Count)
            {
                setdata.RemoveAt(index);
                Refill();
            }
        }

        /// <summary>
        /// Retrieve an item.
        /// </summary>
        /// <param name="autorefill">
        /// If true, pool will be restocked when there is no more items to retrieve.
        /// </param>
        public T GetValue(bool autorefill)
        {
            // Example: after Add("a", 2) and Add("b"), three draws return a, a and b in random
            // order. The third draw takes the single-item branch and may restock.
            if (getdata.Count > 1)
            {
                int index = rng.Next(getdata.Count);
                T value = getdata[index];
                getdata.RemoveAt(index);
                return value;
            }
            else if (getdata.Count > 0)
            {
                T value = getdata[0];
                getdata.RemoveAt(0);
                if (autorefill)
                    Refill();
                return value;
            }
            // Reached only when the pool is empty, as after the last draw made with autorefill
            // false.
            return default(T);
        }
    }
}
