/*
 * A PlayMaker action that, on entering its state, passes the puppet's transform to
 * MarchMove.DetachPuppet and then finishes in the same frame.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Detach a puppet from the marching minigame")]
	public class WELVANIX_March_DetachPuppet : FsmStateAction
	{
		
		public MarchMove MarchGame;

		public PuppetController Puppet;
		
		public override void OnEnter ()
		{
			MarchGame.DetachPuppet (Puppet.transform);			
			Finish ();
		}
		
	}
}
