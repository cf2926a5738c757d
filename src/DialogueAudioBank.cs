/*
 * Finds dialogue clips in the inherited ID-to-clip dictionary. Keys are built as language,
 * underscore, dialogue key. The scene variant adds a level prefix in between, and the collectable
 * variant limits the language to DK or EN. A key that isn't present returns null instead of
 * throwing.
 */
using UnityEngine;

public class DialogueAudioBank : AudioBank 
{
	public AudioClip GetClipFromScene(GoogleDataSheetWithKeysHolder dialogueTextDatabase, string languageString, string dialogueKey)
	{
		//name of the sheet is in format : dialogueTextDatabase.name[n-n_]
		string lvlPath = dialogueTextDatabase.name.Substring(0,dialogueTextDatabase.name.IndexOf('_'));
		// Example: sheet "L3_Intro", language "EN", key "hello" gives "EN_L3_hello". If the sheet
		// name has no underscore, IndexOf returns -1 and Substring throws
		// ArgumentOutOfRangeException.
		string clipForIDKey = languageString + "_" + lvlPath + "_" + dialogueKey;
		if (ClipsForIDs.ContainsKey(clipForIDKey))
		{
			return ClipsForIDs[clipForIDKey];
		}
		else
		{
			return null;
		}
	}

	public AudioClip GetClipFromCrossScenes(string languageString, string dialogueKey)
	{
		string clipForIDKey = languageString + "_" + dialogueKey;
		if (ClipsForIDs.ContainsKey(clipForIDKey))
		{
			return ClipsForIDs[clipForIDKey];
		}
		else
		{
			return null;
		}
	}

	public AudioClip GetClipFromMenu(string languageString, string dialogueKey)
	{
		string clipForIDKey = languageString + "_" + dialogueKey;
		if (ClipsForIDs.ContainsKey(clipForIDKey))
		{
			return ClipsForIDs[clipForIDKey];
		}
		else
		{
			return null;
		}
	}

	public AudioClip GetClipFromCollectable(string languageString, string dialogueKey)
	{
		// Any other language falls back to DK, so "DE" with key "hi" looks up "DK_hi".
		string clippedLanguageString = 
			(languageString == "DK" || languageString == "EN") ? languageString : "DK";

		string clipForIDKey = clippedLanguageString + "_" + dialogueKey;
		if (ClipsForIDs.ContainsKey(clipForIDKey))
		{
			return ClipsForIDs[clipForIDKey];
		}
		else
		{
			return null;
		}
	}
}
