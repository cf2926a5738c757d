using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class UiView_EnterCode : MiniGameView
{
	#region public
	public enum CodeType
	{
		NORMAL,
		ENIGMA
	};

	/* By default starts with normal
	 * enigma - Will change the view of the code but the variables will stay in English
	 */
	public CodeType codeType = CodeType.NORMAL;

	public RectTransform   closeButtonSpawn;                   // On which holder the close button should be placed...
	[HideInInspector]
	public GameObject      closeButtonObject;
	[HideInInspector]
	public Button          closeButtonButton;


	public string          targetCode;                         // The code to be found
	public Text            showCodeText;                       // Text in which user sees progress
	public Text            enigmaText;                         // Text which shows the ciphering of a code
	public GameObject      lightBlink;

	[HideInInspector]
	public PlayMakerFSM    hintFSM;

	public AudioClip       wrongCodeSound;                     // If a wrong hit is done this sound is played
	public AudioClip       correctCodeSound;                   // If a correct code is given this sound is played


	/* Will store the complete data of the active code */
	private string code;

	public int CodeActiveIndex
	{
		get { return codeActiveIndex;}
	}

	/* Will hold the index of the current active position */
	private int codeActiveIndex;

	/* Character shown on positions that are still empty
	 * the value is '-'
	 * */
	private char emptyChar;

	/* Will hold the active text of the already entered code */
	private char[] codeChar;

	/* If this value is true then it will check for actions when deleting code. Normally it will never check on that */
	[TooltipAttribute("If true it will check for hint actions when deleting text (normally it will only check when adding text)")]
	public bool checkOnDelete;
	#endregion

	#region private
	int maxDisplayLength;
	AppMaster aM;
	AppSettings aS;
	MenuBar mBar;
	SceneController sC;

	/// <summary>
	/// Each letter maps to a different letter, so GetHint can invert it by searching values; a key
	/// outside A-Z throws in AddToCode.
	/// </summary>
	Dictionary<char, char> enigmaChar = new Dictionary<char, char>()
	{
		{ 'A', 'Y'},
		{ 'B', 'K'},
		{ 'C', 'D'},
		{ 'D', 'Q'},
		{ 'E', 'N'},
		{ 'F', 'R'},
		{ 'G', 'X'},
		{ 'H', 'F'},
		{ 'I', 'W'},
		{ 'J', 'Z'},
		{ 'K', 'V'},
		{ 'L', 'C'},
		{ 'M', 'G'},
		{ 'N', 'H'},
		{ 'O', 'P'},
		{ 'P', 'U'},
		{ 'Q', 'M'},
		{ 'R', 'I'},
		{ 'S', 'E'},
		{ 'T', 'B'},
		{ 'U', 'L'},
		{ 'V', 'A'},
		{ 'W', 'S'},
		{ 'X', 'T'},
		{ 'Y', 'J'},
		{ 'Z', 'O'}
	};
	#endregion

	public UiView_EnterCode()
	{
		code = string.Empty;
		emptyChar = '-';
	}

	protected override void OnBuildView()
	{
		BuildEnterCode();
	}

	public void BuildEnterCode() // Should be called from the event-system and works good with ui buttons...
	{
		aM = AppMaster.Instance;
		aS = aM.settings;
		sC = SceneController.Instance;
		mBar = sC.uiMenu;

		if (closeButtonSpawn != null && aS.closeButton != null) 
		{
			closeButtonObject = Instantiate(aS.closeButton);
			Transform closeTrans = closeButtonObject.transform;
			closeTrans.SetParent (closeButtonSpawn, false);
			closeTrans.SetAsFirstSibling ();
			closeTrans.localScale = Vector3.one;
			closeButtonButton = closeButtonObject.GetComponent<Button> ();
			closeButtonButton.onClick.AddListener (delegate {
				mBar.CloseUiView(mBar.enterCodeActiveObj, null, this);
			});
		}

		// The display length comes from the target, so a target of "1234" gives four slots shown
		// as "----" at first.
		maxDisplayLength = targetCode.Length;

		// Progress is keyed by the game object's name, so two code views with the same name share
		// one index and one entry buffer.
		if(!sC.currentActiveIndexes.ContainsKey(gameObject.name))
		{
			// If there hasn't been any start on this code (Start method)
			// Then add it to the dictionary... Otherwise it has already been added (through this method) and dont add it.
			sC.currentActiveIndexes.Add(gameObject.name, codeActiveIndex);
		}
		else
		{
			// Otherwise codeActiveIndex hasn't been initalized so do that...
			codeActiveIndex = sC.currentActiveIndexes[gameObject.name];
		}

		// The stored array is the same instance codeChar edits, so the saved entry follows every
		// key press without waiting for close.
		if(!sC.currentCodeChars.ContainsKey(gameObject.name))
		{
			// If there hasn't been any start on this code (Start method)
			// Then add it to the dictionary... Otherwise it has already been added (through this method) and dont add it.
			codeChar = code.PadLeft(maxDisplayLength, emptyChar).ToCharArray();
			sC.currentCodeChars.Add(gameObject.name, codeChar);
		}
		else
		{
			// Otherwise codeChar hasn't been initalized so do that...
			codeChar = sC.currentCodeChars[gameObject.name];
		}

		showCodeText.text = new string (codeChar);
	}

	/// <summary>
	/// Saving here also covers a view built before an entry existed for its name.
	/// </summary>
	protected override void OnCloseView()
	{
		// If the sound is playing, stop it...
		sC.AudioPlayerInstance.StopAudioWithSound(wrongCodeSound);

		// "Remember" the values for this code game...
		sC.currentCodeChars[gameObject.name] = codeChar;
		sC.currentActiveIndexes[gameObject.name] = codeActiveIndex;

		Destroy(gameObject);
	}

	/* Will add a key to the running string.
	 * It will only update if it is not in the maximum length yet.
	 * During the update the printed key will light up...
	 * */
	public void AddToCode(string stringKey)
	{
		// Stop sound...
		sC.AudioPlayerInstance.StopAudioWithSound(wrongCodeSound);

		// Safety check... shouldn't be needed
		if(codeActiveIndex < maxDisplayLength)
		{
			switch(codeType)
			{
				case CodeType.NORMAL:
				codeChar[codeActiveIndex] = stringKey[0];
				break;
				// The pressed letter is shown in clear while its substitute is what gets stored
				// and compared with targetCode.
				case CodeType.ENIGMA:
				// Update the enigma text holder...
				enigmaText.text = stringKey.ToUpper();
				// Only the first character of the key string is used; lowercase input is
				// uppercased before the lookup.
				codeChar[codeActiveIndex] = enigmaChar[char.ToUpper(stringKey[0])];
				break;
			}


			if(lightBlink != null)
			{
				StartCoroutine(BlinkLight());
			}

			// Increase the active index...
			codeActiveIndex += 1;
			// Update the text...
			showCodeText.text = new string(codeChar);

			// If the hint has a key dependent method to call... call it...
			// This is mainly for amin keypad which only shows hints when player learns a fixed code...
			if(sC.hintActions.Count > 0)
			{
				HashSet<System.Action> copyActions = new HashSet<System.Action>(sC.hintActions);
				foreach(System.Action tempAction in copyActions)
				{
					tempAction();
				}
			}
		}
	}

	public void RemoveFromCode()
	{
		sC.AudioPlayerInstance.StopAudioWithSound(wrongCodeSound);

		// Safety check... shouldn't be needed
		if(codeActiveIndex > 0)
		{
			switch(codeType)
			{
				case CodeType.NORMAL:
				break;
				case CodeType.ENIGMA:
				enigmaText.text = string.Empty;
				break;
			}

			// The index drops before the write, so it clears the last filled slot, never the slot
			// after it.
			codeActiveIndex -= 1;
			codeChar[codeActiveIndex] = emptyChar;
			showCodeText.text = new string (codeChar);

			// Deleting only triggers hint actions when checkOnDelete is set.
			if(sC.hintActions.Count > 0 && checkOnDelete)
			{
				HashSet<System.Action> copyActions = new HashSet<System.Action>(sC.hintActions);
				foreach(System.Action tempAction in copyActions)
				{
					tempAction();
				}
			}
		}
	}

	/*
	 * Check the code against the target code...
	 * */
	public void CheckCode()
	{
		// Empty slots hold '-', so a partly entered code never matches unless the target itself
		// has dashes in those places.
		if(new string(codeChar) == targetCode)
		{
			if(correctCodeSound != null)
			{
				sC.AudioPlayerInstance.StopAudioWithSound(wrongCodeSound);
				sC.AudioPlayerInstance.Play2DAudio(correctCodeSound);
			}

			// When playing the code correct (true for the OnCorrect function)
			StopGame(true);
		}
		else
		{
			sC.AudioPlayerInstance.StopAudioWithSound(wrongCodeSound);
			sC.AudioPlayerInstance.Play2DAudio(wrongCodeSound);

			// When playing code wrong (false for the OnCorrect function)
			StopGame(false);
		}

		// Add actions for the game once completed (right or wrong...)
		if(sC.hintCompleteActions.Count > 0)
		{
			HashSet<System.Action> copyActions = new HashSet<System.Action>(sC.hintCompleteActions);
			foreach(System.Action tempAction in copyActions)
			{
				tempAction();
			}
		}
	}

	public override void OnMiniGameStart()
	{
	}

	public override void OnMiniGameEnd()
	{
	}

	/*
	 * Get the hint value...
	 * NORMAL works out fine for NORMAL CodeType
	 * On the otherhand ENIGMA works better with the enigmaChar dictionary which is used in the above code...
	 * String manipulation works very fast so it's ok for a 10 character string if called one time.
	 * */
	public override string GetHint()
	{
		switch(codeType)
		{
			case CodeType.NORMAL:
			return targetCode;
			// Turns each ciphered target character back into the letter the player must press;
			// characters without a match are dropped, which makes the hint shorter.
			case CodeType.ENIGMA:
			string tempReturn = string.Empty;
			foreach (char c in targetCode)
			{
				foreach(KeyValuePair<char,char> pair in enigmaChar)
				{
					if (pair.Value == c)
					{
						tempReturn += pair.Key;
					}
				}
			}
			return tempReturn;
			default:
			return string.Empty;
		}
	}

	IEnumerator BlinkLight()
	{
		lightBlink.SetActive(true);
		yield return new WaitForSeconds (0.5f);
		lightBlink.SetActive(false);
	}

	/* Compare a certain length of the code to the target code
	 * ignoreEmpty
	 * true = will ignore empty position!
	 * */
	public bool CheckCodePart(int length, bool ignoreEmpty)
	{
		// The differing start values make a comparison that skips both branches return false.
		string tempCodeString = "0";
		string tempTargetString = "1";

		if(ignoreEmpty)
		{
			// Only the prefix of the given length is taken and its dashes trimmed; with "12--" and
			// length 4 this gives "12", which is compared with the first two target characters.
			tempCodeString = length < codeChar.Length ? new string (codeChar).Remove(length).Trim(emptyChar) : new string (codeChar).Trim(emptyChar);
			tempTargetString = tempCodeString.Length < targetCode.Length ? targetCode.Remove(tempCodeString.Length) : targetCode;
		}
		else
		{
			// Without trimming, dashes count, so "12--" only matches a target prefix that contains
			// dashes in those places.
			tempCodeString = length < codeChar.Length ? new string (codeChar).Remove(length) : new string (codeChar);
			tempTargetString = length < targetCode.Length ? targetCode.Remove(length) : targetCode;
		}

		if(tempCodeString == tempTargetString)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
