/*
 * Central registry for PuppetMaster's scene-wide state: which FSM is running a cutscene and which
 * FSM may be skipped, look-at targets registered by FSMs, the speech bubble producers on screen,
 * and callbacks fired when a bubble appears. Look-at requests are queued with
 * RegisterEyesLookatTarget and resolved newest-first by GetLatestNearLookatTarget. This pass also
 * prunes stale requests about every ten frames. Bubble callbacks come in two kinds. Per-state
 * callbacks persist until removed, while "any next bubble" callbacks run once and are cleared.
 * Bubble placement depends on the order in which producers registered.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

public class PuppetMaster
{
    /// <summary>
    /// Non-null while a cutscene or puppet scene runs; IsInCutScene reads only this field, not the
    /// skippable one.
    /// </summary>
    private Fsm currentCutOrPuppetScene;
    /// <summary>
    /// Holds the last Time.frameCount / 10 bucket in which stale look-at requests were pruned.
    /// </summary>
    private int lastLookatCleanoutCount = 0;

    private Fsm activeSkipableCutScene;
    /// <summary>
    /// Order matters: producers earlier in this list claim screen space first in
    /// GetNotificationPosForPuppet.
    /// </summary>
    private List<SpeechBubbleProducer> speechBubbleProducers = new List<SpeechBubbleProducer>();
    private Dictionary<FsmState, HashSet<Action>> onBubbleShownForState = new Dictionary<FsmState, HashSet<Action>>();
    private HashSet<Action> callbacksForAnyNextPuppetBubbleShown = new HashSet<Action>();

    #region LookAtTargets
    /// <summary>
    /// New requests are appended, and the lookup scans from the end, so the most recently
    /// registered valid request wins.
    /// </summary>
    private List<LookAtRequest> lookAtRequests = new List<LookAtRequest>();
    private HashSet<Fsm> lookatSuspendedInFSMs = new HashSet<Fsm>();
    #endregion


    public bool IsInCutScene
    {
        get
        {
            return currentCutOrPuppetScene != null;
        }
    }

    public void RegisterEyesLookatTarget(Transform t, Fsm f,  bool ignoreMaxDistance = false )
    {
        lookAtRequests.Add( new LookAtRequest(f, t, ignoreMaxDistance) );
    }

    /// <summary>
    /// The set holds each FSM once, so a single enable lifts any number of earlier suspends.
    /// </summary>
    public void SuspendOrReenableLookatInFSM(Fsm f, bool enable)
    {
        if( enable )
        {
            if( lookatSuspendedInFSMs.Contains(f) )
            {
                lookatSuspendedInFSMs.Remove(f);
            }
        }
        else
        {
            lookatSuspendedInFSMs.Add(f);
        }

    }

    public void LogLists()
    {
    }

    public Transform GetLatestNearLookatTarget(Transform closeToTrans, float lookatMaxDistanceSquared)
    {
        // Integer division groups frames into buckets of ten, for example frames 40 to 49 all give
        // 4. Pruning runs at most once per bucket.
        int frCo = Time.frameCount / 10;

        if( lastLookatCleanoutCount != frCo)
        {
            lastLookatCleanoutCount = frCo;
            //checks if the fsm requests are active or if the gameobject is deactivated - then no lookat request should be handled.
            lookAtRequests.RemoveAll(CheckIfFSMInRequestIsFinished);
        }

        // Walking downward means removing index i leaves the indices still to visit unchanged.
        for( int i = lookAtRequests.Count-1; i >= 0; --i)
        {
            LookAtRequest req = lookAtRequests[i];
            if(req.lookAtTrans == null)
            {
                // Handles targets destroyed since the last pruning pass.
                lookAtRequests.Remove(req);
                continue;
            }
            else if(req.lookAtTrans == closeToTrans || lookatSuspendedInFSMs.Contains(req.fsm))
            {
                continue;
            }

            // Squared distance is compared against the squared limit the caller passes, so no
            // square root is needed.
            float d = (req.lookAtTrans.position - closeToTrans.position).sqrMagnitude;
            if( d < lookatMaxDistanceSquared  || req.ignoreMaxDistance)
            {
                return req.lookAtTrans;
            }
        }

        return null;
    }
    #region PuppetcontrollerShowing
    #endregion
    #region CallbacksForCuscene/CallBackForPuppet
    public Fsm ActiveSkipableCutOrPuppetSceneFsm
    {
        get
        {
            return this.activeSkipableCutScene;
        }

        set
        {
            // Only a non-null to non-null replacement warns; clearing with null is always silent.
            if(ActiveSkipableCutOrPuppetSceneFsm != null && value != null)
            {
                Debug.LogWarning("Trying to set new active cutscene before old one is De-registered.");
            }
            this.activeSkipableCutScene = value;
        }
    }

    public void UpdateCurrentCutOrPuppetScene(FsmStateAction fsmAction, bool enableSkip)
    {
        if(enableSkip)
        {
            // The skippable FSM is set only when skipping is requested, but the current cutscene
            // FSM is overwritten every call.
            this.ActiveSkipableCutOrPuppetSceneFsm = fsmAction.Fsm;
        }

        this.currentCutOrPuppetScene = fsmAction.Fsm;
    }

    public void ClearCurrentCutOrPuppetScene()
    {
        this.currentCutOrPuppetScene = null;
        this.ActiveSkipableCutOrPuppetSceneFsm = null;
    }

    public void RegisterOnBubbleActivatedCallback(FsmState state, Action a)
    {
        // The HashSet ignores a second registration of the same delegate for a state.
        if (!onBubbleShownForState.ContainsKey(state))
        {
            onBubbleShownForState[state] = new HashSet<Action>() { a };
        }
        else
        {
            onBubbleShownForState[state].Add(a);
        }
    }

    public void RemoveActivatedCallbacksForState(FsmState state)
    {
        if(onBubbleShownForState.ContainsKey(state))
        {
            onBubbleShownForState.Remove(state);
        }
    }

    /// <summary>
    /// Per-state callbacks stay registered after running, while the one-shot list is emptied after
    /// every bubble. A callback that adds to or removes from these collections while they are
    /// enumerated makes the enumeration throw.
    /// </summary>
    public void  RegisterBubbleShownInState(FsmState fS)
    {
        if(onBubbleShownForState.ContainsKey(fS))
        {
            foreach(Action act in onBubbleShownForState[fS])
            {
                act();
            }
        }

        foreach(Action act in callbacksForAnyNextPuppetBubbleShown)
        {
            if(act != null)
            {
                act();
            }
        }
        callbacksForAnyNextPuppetBubbleShown.Clear();
    }
    #endregion

    public void RegisterPuppetControllerShowing(SpeechBubbleProducer pC)
    {
        // Removing first moves an already registered producer to the end of the list instead of
        // duplicating it.
        speechBubbleProducers.Remove(pC);
        speechBubbleProducers.Add(pC);
    }

    public void RemovePuppetControllerShowing(SpeechBubbleProducer pC)
    {
        if(speechBubbleProducers.Contains(pC))
        {
            speechBubbleProducers.Remove(pC);
        }
    }

    public void ClearAllIfInactive()
    {
        // If any producer still has an enabled action, nothing is cleared.
        foreach(SpeechBubbleProducer prodCon in speechBubbleProducers)
        {
            if(!prodCon.AllActionsDisabled())
            {
                return;
            }
        }

        // The loop iterates over a copy, so the list may change during UnregisterBubbleProducer
        // without breaking it.
        foreach(SpeechBubbleProducer prod in speechBubbleProducers.ToArray())
        {
            prod.UnregisterBubbleProducer();
        }
    }

    public Vector2 GetNotificationPosForPuppet(SpeechBubbleProducer pC, Vector2 rectSize, float xOffSet)
    {
        SceneController sC = SceneController.Instance;
        AppMaster aM = AppMaster.Instance;

        // Fallback focal point used when at most one producer is registered; its y is overwritten
        // below anyway.
        Vector2 focavePoint = new Vector3(1024f, 768f, 0f);

        List<Rect> alreadyOccupiedSpace = new List<Rect>();

        // With several producers, the focal point is the average of all their GUI positions. Rects
        // are collected only from producers listed before pC; pC itself is excluded because the
        // flag turns true on it.
        if(speechBubbleProducers.Count > 1)
        {
            focavePoint = Vector2.zero;
            bool foundAllPointsBeforeProdCon = false;
            foreach(SpeechBubbleProducer sBP in speechBubbleProducers)
            {
                focavePoint += (Vector2)sC.GUIMan.GetScaledGUICoordForWorldPos(sBP.NotificationPos);

                foundAllPointsBeforeProdCon = foundAllPointsBeforeProdCon || sBP == pC;
                if(!foundAllPointsBeforeProdCon)
                {
                    alreadyOccupiedSpace.Add(sBP.LastDrawnRect);
                }
            }
            focavePoint /= speechBubbleProducers.Count;
        }
        // The focal point is moved down to the screen height in scaled GUI units, so bubbles are
        // pushed away from a point on that line.
        focavePoint.y = Screen.height * AppMaster.Instance.GUIScaleReciproc.y;

        Vector2 sPPos = sC.GUIMan.GetScaledGUICoordForWorldPos(pC.NotificationPos);

        // The unit direction from focal point to speaker is scaled to GUI units and lengthened by
        // speechBubbleDist.
        Vector2 dir = sPPos - focavePoint;
        dir.Normalize();
        dir.Scale(AppMaster.Instance.GUIScaleReciproc);
        dir *= aM.settings.speechBubbleDist;

        Vector2 notPos =  sPPos + dir + new Vector2(xOffSet, 0f);

        Rect tempRect = new Rect(0f,0f, rectSize.x, rectSize.y);
        tempRect.center = notPos;

        // Each earlier rect is checked once in list order. An overlap shifts the bubble sideways
        // to the side its centre lies on, just until the edges touch. For example, with r spanning
        // x 100 to 200 and the bubble 150 to 210 (centre 180), moveBy is 200 - 150 = 50, giving
        // 200 to 260.
        foreach(Rect r in alreadyOccupiedSpace)
        {
            if(r.Overlaps(tempRect))
            {
                bool goRight = tempRect.center.x - r.center.x > 0f;
                float moveBy = goRight? r.xMax - tempRect.xMin : r.xMin - tempRect.xMax;
                tempRect.center += new Vector2(moveBy, 0f);
            }
        }

        return tempRect.center;
    }

    public void RegisterCallbackForNextPuppetBubbleShown(Action a)
    {
        callbacksForAnyNextPuppetBubbleShown.Add(a);
    }
    public void RemoveCallbackForNextPuppetBubbleShown(Action a)
    {
        if(callbacksForAnyNextPuppetBubbleShown.Contains(a))
        {
            callbacksForAnyNextPuppetBubbleShown.Remove(a);
        }
    }

    /********************************************************
     HELPER
     ********************************************************/

    //helps to determine if the lookatrequest in the registered fsm is still valid.
    private bool CheckIfFSMInRequestIsFinished(LookAtRequest lAR)
    {
        FsmState currentState = lAR.fsm.ActiveState;

        return currentState == null || currentState.ActiveActions.Count == 0 || lAR.lookAtTrans == null || !lAR.lookAtTrans.gameObject.activeInHierarchy;
    }
    private class LookAtRequest
    {
        public Fsm fsm;
        public Transform lookAtTrans;
        public bool ignoreMaxDistance;

        public LookAtRequest(Fsm f, Transform t, bool ignoreMaxDist)
        {
            fsm = f;
            lookAtTrans = t;
            ignoreMaxDistance = ignoreMaxDist;
        }
    }
}
