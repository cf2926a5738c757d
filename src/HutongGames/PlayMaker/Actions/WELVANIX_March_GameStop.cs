/*
 * A PlayMaker action that calls MarchMove.StopMarch on entering its state and finishes in the same
 * frame.
 */
namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Stop marching")]
	public class WELVANIX_March_GameStop : FsmStateAction
	{
		
		public MarchMove MarchGame;
		
		public override void OnEnter ()
		{
			MarchGame.StopMarch ();
			Finish ();
		}
		
	}
}
