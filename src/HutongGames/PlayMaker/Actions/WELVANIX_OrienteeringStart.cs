namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Start orienteering")]
	public class WELVANIX_OrienteeringStart : FsmStateAction
	{
		public ClippingGameData ClippingData;
	
		public override void OnEnter ()
		{
			// This starts the course clock and finishes at once. WELVANIX_OrienteeringStop ends it.
			ClippingData.StartClock ();
			Finish ();
			
		}
		

}
}
