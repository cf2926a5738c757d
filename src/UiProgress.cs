/*
 * Fills one level's progress counters as "found/total" text for matrix elements, other
 * collectables, ferrit cores and red owls, using AppMaster's found-item records. The counters are
 * filled only when all five text fields are assigned. The effect object always ends up hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProgress : MonoBehaviour {

	public Text progressTitle;
	public Text matrixCounter;
	public Text eSectionCounter;
	public Text ferritCounter;
	public Text redOwlCounter;

	public GameObject effect;

	private AppMaster aM;
	private AppSettings aS;
	private SceneController sC;

	public void BuildLevelProgress(int level)
	{
		aM = AppMaster.Instance;
		aS = aM.settings;
		sC = SceneController.Instance;

		//make a progress counter with texts that change when a new collectable is found in the specified level
		if (progressTitle != null && matrixCounter != null && eSectionCounter != null && ferritCounter != null && redOwlCounter != null)
		{
			progressTitle.text = aS.menuTextDatabase.GetData("Map_ProgressTitle", aM.Language);

			// Each level is counted as having 9 matrix elements; the other collectables are the
			// level's collectable count minus these.
			int matCollsForLevel = 9;
			int otherCollsForLevel = aM.eSectionData.GetCollectablesForLevel (level).Count - matCollsForLevel;
			int ferritsForLevel = aM.eSectionData.levelDataList [level].ferritCores;

			//matrix
			int matLevelFound = 0;
			foreach (Collectable c in aM.eSectionData.levelDataList[level].matrixElements)
			{
				if (aM.collectablesFound.Contains (c))
					matLevelFound++;
			}
			matrixCounter.text = matLevelFound + "/" + matCollsForLevel;

			//eSection
			int eSectionLevelFound = aM.collectablesFoundInLevels.ContainsKey (level) ? aM.collectablesFoundInLevels [level] - matLevelFound : 0;
			eSectionCounter.text = eSectionLevelFound + "/" + otherCollsForLevel;

			//ferrit cores
			int fcLevelFound = aM.ferritCoresFoundInLevels.ContainsKey (level) ? aM.ferritCoresFoundInLevels [level] : 0;
			ferritCounter.text = fcLevelFound + "/" + ferritsForLevel;

			//red Owls
			int rOLevelFound = aM.redOwlsFoundInLevels.ContainsKey (level) ? aM.redOwlsFoundInLevels [level] : 0;
			redOwlCounter.text = rOLevelFound + "/" + aM.eSectionData.levelDataList[level].redOwls;
		}

		// The effect is hidden even when the counters are unassigned; ToggleEffect shows it again.
		effect.SetActive (false);
	}

	public void ToggleEffect(bool show)
	{
		effect.SetActive (show);
	}
}
