/*
 * Runs each enabled save call on AppProgressionManager in a fixed order: game progress,
 * collectibles, UI states, abilities, missions, then position. It finishes immediately. The flags
 * are independent, so any combination is allowed, including none.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	public class WELVANIX_SaveProgress : FsmStateAction
	{
		[Tooltip("Saves all progress for the current profile")]
		public FsmBool saveGameProgress;
		public FsmBool saveCollectibles;
		public FsmBool saveUIStates;
		public FsmBool saveAbilities;
		public FsmBool saveMissions;
		public FsmBool savePosition;
		
		public override void OnEnter()
		{
			if(saveGameProgress.Value)
			{
				AppProgressionManager.SaveGameProgress(true);
			}
			
			if(saveCollectibles.Value)
			{
				AppProgressionManager.SaveCollectibles();
			}
			
			if(saveUIStates.Value)
			{
				AppProgressionManager.SaveUiStates();
			}
			
			if(saveAbilities.Value)
			{
				AppProgressionManager.SaveAbilities();
			}
			
			if(saveMissions.Value)
			{
				AppProgressionManager.SaveMissions();
			}
			
			if(savePosition.Value)
			{
				AppProgressionManager.SavePosition();
			}
			
			Finish();
		}
	}
}
