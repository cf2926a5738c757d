using UnityEngine;
using System.Collections.Generic;

public class AudioBank : ScriptableObject
{
	//used internally to distinguish banks in the module-lister
    public Object folderToRepresent;
    
    [HideInInspector]
    public string[] ids;
    [HideInInspector]
    public AudioClip[] audioClips;
    
    Dictionary<string, AudioClip> _clipsForIDs;
    
    /// <summary>
    /// Built lazily from the serialised parallel arrays on first access, and cached after that.
    /// </summary>
    public Dictionary<string, AudioClip> ClipsForIDs
    {
		get
		{
			if (_clipsForIDs == null)
			{
				DictionaryListSerialiser.ProduceDictFromLists(ids, audioClips, out _clipsForIDs);
			}
			return _clipsForIDs;
		}
    }

	/// <summary>
	/// Sets the bank to the dictionary and the lists resulting from this operation.
	/// I.e. blow away the old dictionary
	/// </summary>
	/// <param name="newDictionary">New dictionary.</param>
	public void UpdateBank(Dictionary<string, AudioClip> newDictionary)
	{
		// Replaces the cache and rewrites the arrays from the same dictionary, so the two views
		// stay in step.
		_clipsForIDs = newDictionary;
		DictionaryListSerialiser.ProduceListsFromDict(ref ids, ref audioClips, newDictionary);
	}
}
