/*
 * Tests whether the collection goal described by a StorySet asset has been met, using AppMaster's
 * records of found items, and sends trueEvent or falseEvent. With everyFrame off, the check runs
 * once on entry. With it on, the check runs from OnUpdate each frame, sending falseEvent every
 * failing frame until it succeeds. Only success finishes the action, so in single-check mode a
 * failed check leaves the action running unless falseEvent leads out of the state.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class WELVANIX_StorySetComplete : FsmStateAction
    {
        [RequiredField]
        public FsmObject storySet; // must be of type StorySet

        public FsmBool everyFrame;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        /// <summary>
        /// Cached in OnEnter; Check and OnUpdate rely on them, and OnEnter runs before any update.
        /// </summary>
        StorySet ss;
        AppMaster aM;

        public override void OnEnter ()
        {
            // A wrong type logs a warning and finishes without sending either event.
            if ( !( storySet.Value is StorySet ) )
            {
                Debug.LogWarning ( "Object is not of type StorySet!" );
                Finish ();
                return;
            }
            ss = storySet.Value as StorySet;
            aM = AppMaster.Instance;

            if ( !everyFrame.Value )
                Check ();
        }

        public override void OnUpdate ()
        {
            // The FSM variable is re-checked each frame because it can change while the state
            // runs, but ss keeps the value cached on entry.
            if ( !( storySet.Value is StorySet ) )
            {
                Debug.LogWarning ( "Object is not of type StorySet!" );
                Finish ();
                return;
            }
            if ( everyFrame.Value )
                Check ();
        }

        void Check ()
        {
            bool success = false;

            switch ( ss.storySetType )
            {
                // Compares the number of found ferrite core names with the set's total; for
                // example, 5 found against a total of 5 succeeds.
                case StorySetType.FERRITCORES:
                    {
                        if ( aM.FerriteCoresFoundNames.Count >= ss.totalFerritCores )
                            success = true;
                    }
                    break;
                case StorySetType.NORMAL:
                    {
                        // Counts how many of the set's collectables appear in collectablesFound.
                        // An empty list gives 0 >= 0 and succeeds at once.
                        int foundCollectables = 0;
                        foreach ( Collectable c in ss.collectables )
                        {
                            if ( aM.collectablesFound.Contains ( c ) )
                                foundCollectables++;
                        }
                        if ( foundCollectables >= ss.collectables.Count )
                            success = true;
                    }
                    break;
                case StorySetType.TOTAL:
                    {
                        // Sums all three found lists, for example 10 collectables + 2 owls + 3
                        // cores = 15, and compares the sum with the section's total collectable
                        // count.
                        if ( aM.collectablesFound.Count + aM.RedOwlsFoundNames.Count + aM.FerriteCoresFoundNames.Count >= aM.eSectionData.totalNumberOfCollectables )
                            success = true;
                    }
                    break;
                case StorySetType.REDOWLS:
                    {
                        // Compares found owl names with the section-wide owl total from
                        // eSectionData, not with a value stored on the StorySet.
                        if ( aM.RedOwlsFoundNames.Count >= aM.eSectionData.GetTotalRedOwls () )
                            success = true;
                    }
                    break;
                // Any other type leaves success false, so falseEvent is sent.
                default:
                    break;
            }

            if ( success )
            {
                Fsm.Event ( trueEvent );
                Finish ();
            }
            else
            {
                Fsm.Event ( falseEvent );
            }
        }


        #region ErrorCheck

        public override string ErrorCheck ()
        {
            // A null value is not reported here; only an object of the wrong type produces an
            // error.
            if ( storySet.Value != null && !( storySet.Value is StorySet ) )
            {
                return "Object must be of type 'StorySet'!";
            }
            return null;
        }

        #endregion
    }
}
