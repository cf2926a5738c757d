namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Use to enable/disable encrypted collectable hints
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Use to enable/disable encrypted collectable hints")]
	public class WELVANIX_Ui_EncryptionHint : FsmStateAction
	{
        /// <summary>
        /// Should the encryption hint text be shown in the collectable and the quadrant field animate in the matrix?
        /// </summary>
		[Tooltip("Should the encryption hint text be shown in the collectable and the quadrant field animate in the matrix?")]
        public FsmBool showHints;

		public override void OnEnter()
		{
            // Stored on SceneController rather than on the menu, so the setting is kept even when
            // no uiMenu exists.
            SceneController.Instance.ShowEncryptionHints = showHints.Value;

            Finish();
		}
	}
}
