/*
 * One static BlockingObject is shared by every subclass of WELVANIX_Menu_BaseClass.
 * WELVANIX_Menu_BlockInteraction adds that instance to the scene controller's interaction blocks
 * and finishes. The same instance has to be removed again later.
 */
namespace HutongGames.PlayMaker.Actions
{

	public abstract class WELVANIX_Menu_BaseClass : FsmStateAction
	{
		protected static BlockingObject menuInteractionPrevention = new BlockingObject("Menu Blocking Interaction");


	}

	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Block T and Puppet interaction while showing menu - remember to remove block later")]
	public class WELVANIX_Menu_BlockInteraction : WELVANIX_Menu_BaseClass
	{
		
		public override void Reset ()
		{
		}
		
		public override void OnEnter ()
		{
			SceneController.Instance.BlockSceneInteraction (menuInteractionPrevention); 
			Finish ();
		}
		
	}
}
