/*
 * Runs one dialogue step for a speech-bubble puppet. OnEnter resolves the SpeechBubbleProducer,
 * builds an avatar action for the chosen PuppetStateType, logs the text ID, and hands the action
 * to the puppet. The avatar actions receive this object, and branching ones also receive
 * SendBranchChosen as a delegate. RegisterBubbleReadyToProgress finishes the action and raises a
 * finished event; SendBranchChosen raises an indexed event. Both fire only while this state is
 * active. If the state exits before Finish, OnExit deactivates the pending avatar action and
 * removes the puppet master's callbacks for this state, unless the app is quitting or a level is
 * loading.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Set Character Puppet State")]
    public class WELVANIX_Character_PuppetState_Set : FsmStateAction
    {
        /// <summary>
        /// When left null, the fixed event name "PuppetState_Finnished" is sent instead, so the FSM
        /// needs a transition with that exact name.
        /// </summary>
        public FsmEvent sendEvent;
        public PuppetStateType type;
        [TooltipAttribute("Use this instead of puppet to set it as a variable that only needs to be set in the start of the FSM")]
        [CheckForComponentAttribute(typeof(SpeechBubbleProducer))]
        public FsmGameObject puppetObject;
        /// <summary>
        /// Takes precedence over puppetObject. OnEnter writes the resolved component here, so after
        /// the first entry it is reused even if puppetObject later changes.
        /// </summary>
        public SpeechBubbleProducer puppet;
        [TooltipAttribute("Image shown before clicking - Only Used for Clickable Two Part - type")]
        public Texture2D preClickImage;
        [TooltipAttribute("Which sheet the text ID belongs to)")]
        public AppSettings.TextReferenceType textSheet;
        [TooltipAttribute("Image to be shown in speech bubble")]
        public Texture2D image;
        [TooltipAttribute("Should this bubble be shown with an arrow, bubbles or with none?")]
        public BubbleTailType bubbleTailType;
        public WELVANIXAnimationBaseObject bodyAnimations;
        public BodyAnimationSequenceElement[] uniqueAnims;
        public bool loopUniqueAnims;
        public SequentialFacialElement facialSequence;
        [TooltipAttribute("Adapt Bubble Tail To Animation")]
        public bool adaptBubbleTailToAnimation = false;
        public float preAudioWaitTime;
        public float minimumDuration;
        [TooltipAttribute("The bubble will remain extra x seconds after the state has finished, will override any value set in minimumDuration")]
        public float extraBubbleDuration;
        public string[] branchTexts;
        public string[] branchTextsIDs;
        public Texture2D[] branchIcons;
        /// <summary>
        /// Set in OnEnter and cleared by CleanUp. It is what OnExit deactivates when the state is
        /// left early.
        /// </summary>
        private AvatarAction initiatedAvarAction;
        public bool preventBlinking;
        [TooltipAttribute("This puppet wont look at talker")]
        public bool preventLookAtTalker;
        [TooltipAttribute("This puppet wont attract eyes")]
        public bool dontAttractEyes;
        public bool preventSkipBubble;
        [TooltipAttribute("Turn to look at T when talking")]
        public bool lookAtT;
        [TooltipAttribute("When true, finish will not be sent before animations are finnished")]
        public bool waitForAnimToFinish;
        [TooltipAttribute("Draw even if e.g. menu is open")]
        public bool allowDrawOverOverUI;
        [TooltipAttribute("Will adapt the minimum duration to the length of the audioClip, will override any set minimum duration")]
        public bool adaptMinimumDurationToSoundLength;
        [TooltipAttribute("Only Used for Clickable Two Part - type")]
        public string preClickText = string.Empty;
        [TooltipAttribute("ID - Only Used for Clickable Two Part - type")]
        public string preClickTextID = string.Empty;
        [TooltipAttribute("MainText")]
        public string text = string.Empty;
        [TooltipAttribute("Id to dynamically get Localized text from Database")]
        public string textID = string.Empty;
        public float bodyAnimationFadeLength = 0.2f;
        [TooltipAttribute("Higher priorities will mute lower ones")]
        public AudioPriority priority = AudioPriority.MID;
        public bool clearPriorBubbles = true;
        [TooltipAttribute("Adapt Bubble Tail To Animation PreClick")]
        public bool adaptBubbleTailToAnimationPreClick = true;
        public float postAudioWaitTime = 0.7f;
        public WELVANIX_Character_PuppetState_Set()
            : base()
        {
        }
        public override void OnEnter()
        {
            base.OnEnter();
            // The field itself is trimmed, so " A1 " becomes "A1" for the conversation log and for
            // every later entry.
            this.textID = this.textID.Trim();
            if (this.puppet == null)
            {
                if (this.puppetObject.Value != null)
                {
                    this.puppet = this.puppetObject.Value.GetComponent<SpeechBubbleProducer>();
                    if (this.puppet == null)
                    {
                        Debug.LogError("No puppet assigned to PuppetState_Set action: " + base.Name + "\nContinuing to next action.");
                        // With no puppet, the action finishes and raises its finished event at
                        // once, so the FSM moves on instead of waiting for a bubble.
                        this.RegisterBubbleReadyToProgress();
                        return;
                    }
                }
                else
                {
                    Debug.LogError("No puppet assigned to PuppetState_Set action: " + base.Name + "\nContinuing to next action.");
                    this.RegisterBubbleReadyToProgress();
                    return;
                }
            }
            // Each case builds a different avatar action class. Only BRANCHING gets the callback
            // that reports the chosen index.
            switch (this.type)
            {
            case PuppetStateType.CLICKABLE_TWO_PART:
                this.initiatedAvarAction = new AvatarAction_ClickBubbleWithPostMessage(this, this.puppet, this.adaptBubbleTailToAnimationPreClick, this.adaptBubbleTailToAnimation);
                break;
            case PuppetStateType.AUTO_PLAY:
                this.initiatedAvarAction = new AvatarAction_AutoActivate(this, this.puppet, this.adaptBubbleTailToAnimation);
                break;
            case PuppetStateType.BRANCHING:
                this.initiatedAvarAction = new AvatarAction_BranchDialogue(this, this.puppet, this.adaptBubbleTailToAnimation, new IntDelegate(this.SendBranchChosen));
                break;
            }
            // The turn to look at T is requested before the avatar action is handed over.
            if (this.lookAtT)
            {
                this.puppet.LookAtT();
            }
            // The text ID is logged on every entry with a puppet, regardless of type.
            AppMaster.Instance.conversationLog.Log(this.textSheet, this.textID);
            this.puppet.RequestAvatarAction(this.initiatedAvarAction);
        }
        public override void OnUpdate()
        {
            base.OnUpdate();
        }
        public override void OnExit()
        {
            base.OnExit();
            // Finished is already true when the bubble completed normally, so cleanup only happens
            // when the state is left early.
            if (!this.Finished)
            {
                // While the application quits, nothing is cleaned up. While a level loads, only a
                // log line is written.
                if (!PlayMakerFSM.ApplicationIsQuitting)
                {
                    if (!Application.isLoadingLevel)
                    {
                        this.CleanUp();
                        // Removal is keyed by this state, so callbacks registered by other states
                        // stay in place.
                        SceneController.Instance.PuppetMasterInstance.RemoveActivatedCallbacksForState(base.State);
                    }
                    else
                    {
                        Debug.Log("Was loading Remove callback canceled");
                    }
                }
            }
        }
        private void CleanUp()
        {
            if (this.initiatedAvarAction != null)
            {
                this.puppet.Deactivate(this.initiatedAvarAction);
            }
            // Clearing the field makes a second CleanUp call a no-op.
            this.initiatedAvarAction = null;
        }
        /// <summary>
        /// Finish comes before the event, so if the event makes the state exit, OnExit sees
        /// Finished set and skips the cleanup.
        /// </summary>
        public void RegisterBubbleReadyToProgress()
        {
            this.Finish();
            this.SendPuppetStateFinnishedEventToState();
        }
        private void SendPuppetStateFinnishedEventToState()
        {
            // The State.Active check drops callbacks that arrive after the state has already been
            // left.
            if (base.State.Active)
            {
                if (this.sendEvent != null)
                {
                    base.Fsm.Event(this.sendEvent);
                }
                else
                {
                    base.Fsm.Event("PuppetState_Finnished");
                }
            }
        }
        private void SendBranchChosen(int branchIndex)
        {
            if (base.State.Active)
            {
                // The event name carries the index; index 2 sends "PuppetState_BranchChosen_2".
                // Each branch needs a transition with its exact name.
                base.Fsm.Event("PuppetState_BranchChosen_" + branchIndex);
            }
        }
    }
}
