namespace PELROBEXDotNetCore.Extensions;

public static class CTTDictionaryExtensions
{
    /// <summary>
    /// The value under the key; a new one is added first when the key is missing.
    /// </summary>
    public static TValue GetOrCreateValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
    {
        if (!dictionary.TryGetValue(key, out var value))
        {
            value = new TValue();
            dictionary.Add(key, value);
        }
        return value;
    }
}
