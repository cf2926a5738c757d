/*
 * Fills the end screen for the current profile. It registers itself with the scene controller,
 * shows the profile secret and, if its file exists, the saved signature image. It then builds
 * total progress and formats the orienteering and obstacle course times, hiding each time label
 * that has no positive value.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Endscreen : MonoBehaviour {

	public Text peronalSecret;
	public Image signature;

	public UiProgressTotal uiProgressTotal;

	public Text orienteeringTimeText;
	public Text obstacleCourseTimeText;
	public Image obstacleCourseImage;

	public PlayMakerFSM pmFSM;

	// Use this for initialization
	void Start () 
	{
		SceneController.Instance.activeEndScreen = this;

		string secret = AppProgressionManager.GetCurrentProfileSecret();
		peronalSecret.text = secret;

		if(File.Exists(AppProgressionManager.ProfileSignaturePath(AppProgressionManager.CurrentProfileIndex)))
		{
			signature.sprite = LoadSignaturePictureFromFile(AppProgressionManager.CurrentProfileIndex);
		}

		uiProgressTotal.BuildTotalProgress();



		float orTime = AppProgressionManager.GetOrienteeringTime();
		if(orTime > 0f)
		{
			// The whole seconds are offset before being shown as hours:minutes; for example,
			// orTime 100.7 gives 64000 s, which is 17 h 46 min and shows as "17:46".
			// TimeSpan.Hours is only the 0–23 component, so whole days drop out.
			int lt = (int)orTime + 63900;
			TimeSpan t = TimeSpan.FromSeconds( lt );
			int correctedHrs = t.Hours < 24 ? t.Hours : t.Hours-24;
			string answer = correctedHrs+":"+t.Minutes;
			orienteeringTimeText.text = answer;
			orienteeringTimeText.gameObject.SetActive(true);
		} else{
			orienteeringTimeText.gameObject.SetActive(false);
		}

		float ocTime = AppProgressionManager.GetObstacleCourseTime();
		if(ocTime > 0f)
		{
			// The time is rounded to whole seconds and shown as zero-padded mm:ss; for example,
			// 83.6 becomes 84 s, which shows as "01:24".
			TimeSpan t = TimeSpan.FromSeconds( Mathf.Round(ocTime) );
			obstacleCourseTimeText.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
			obstacleCourseTimeText.gameObject.SetActive(true);
		} else{
			obstacleCourseTimeText.gameObject.SetActive(false);
			// With no recorded time, the course image is dimmed to almost transparent black.
			obstacleCourseImage.color = new UnityEngine.Color( 0f, 0f, 0f, 0.1f );
		}
	}
	
	Sprite LoadSignaturePictureFromFile(int profileIndex)
	{
		int width = 1024;
		int height = 256;
		byte[] fileData;

		fileData = File.ReadAllBytes(AppProgressionManager.ProfileSignaturePath(profileIndex));
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGBA32, false );
		tex.filterMode = FilterMode.Bilinear;
		tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.

		// The sprite uses the fixed 1024×256 rect from the texture's lower-left corner, with a
		// centred pivot.
		Sprite sprite = Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f) );
		return sprite;
	}
}
