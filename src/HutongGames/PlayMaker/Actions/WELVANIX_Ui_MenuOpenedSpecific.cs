/*
 * Registers this FSM and an event name with the scene's uiMenu, in the menu bar's send-back lists
 * keyed by a StorySet or Collectable. OnEnter creates the list for a new key and adds an
 * FSMBundle. If the same FSM and event name are already listed, it skips the add. The action
 * finishes itself only when objectToCheck is neither type; otherwise it stays active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// waits for the menu to open and then sends an event
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("waits for the menu to open and then sends an event")]
	public class WELVANIX_Ui_MenuOpenedSpecific : FsmStateAction
	{
        /// <summary>
        /// Stored as a plain event name inside the FSMBundle. Two registrations count as the same
        /// only when both this name and the FSM match.
        /// </summary>
        [Tooltip("Use if you want a specific event to be send when the menu is opened, otherwise it will just send the FINISHED event")]
        public string finishEvent;

        [Tooltip("Should be either a storySet or collectable")]
        public FsmObject objectToCheck;

        private MenuBar mBar;

		public override void OnEnter()
        {
            mBar = SceneController.Instance.uiMenu;

            if(mBar == null)
            {
                // With no uiMenu, nothing is registered, and the action neither sends an event nor
                // finishes.
                return;
            }

            // The owning PlayMakerFSM component of this FSM is registered.
            FSMBundle bundle = new FSMBundle(Fsm.Owner as PlayMakerFSM, finishEvent);

            if(objectToCheck.Value is StorySet)
            {
                StorySet set = (StorySet)objectToCheck.Value;
                // Example: entering the state twice for the same StorySet adds one bundle the
                // first time and returns early the second, leaving the list with one entry.
                if(!mBar.fsmSendbackStorySet.ContainsKey(set))
                {

                    mBar.fsmSendbackStorySet.Add(set, new List<FSMBundle>());
                }
                else
                {
                    foreach(FSMBundle fss in mBar.fsmSendbackStorySet[set])
                    {
                        if(fss.fsm == bundle.fsm && fss.eventToSend == bundle.eventToSend)
                        {
                            return;
                        }
                    }
                }

                mBar.fsmSendbackStorySet[set].Add(bundle);
            }
            else if(objectToCheck.Value is Collectable)
            {
                Collectable col = (Collectable)objectToCheck.Value;
                if (!mBar.fsmSendbackCollectable.ContainsKey(col))
                {

                    mBar.fsmSendbackCollectable.Add(col, new List<FSMBundle>());
                }
                else
                {
                    foreach (FSMBundle fss in mBar.fsmSendbackCollectable[col])
                    {
                        if (fss.fsm == bundle.fsm && fss.eventToSend == bundle.eventToSend)
                        {
                            return;
                        }
                    }
                }

                mBar.fsmSendbackCollectable[col].Add(bundle);
            }
            else
            {
                Debug.LogWarning("Object is not of type Collectable or StorySet!");

                Finish();
                return;
            }
        }

        public override string ErrorCheck()
        {
            // An unset object passes this check; at run time it lands in the warning branch and
            // finishes.
            if (objectToCheck.Value != null && !(objectToCheck.Value is Collectable) &&
                !(objectToCheck.Value is StorySet))
            {
                return "Object must be of type 'Collectable'!";
            }

            return null;
        }
	}
}
