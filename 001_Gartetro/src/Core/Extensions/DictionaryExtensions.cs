/*
 * Adds Dictionary helpers that set or remove a key without throwing when the key is already
 * present or absent.
 */
using System;
using System.Collections.Generic;

namespace Gartetro.Core.Extensions
{
    public static class DictionaryExtensions
    {
        public static void TryAddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value) 
        {
            if (dict.ContainsKey(key))
            {
                if (dict.TryGetValue(key, out TValue tempValue))
                {
                    // An equal value, by Equals, leaves the entry alone; a different one is
                    // removed and added again.
                    if (!tempValue.Equals(value))
                    {
                        dict.TryRemove(key);
                        dict.Add(key, value);
                    }
                }
                else
                {
                    dict.TryRemove(key);
                    dict.Add(key, value);
                }
            }
            else
            {
                dict.Add(key, value);
            }
        }

        /// <summary>
        /// Removing an absent key does nothing.
        /// </summary>
        public static void TryRemove<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
        {
            if (dict.ContainsKey(key))
            {
                dict.Remove(key);
            }
        }
    }
}
