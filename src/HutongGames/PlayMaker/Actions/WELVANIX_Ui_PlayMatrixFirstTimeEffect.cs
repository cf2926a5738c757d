namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Play matrix first time effect - will only work if matrix is open
	/// </summary>
	[Tooltip("Play matrix first time effect - will only work if matrix is open")]
	public class WELVANIX_Ui_PlayMatrixFirstTimeEffect : FsmStateAction
	{
		public override void OnEnter()
		{
            // Has no null checks, so the matrix view must already be open.
            SceneController.Instance.uiMenu.matrixView.matrixDrag.MatrixFirstTime();

			Finish();
		}
	}
}
