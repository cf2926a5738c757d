/*
 * Marks the orienteering as over, stops the ClippingGameData clock and finishes. The clock's time
 * is then cast to float and saved through AppProgressionManager.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Stop orienteering")]
	public class WELVANIX_OrienteeringStop : FsmStateAction
	{
		public ClippingGameData ClippingData;
		
		public override void OnEnter ()
		{
						ClippingData.orienteeringOver = true;
						ClippingData.StopClock ();
						Finish ();
						// This still runs within OnEnter even though Finish has already been
						// called.
						AppProgressionManager.SaveOrienteeringTime ((float)ClippingData.time);
		}
		
}

}
