using System.Collections.Generic;

/// <summary>
/// A plain Dictionary under the project's own name; callers use nothing beyond Dictionary.
/// </summary>
public class DictionaryFixed<TKey, TValue> : Dictionary<TKey, TValue>
{
}
