/*
 * Progress action that forwards the stored saturation and contrast to a ChangeSaturationShader;
 * both default to 1. GetCopy shares the same shader component reference rather than creating a new
 * one.
 */
using UnityEngine;

public class ProgressAction_SetSaturationShader : ProgressAction
{
    public ChangeSaturationShader changeSaturationShader;
    public float newSaturation = 1.0f;
    public float newContrast = 1.0f;

    public override void Perform ()
    {
        changeSaturationShader.SetNewValues(newSaturation, newContrast);
    }

    public override ProgressAction GetCopy ()
    {
        ProgressAction_SetSaturationShader copy = base.GetCopy () as ProgressAction_SetSaturationShader;
        copy.changeSaturationShader = changeSaturationShader;
        copy.newSaturation = newSaturation;
        copy.newContrast = newContrast;
        return copy;
    }
}
