/*
 * Progress action that calls ForceReset with the animate flag on every listed
 * GrenadeTippingObject. GetCopy hands the same array reference to the copy, so both share one set
 * of objects.
 */
using UnityEngine;

public class ProgressAction_Tipping_Reset : ProgressAction
{
    public GrenadeTippingObject[] tippingObjects;
    public bool animate;

    public override void Perform()
    {
        foreach (GrenadeTippingObject tO in tippingObjects)
        {
            tO.ForceReset(animate);
        }
    }

    public override ProgressAction GetCopy ()
    {
        ProgressAction_Tipping_Reset copy = base.GetCopy () as ProgressAction_Tipping_Reset;
        copy.tippingObjects = tippingObjects;
        copy.animate = animate;
        return copy;
    }
}
