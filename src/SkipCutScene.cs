/*
 * Draws a fixed-position skip button while the puppet master reports an active skippable cut or
 * puppet scene. Clicking it finds the PlayMakerFSM component whose Fsm is that scene's, then sends
 * it the SKIP_CUT_SCENE event.
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using UnityEngine;

public class SkipCutScene : MonoBehaviour
{
    /// <summary>
    /// Fixed position and size in GUI pixels.
    /// </summary>
    private Rect skipCutSceneRect = new Rect(258f, 31f, 73f, 70f);

    private void DoSkipCutOrPuppetScene()
    {
        List<PlayMakerFSM> fsmList = PlayMakerFSM.FsmList;
        PlayMakerFSM fsm = null;

        // Scans every PlayMakerFSM and keeps the last match; with no match no event is sent.
        foreach (PlayMakerFSM item in fsmList)
        {
            if (item.Fsm == SceneController.Instance.PuppetMasterInstance.ActiveSkipableCutOrPuppetSceneFsm)
            {
                fsm = item;
            }
        }

        if (fsm != null)
        {
            fsm.SendEvent("SKIP_CUT_SCENE");
        }
    }

    private void OnGUI()
    {
        if (SceneController.Instance.PuppetMasterInstance.ActiveSkipableCutOrPuppetSceneFsm != null && GUI.Button(skipCutSceneRect, " "))
        {
            DoSkipCutOrPuppetScene();
        }
    }
}
