namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Remove the Menu-block preventing Scene interaction")]
	public class WELVANIX_Menu_RemoveBlock : WELVANIX_Menu_BaseClass
	{
		
		public override void Reset ()
		{
		}
		
		public override void OnEnter ()
		{
			// This must pass the same shared block instance that WELVANIX_Menu_BlockInteraction added.
			SceneController.Instance.RemoveSceneInteractionBlock (menuInteractionPrevention); 
			Finish ();
		}
		
	}
}
