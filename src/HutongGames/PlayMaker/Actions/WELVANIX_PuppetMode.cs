using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	/// <summary>
	/// ACTION: Enter Puppet Mode - disable controls and unfold T, but let camera remain controllable.
	/// </summary>
	[ActionCategory (ActionCategory.Controllers)]
	[Tooltip ("Enter Puppet Mode - disable controls and unfold T, but let camera remain controllable.")]
	public class WELVANIX_PuppetMode_Enter : WELVANIX_PuppetMode_BaseClass {
		
		[RequiredField]
		public FsmBool enableSkip = true;

		[RequiredField]
		public FsmBool closeMenu = true;
		
		[RequiredField]
		public FsmBool blockSceneInteraction = true;

		[RequiredField]
		public FsmBool hideMenu = true;

		[RequiredField]
		public FsmBool showBars = true;

		public override void OnEnter() {
			SceneController sC = SceneController.Instance;
			// Enter puppet mode first so the menu and border calls act on the puppet state.
			sC.EnterIntoPuppetScene(this, enableSkip.Value, closeMenu.Value);
			if (hideMenu.Value)
			{
				sC.uiMenu.HideAllMenu(hideMenu.Value, true, true);
			}
			sC.uiMenu.ShowBlackBorders(showBars.Value, true);
			if (blockSceneInteraction.Value) {
				// The shared static blocker is used so WELVANIX_PuppetMode_Exit can remove the same
				// block.
				sC.BlockSceneInteraction(puppetSceneInteractionPrevention);
			}
			Finish();
		}
	}
	
	[ActionCategory (ActionCategory.Controllers)]
	[Tooltip ("Enter Puppet Mode - disable controls and unfold T, but let camera remain controllable.")]
	public class WELVANIX_PuppetMode_EnterOnBubbleActivated : WELVANIX_PuppetMode_BaseClass {
		[RequiredField]
		public FsmBool enableSkip = true;
		[RequiredField]
		public FsmBool closeMenu = true;
		[RequiredField]
		public FsmBool blockSceneInteraction = true;
		[RequiredField]
		public FsmBool hideMenu = true;
		[RequiredField]
		public FsmBool showBars = true;
				
		//! Holding the scene-controller object so we can cashe it if the onClick-calback happens while the state is not entered anymore:
		SceneController sC;
		public override void OnEnter() {
			sC = SceneController.Instance;
			// Entering puppet mode is deferred until a bubble is activated in this state; the
			// action stays unfinished until then.
			sC.PuppetMasterInstance.RegisterOnBubbleActivatedCallback(base.State, RegisterBubbleActivatedInState);
		}

		//! Callback ensuring that a bubble has actually been activated
		void RegisterBubbleActivatedInState() {
			//! Remove the other clear to let the PuppetMaster-Part handle things to ensure proper bubble visuals
			sC.PuppetMasterInstance.RemoveActivatedCallbacksForState(base.State);
			//! Actually enter puppet mode (somewhat redundant as the PuppetMaster already does this, but hey, is also programmable in PM)
			sC.EnterIntoPuppetScene(this, enableSkip.Value, closeMenu.Value);
			//! Hide the menus
			sC.uiMenu.HideAllMenu(hideMenu.Value, true, true);
			//! Enable black bars potentially
			sC.uiMenu.ShowBlackBorders(showBars.Value, true);
			//! Optionally, block scene-interactions (relevant when called from levels in which puppet mode is used potentially)
			if (blockSceneInteraction.Value) {
				sC.BlockSceneInteraction(puppetSceneInteractionPrevention);
			}
			Finish();
		}

		//! Always seems to be called - doesn'T hurt though, as the callback should have bene called by then:
		public override void OnExit() {
			base.OnExit();
			//! Clear possible callbacks pending in the scene - but not if we simply were interrupted by level transition:
			if(!Finished && !PlayMakerFSM.ApplicationIsQuitting && !Application.isLoadingLevel){
				sC.PuppetMasterInstance.RemoveActivatedCallbacksForState(base.State);
			}
		}
	}
	
	/// <summary>
	/// ACTION: Exits Puppet Mode
	/// </summary>
	[ActionCategory (ActionCategory.Controllers)]
	[Tooltip ("Exits Puppet Mode")]
	public class WELVANIX_PuppetMode_Exit : WELVANIX_PuppetMode_BaseClass {		
		public override void OnEnter() {
			SceneController sC = SceneController.Instance;
			sC.ExitFromPuppetScene();
			if (sC.uiMenu != null)
			{
				sC.uiMenu.HideAllMenu(false, false , true);
				sC.uiMenu.ShowBlackBorders(false, true);
			}
			// Removed unconditionally, even if the enter action did not block interaction.
			sC.RemoveSceneInteractionBlock(puppetSceneInteractionPrevention);
			Finish();
		}
	}
	
	
	/// <summary>
	/// ACTION: Finnishes whenever a puppet-T bubble is activated/clicked
	/// </summary>
	[ActionCategory (ActionCategory.Controllers)]
	[Tooltip ("Finnishes whenever a puppet-T bubble is activated/clicked")]
	public class WELVANIX_Puppet_FinnishWhenBubbleActivated : WELVANIX_PuppetMode_BaseClass {	
		/// <summary>
		/// Sent each time the next puppet bubble is shown; the state waits until then.
		/// </summary>
		public FsmEvent finishEvent;
		//! Pending callbacks will be cleared anyway upon adding on puppet exit:
		
		public override void OnEnter() {
			//! When  this callback fires exit this state
			SceneController.Instance.PuppetMasterInstance.RegisterCallbackForNextPuppetBubbleShown(RegisterBubbleShownInState);
		}
		
		//! Return to the specified state
		void RegisterBubbleShownInState() {
			Fsm.Event(finishEvent);
			Finish();
		}
	}
	
	
	/// <summary>
	/// Abstract base class for puppet actions offering a prevention consistency
	/// </summary>
	public abstract class WELVANIX_PuppetMode_BaseClass : FsmStateAction {		
		/// <summary>
		/// One static instance shared by all puppet actions, so block and unblock always refer to
		/// the same object.
		/// </summary>
		protected static BlockingObject puppetSceneInteractionPrevention = new BlockingObject("Menu Blocking Interaction");
	}
}
