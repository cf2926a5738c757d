/*
 * Registers a volume-damping request with the app's audio controller when the state is entered,
 * then finishes at once. OnEnter picks the damping amount, chooses between the dialogue and the
 * general registration call, and passes the FSM's owner as the requester key.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Turn down the audio until we remove the dampener again.")]
    [NoteAttribute("NB! The requester of the dampening is the parent FSM, so undampening must be done from same GameObject.")]
    public class WELVANIX_AddAudioDampener : FsmStateAction
    {
        /// <summary>
        /// Used as the damping amount in every case except MUSIC mode with UseAppSettingsForMusic
        /// on.
        /// </summary>
        [HasFloatSliderAttribute(0, 1)]
        public FsmFloat dampFactor;
        public VolumeDampMode dampMode;
        [TooltipAttribute("Tick this if we're dampening for dialogues.")]
        public FsmBool IsDialogue = (FsmBool)true;
        public FsmBool UseAppSettingsForMusic = (FsmBool)true;
        public WELVANIX_AddAudioDampener()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            float damp;
            // In MUSIC mode with the flag on, the app-wide dialogueMusicDampening value replaces
            // dampFactor. ATMOS, ALL, or MUSIC with the flag off all use dampFactor.
            if (this.dampMode == VolumeDampMode.MUSIC && this.UseAppSettingsForMusic.Value)
            {
                damp = AppMaster.Instance.settings.dialogueMusicDampening;
            }
            else
            {
                damp = this.dampFactor.Value;
            }
            // base.Owner is the key that WELVANIX_RemoveAudioDampener later unregisters by.
            if (this.IsDialogue.Value)
            {
                AppMaster.Instance.AudioControllerInstance.RegisterDialogueDampingRequest(this.dampMode, base.Owner, damp);
            }
            else
            {
                AppMaster.Instance.AudioControllerInstance.RegisterDampingRequest(this.dampMode, base.Owner, damp);
            }
            this.Finish();
        }
    }
}
