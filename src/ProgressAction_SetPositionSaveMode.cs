/*
 * Progress action that sets SceneController's FreePositionSave flag and, when
 * AppProgressionManager.CanSave(true) allows it, persists the new position save mode. GetCopy
 * copies the flag onto the base copy.
 */
using UnityEngine;

public class ProgressAction_SetPositionSaveMode : ProgressAction
{
    public bool FreePosition = false;

    public override void Perform()
    {
        SceneController.Instance.FreePositionSave = FreePosition;

        if( AppProgressionManager.CanSave(true) )
        {
            AppProgressionManager.SavePositionSaveMode();
        }
    }

    public override ProgressAction GetCopy ()
    {
        ProgressAction_SetPositionSaveMode copy = base.GetCopy () as ProgressAction_SetPositionSaveMode;
        copy.FreePosition = FreePosition;
        return copy;
    }
}
