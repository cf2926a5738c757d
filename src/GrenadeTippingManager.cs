/*
 * Collects tipping objects in a set, so registering one twice has no effect, and finds one by
 * GameObject name with a linear scan, returning null when none matches.
 */
using UnityEngine;	
using System.Collections.Generic;

public class GrenadeTippingManager 
{
	public HashSet<GrenadeTippingObject> tippingObjects = new HashSet<GrenadeTippingObject>(); 

    public void RegisterTippingObject( GrenadeTippingObject gto )
    {
        tippingObjects.Add(gto);
    }

    public GrenadeTippingObject GetTippingObject(string name)
    {
        foreach (GrenadeTippingObject gto in tippingObjects)
        {
            
            if ( gto.name == name) return gto;

        }
        return null;
    }
}
