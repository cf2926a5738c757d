/*
 * Progress action that starts the clock of the scene's ClippingGameData. It scans
 * MiniGameProgression in order and stops at the first match. Each entry before the match logs a
 * warning. GetCopy adds nothing to the base copy.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ProgressAction_StartOrienteering : ProgressAction
{
    public override void Perform()
    {
        foreach (MiniGameData mGD in SceneController.Instance.MiniGameProgression)
        {
            if (mGD is ClippingGameData)
            {
                ClippingGameData cGD = mGD as ClippingGameData;
                cGD.StartClock();
                break;
            }
            else
            {
                Debug.LogWarning("Couldn't find orienteering minigame data in this scene");
            }
        }

        base.Perform();
    }
				
    public override ProgressAction GetCopy()
    {
        return base.GetCopy();
    }
}
