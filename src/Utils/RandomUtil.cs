/*
 * Shuffles a list in place. Each element is paired with a random key from Unity's generator, the
 * pairs are sorted by key, and the elements are written back in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velterel.Utils
{
    public static class RandomUtil
    {
        public static void SortRandom<T>(List<T> list) 
        {
            List<SortItem<T>> result = new List<SortItem<T>>();
            foreach (T item in list)
                result.Add(new SortItem<T>(item, UnityEngine.Random.Range(0f, 1f)));
            result.Sort(( a, b) => a.RandomValue.CompareTo(b.RandomValue));
            // The list is overwritten index by index, so its count does not change, and an empty
            // list is left as it is.
            for (int i = 0; i < list.Count; i++)
                list[i] = result[i].Item;
        }

        private class SortItem<T>
        {
            public SortItem(T item, float randomValue)
            {
                Item = item;
                RandomValue = randomValue;
            }

            public T Item { get; private set; }
            public float RandomValue { get; private set; }
        }
    }
}
