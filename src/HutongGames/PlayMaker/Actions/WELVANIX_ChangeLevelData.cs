/*
 * Swaps the SceneController's currentLevel for the LevelData set on this action, then finishes
 * immediately.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Change the LevelData on the SceneController")]
    public class WELVANIX_ChangeLevelData : FsmStateAction
    {
        [TooltipAttribute("The LevelData to change to")]
        public LevelData newLevelData;
        public WELVANIX_ChangeLevelData()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            // A null newLevelData leaves currentLevel as it was and only logs a message. The
            // action finishes either way.
            if (this.newLevelData != null)
            {
                SceneController.Instance.currentLevel = this.newLevelData;
            }
            else
            {
                Debug.Log("No newLevelData was set!");
            }
            this.Finish();
        }
    }
}
