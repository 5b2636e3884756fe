using System.Collections.Generic;

/// <summary>A table whose indexer gives null for a missing key, as its readers null-check it.</summary>
public class LookupTable<TKey, TValue> : Dictionary<TKey, TValue> where TValue : class
{
    public new TValue this[TKey key]
    {
        get => TryGetValue(key, out TValue value) ? value : null;
        set => base[key] = value;
    }
}
