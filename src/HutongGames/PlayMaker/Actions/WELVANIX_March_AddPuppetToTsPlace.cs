/*
 * A PlayMaker action that, on entering its state, passes the puppet's transform to
 * MarchMove.AttachPuppetToTPlace and then finishes in the same frame.
 */
namespace HutongGames.PlayMaker.Actions
{	
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Add a puppet to the marching game, Ts place")]
	public class WELVANIX_March_AddPuppetToTsPlace : FsmStateAction 
	{
		
		public MarchMove MarchGame;

		public PuppetController Puppet;
		
		public override void OnEnter ()
		{
			MarchGame.AttachPuppetToTPlace (Puppet.transform);			
			Finish ();
		}
		
	}
}
