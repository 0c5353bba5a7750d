using System;
using System.Collections.Generic;

/// <summary>
/// A dictionary that can be marked serializable, so closed types such as MyDictionary can be kept
/// in serialized lists.
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
