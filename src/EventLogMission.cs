/*
 * Offers cycling mission hints. Hint keys are the mission ID plus "_H" and a counter. Each click
 * on any hint button plays the next key through the dialog, wrapping to the first key when the
 * menu text database has no text for the next one.
 */
using UnityEngine;
using UnityEngine.UI;


public class EventLogMission : MonoBehaviour
{
	public Text missionText;
	public AppSettings.AudioClipSetting buttonSound;
	private AppMaster aM;
	private SceneController sC;
	private int counter = 0;
	public Button[] hintButtons;

	private string missionID;
	private UiDialog uiDialog;

	public void BuildHint(string id, UiDialog dialog)
	{
		missionID = id;
		uiDialog = dialog;

		aM = AppMaster.Instance;
		sC = SceneController.Instance;

		// If the dialog has no CPS, or there is no text for the first hint key, every hint button
		// is hidden and no listener is added.
		if(uiDialog.CPS != null)
		{
			if (aM.settings.menuTextDatabase.GetData(missionID + "_H" + counter, aM.Language) != null)
			{
				foreach (Button b in hintButtons)
				{
					b.gameObject.SetActive(true);
				}
			}else
			{
				foreach (Button b in hintButtons)
				{
					b.gameObject.SetActive(false);
				}
				return;
			}

			foreach (Button b in hintButtons)
			{
				b.onClick.AddListener(() =>
				{ ShowHint();});
			}

		}else
		{
			foreach (Button b in hintButtons)
			{
				b.gameObject.SetActive(false);
			}
		}
	}

	private void ShowHint()
	{
		aM.AudioPlayerInstance.Play2DAudio(buttonSound);
		string text = aM.settings.menuTextDatabase.GetData(missionID + "_H" + counter, aM.Language);
		if (text != null)
		{
			uiDialog.StartDialog(missionID + "_H" + counter);
			counter += 1;
		}else{
			// Wraps around: with _H0 and _H1 defined, clicks play H0, then H1, then H0 again.
			counter = 0;
			uiDialog.StartDialog(missionID + "_H" + counter);
			counter += 1;
		}
	}
}
