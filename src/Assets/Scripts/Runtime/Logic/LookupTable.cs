using System.Collections.Generic;

// The indexer gives null for a missing key, as its readers null-check it.
public class LookupTable<TKey, TValue> : Dictionary<TKey, TValue> where TValue : class
{
    public new TValue this[TKey key]
    {
        get => TryGetValue(key, out TValue value) ? value : null;
        set => base[key] = value;
    }
}
