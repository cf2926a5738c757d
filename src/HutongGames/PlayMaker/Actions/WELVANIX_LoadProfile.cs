/*
 * Resumes the most recently loaded save profile when one exists: it makes that id the current
 * profile index and starts a game load; otherwise it sends noActiveProfilesEvent.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Application)]
	[Tooltip("Loads the active profile if there is any, else it loads the fallback scene")]
	public class WELVANIX_LoadProfile : FsmStateAction
	{
		public FsmEvent noActiveProfilesEvent;

		public WELVANIX_LoadProfile()
		{
		}

		public override void OnEnter()
		{
            // Both checks must pass: some saved profile must exist, and the latest loaded id must
            // still match a stored profile.
            if (AppProgressionManager.HasSavedProfile() && AppProgressionManager.HasProfileWithIndex(
                    AppProgressionManager.GetLatestLoadedProfileId()))
            {
                int id = AppProgressionManager.GetLatestLoadedProfileId();
                AppProgressionManager.CurrentProfileIndex = id;
                AppProgressionManager.InitializeGameLoad();
            }
            else
            {

                base.Fsm.Event(noActiveProfilesEvent);
            }
					
			Finish();
		}
	}
}
