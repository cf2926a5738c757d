using System.Collections.Generic;

/// <summary>
/// Unity cannot serialise a dictionary, so it is kept as two parallel arrays of keys and values.
/// </summary>
public static class DictionaryListSerialiser
{
	/// <summary>
	/// Pairs keys[i] with values[i]. Entries past the shorter array are left out, a missing array
	/// counts as empty, and a repeated key keeps its last value.
	/// </summary>
	public static void ProduceDictFromLists<TKey, TValue>(TKey[] keys, TValue[] values, out Dictionary<TKey, TValue> dict)
	{
		dict = new Dictionary<TKey, TValue>();
		if (keys == null || values == null)
		{
			return;
		}
		int count = keys.Length < values.Length ? keys.Length : values.Length;
		for (int i = 0; i < count; i++)
		{
			dict[keys[i]] = values[i];
		}
	}

	/// <summary>
	/// Replaces both arrays with the dictionary's keys and values, in the same order.
	/// </summary>
	public static void ProduceListsFromDict<TKey, TValue>(ref TKey[] keys, ref TValue[] values, Dictionary<TKey, TValue> dict)
	{
		keys = new TKey[dict.Count];
		values = new TValue[dict.Count];
		int i = 0;
		foreach (KeyValuePair<TKey, TValue> pair in dict)
		{
			keys[i] = pair.Key;
			values[i] = pair.Value;
			i++;
		}
	}
}
