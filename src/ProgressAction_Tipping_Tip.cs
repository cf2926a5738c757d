/*
 * Progress action that calls ForceTipping(animate, false) on every listed GrenadeTippingObject.
 * GetCopy hands the same array reference to the copy, so both share one set of objects.
 */
using UnityEngine;

public class ProgressAction_Tipping_Tip : ProgressAction
{
    public GrenadeTippingObject[] tippingObjects;
    public bool animate;

    public override void Perform()
    {
        foreach (GrenadeTippingObject tO in tippingObjects)
        {
            tO.ForceTipping(animate, false);
        }
    }

    public override ProgressAction GetCopy()
    {
        ProgressAction_Tipping_Tip copy = base.GetCopy() as ProgressAction_Tipping_Tip;
        copy.tippingObjects = tippingObjects;
        copy.animate = animate;
        return copy;
    }
}
