/*
 * Removes this FSM owner's damping requests from the audio controller for the chosen channel, then
 * finishes. Requests are keyed by base.Owner, so only what this owner registered through
 * WELVANIX_AddAudioDampener is affected.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Remove audio dampener if one is set.")]
    [NoteAttribute("NB! The requester of the dampening is the parent FSM, so undampening must be done from same GameObject that set it.")]
    public class WELVANIX_RemoveAudioDampener : FsmStateAction
    {
        public VolumeDampMode dampMode;
        public WELVANIX_RemoveAudioDampener()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            // ALL matches both checks and clears music and atmos. Any other mode value unregisters
            // nothing.
            if (this.dampMode == VolumeDampMode.MUSIC || this.dampMode == VolumeDampMode.ALL)
            {
                AppMaster.Instance.AudioControllerInstance.UnRegisterMusicDampingRequest(base.Owner);
            }
            if (this.dampMode == VolumeDampMode.ATMOS || this.dampMode == VolumeDampMode.ALL)
            {
                AppMaster.Instance.AudioControllerInstance.UnRegisterAtmosDampingRequest(base.Owner);
            }
            this.Finish();
        }
    }
}
