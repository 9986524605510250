/*
 * Two-level dictionary keyed by an outer and an inner key; reading the indexer creates a missing
 * inner dictionary, so it never returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!base.ContainsKey(key))
                base.Add(key, new Dictionary<T2, T3>());
            Dictionary<T2, T3> tobj;
            base.TryGetValue(key, out tobj);
            return tobj;
        }
    }
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> tobj;
        base.TryGetValue(key1, out tobj);
        // Unlike the indexer, this check adds no entry for an unknown outer key.
        if (tobj == null)
        {
            return false;
        }
        return tobj.ContainsKey(key2);
    }

}
