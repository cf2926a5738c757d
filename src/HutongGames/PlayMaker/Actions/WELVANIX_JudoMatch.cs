/*
 * Starts a judo match when the state is entered. It activates the match object, writes the hit
 * counts into the judo FSM's variables, hands the settings to the JudoManager, and then finishes.
 */
using HutongGames.Extensions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Level)]
    [Tooltip("Initiate a judo match")]
    public class WELVANIX_JudoMatch : FsmStateAction
    {
        public GameObject JudoPlaymaker;
        public JudoMatchSettings Match;

        public override void OnEnter()
        {
            Match.gameObject.SetActive(true);

            // The player needs one hit per challenge group, so three groups set tHitsNeeded to 3.
            // The opponent is set to need one hit.
            JudoPlaymaker.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("tHitsNeeded").Value = Match.challengeGroups.Count;
            JudoPlaymaker.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("opponentHitsNeeded").Value = 1;
            JudoPlaymaker.GetComponent<JudoManager>().judoMatchSettings = Match;
        
            base.OnEnter();
            Finish();
        }

    }



}
