using System.Collections.Generic;
using UnityEngine;

public class AirFilterAudioBank : ScriptableObject
{

	[Tooltip("List of folders with coordination sounds")]
	public Object [] coordinateFolders;

	[HideInInspector]
	public List<QuadrantDic> languageQuadrants;

	[System.Serializable]
	public class QuadrantDic
	{
		public List<string> key;
		public List<AudioClip> value;
	}

	/// <summary>
	/// Gets the audio for the filter.
	/// Return example:
	/// [0] - k - y,   v[0]:-1
	/// [1] - k - x,   v[1]: 2
	/// [2] - k - y,   v[0]: 1
	/// [3] - k - x,   v[1]: 3
	/// </summary>
	/// <returns>The audio for the filter.</returns>
	/// <param name="y">string value from text file</param>
	/// <param name="x">string value from text file</param>
	public List<AudioClip []> GetAudioForFilter( string y, string x )
	{
		if ( languageQuadrants == null )
		{
			return null;
		}

		// Returns one [y, x] clip pair per language entry. It returns null, not an empty list,
		// when there are no entries.
		List<AudioClip []> aud = new List<AudioClip[]>();

		// Loop for searching for files from correct folder, based on text input from the AirFilters text data files
		foreach ( QuadrantDic qdic in languageQuadrants )
		{
			AudioClip[] _aud = new AudioClip[2];
			// key and value must be parallel lists. A missing name gives IndexOf -1, and value[-1]
			// throws.
			int yIndex = qdic.key.IndexOf( y );
			int xIndex = qdic.key.IndexOf( x );

			_aud[0] = qdic.value[yIndex];
			_aud[1] = qdic.value[xIndex];

			aud.Add( _aud );
		}

		if ( aud.Count > 0 )
		{
			return aud;
		}

		return null;
	}
}
