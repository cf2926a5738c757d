/*
 * Fills the game-wide progress counters as "found/total" for matrix elements, other collectables,
 * ferrite cores and red owls. The matrix and ferrite totals are fixed numbers, and the other
 * totals come from the section data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProgressTotal : MonoBehaviour
{
	public Text matrixCounter;
	public Text eSectionCounter;
	public Text ferritCounter;
	public Text redOwlCounter;

	private AppMaster aM;
	private AppSettings aS;
	private SceneController sC;

	public void BuildTotalProgress()
	{
		aM = AppMaster.Instance;
		aS = aM.settings;
		sC = SceneController.Instance;

		//make a progress counter with texts that change when a new collectable is found
		if (matrixCounter != null && eSectionCounter != null && ferritCounter != null && redOwlCounter != null)
		{
			int matrixTotal = 54;
			int ferriteTotal = 256;
			int redOwlTotal = aM.eSectionData.GetTotalRedOwls ();
			// The other-collectables total is what remains of the overall total after the matrix,
			// ferrite and red owl totals.
			int eSectionTotal = aM.eSectionData.totalNumberOfCollectables - matrixTotal - ferriteTotal - redOwlTotal;

			//matrix
			int matrixFound = 0;
			foreach (LevelData l in aM.eSectionData.levelDataList)
			{
				foreach (Collectable c in l.matrixElements)
				{
					if (aM.collectablesFound.Contains (c))
						matrixFound++;
				}
			}
			matrixCounter.text = matrixFound + "/" + matrixTotal;

			//eSection
			eSectionCounter.text = (aM.collectablesFound.Count - matrixFound) + "/" + eSectionTotal;

			//ferrit cores
			ferritCounter.text = aM.FerriteCoresFoundNames.Count + "/" + ferriteTotal;

			//red Owls
			redOwlCounter.text = aM.RedOwlsFoundNames.Count + "/" + redOwlTotal;
		}
	}
}
