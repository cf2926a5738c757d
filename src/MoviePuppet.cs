/*
 * Component holding a single flag for missing translations, with no behaviour.
 */
using UnityEngine;

public class MoviePuppet : MonoBehaviour 
{
	#region Public properties
	public bool MissingTranslations;
	#endregion
}
