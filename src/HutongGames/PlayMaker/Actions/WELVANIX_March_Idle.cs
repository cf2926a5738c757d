/*
 * A PlayMaker action that calls MarchMove.DoIdleAnimation on entering its state and finishes in
 * the same frame.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Set the marchers to idle and smoke")]
	public class WELVANIX_March_Idle : FsmStateAction
	{
		
		public MarchMove MarchGame;
		
		public override void OnEnter ()
		{
			MarchGame.DoIdleAnimation ();
			Finish ();
		}
		
	}
}
