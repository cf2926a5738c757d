/*
 * Shows a localized loading screen for a named level. Start hides the images and texts by zeroing
 * their alpha. ShowLoadScreen runs a coroutine that waits half a second and fades in the
 * background and a spinning icon. When the level name maps to a sign or hint ID, the coroutine
 * looks up that text in the menu database and fades it in too. Both lookup methods map the same
 * six level names to different IDs and return an empty string for any other name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour {
	public Image BackgroundImage;
	public Image LoadIcon;
	public Text LoadText;
	public Image TextBackground;
	public GameObject hintHolder;
	public Image hintBackground;
	public Text hintLoadText;
	// Use this for initialization
	void Start () {
		// Zeroing the canvasRenderer alpha gives the later CrossFadeAlpha calls a starting value
		// of zero to fade up from.
		BackgroundImage.canvasRenderer.SetAlpha(0f);
		LoadIcon.canvasRenderer.SetAlpha(0f);
		LoadText.canvasRenderer.SetAlpha(0f);
		hintBackground.canvasRenderer.SetAlpha(0f);
		hintLoadText.canvasRenderer.SetAlpha(0f);
	}
	
	public void ShowLoadScreen(string levelName) {
		StartCoroutine(ShowLoad(0.5f, levelName));
	}
	
	IEnumerator ShowLoad(float delay, string levelName) {
		AppMaster aM = AppMaster.Instance;
		yield return new WaitForSeconds(delay);
		BackgroundImage.CrossFadeAlpha(1f, 0.2f, true);
		LoadIcon.CrossFadeAlpha(1f, 0.2f, true);
		string levelId = GetLevelSignIdFromLevelName(levelName);
		if(!string.IsNullOrEmpty(levelId)) {
			LoadText.text = aM.settings.menuTextDatabase.GetData(levelId, aM.Language);
			LoadText.gameObject.SetActive(true);
			LoadText.CrossFadeAlpha(1f, 0.2f, true);
			TextBackground.gameObject.SetActive(true);
			TextBackground.CrossFadeAlpha(1f, 0.2f, true);
			// When a sign title is shown, the icon moves to the fixed local position (100, 7).
			Vector3 nPos = LoadIcon.rectTransform.localPosition;
			nPos.x = 100;
			nPos.y = 7;
			LoadIcon.rectTransform.localPosition = nPos;
		}
		// Spins the icon one full turn per second around Z, looping with no end.
		iTween.RotateBy (LoadIcon.gameObject, iTween.Hash("amount", new Vector3(0,0,1), "time", 1.0f, "easetype", "linear", "looptype", "loop"));
		
		string loadingHintId = GetLevelSignHintIdFromLevelName(levelName);
		if(!string.IsNullOrEmpty(loadingHintId)) {
			// On PC a separate entry is looked up; for example, Loadscreen_lvl2 becomes
			// Loadscreen_lvl2_PC.
			if(PlatformInfo.ActivePlatform == PlatformInfo.Platform.PC) loadingHintId = loadingHintId + "_PC";
			hintLoadText.text = aM.settings.menuTextDatabase.GetData(loadingHintId, aM.Language);
			// The hint holder is shown only if the lookup returns non-empty text.
			if(!string.IsNullOrEmpty(hintLoadText.text)) {
				hintHolder.SetActive(true);
				hintLoadText.gameObject.SetActive(true);
				hintLoadText.CrossFadeAlpha(1f, 0.2f, true);
				hintBackground.gameObject.SetActive(true);
				hintBackground.CrossFadeAlpha(1f, 0.2f, true);
			} else {
				hintHolder.SetActive(false);
			}
		} else {
			hintHolder.SetActive(false);
		}
	}
	
	public string GetLevelSignIdFromLevelName(string levelName){
		if(levelName == "0_20_TsApartment") {
			return "Level_0_Sign";
		} else if (levelName == "10_0_ArmySportsTraining") {
			return "Level_1_Sign";
		} else if (levelName == "20_0_Intelligence") {
			return "Level_2_Sign";
		} else if (levelName == "30_0_RedOwl") {
			return "Level_3_Sign";
		} else if (levelName == "40_0_TopSecretBlackHoles") {
			return "Level_4_Sign";
		} else if (levelName == "50_0_FarSightOfTheMoon") {
			return "Level_5_Sign";
		} else {
			return string.Empty;
		}
	}
	
	public string GetLevelSignHintIdFromLevelName(string levelName){
		if(levelName == "0_20_TsApartment") {
			return "Loadscreen_lvl0";
		} else if (levelName == "10_0_ArmySportsTraining") {
			return "Loadscreen_lvl1";
		} else if (levelName == "20_0_Intelligence") {
			return "Loadscreen_lvl2";
		} else if (levelName == "30_0_RedOwl") {
			return "Loadscreen_lvl3";
		} else if (levelName == "40_0_TopSecretBlackHoles") {
			return "Loadscreen_lvl4";
		} else if (levelName == "50_0_FarSightOfTheMoon") {
			return "Loadscreen_lvl5";
		} else {
			return string.Empty;
		}
	}
}
