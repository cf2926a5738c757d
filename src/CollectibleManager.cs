/*
 * Gathers pickup components from this object's children, inactive ones included, into three lists
 * at start and answers name lookups against them. Red owl pickups go to their own list, other
 * pickups go in only when they have a collectable link, and auto pickups go in only when they are
 * ferrite cores. Each lookup returns the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectibleManager : MonoBehaviour {
	public List<InteractiveObject_Pickup> CollectibleObjects = new List<InteractiveObject_Pickup>();
	public List<InteractiveObject_AutoPickup> FerriteCores = new List<InteractiveObject_AutoPickup>();
	public List<InteractiveObject_Pickup> RedOwls = new List<InteractiveObject_Pickup>();
	
	public InteractiveObject_Pickup GetCollectibleWithName(string objectName)
	{
		foreach(InteractiveObject_Pickup pickUp in CollectibleObjects)
		{
			// Collectibles are matched by the name of their linked object, not by the pickup's own
			// name.
			if(pickUp.collectableLink.name == objectName)
			{
				return pickUp;
			}
		}
		return null;
	}
	
	public InteractiveObject_AutoPickup GetFerriteCore(string coreName)
	{
		foreach(InteractiveObject_AutoPickup pickUp in FerriteCores)
		{
			// Ferrite cores and red owls are matched by their own object name.
			if(pickUp.name == coreName)
				return pickUp;
		}
		return null;
	}
	
	public InteractiveObject_Pickup GetRedOwlWithName(string redOwlName)
	{
		foreach(InteractiveObject_Pickup pickUp in RedOwls)
		{
			if(pickUp.name == redOwlName)
				return pickUp;
		}
		return null;
	}
	
	// Use this for initialization
	void Start () 
	{
		GetCollectiblesInScene();
		GetFerriteCoresInScene();
	}
	
	void GetFerriteCoresInScene()
	{
		List<InteractiveObject_AutoPickup> retVal = new List<InteractiveObject_AutoPickup>();
		// Passing true includes inactive children, so cores hidden at start are still found.
		InteractiveObject_AutoPickup[] autoPickUps = GetComponentsInChildren<InteractiveObject_AutoPickup>(true);
		foreach(InteractiveObject_AutoPickup pickUp in autoPickUps)
		{
			if(pickUp.autoPickupType == InteractiveObject_AutoPickup.AutoPickupType.FERRITCORE)
			{
				retVal.Add(pickUp);
			}
		}
		// Appends to whatever the list already holds, such as entries set in the inspector.
		FerriteCores.AddRange(retVal);
	}
	
	void GetCollectiblesInScene()
	{
		List<InteractiveObject_Pickup> retVal = new List<InteractiveObject_Pickup>();
		List<InteractiveObject_Pickup> redOWlsVal = new List<InteractiveObject_Pickup>();
		InteractiveObject_Pickup[] pickUps = GetComponentsInChildren<InteractiveObject_Pickup>(true);
		foreach(InteractiveObject_Pickup pickUp in pickUps)
		{
			// The red owl check comes first, so a red owl goes only into RedOwls even if it has a
			// collectable link.
			if(pickUp.pickupType == InteractiveObject_Pickup.PickupType.REDOWL)
			{
				redOWlsVal.Add(pickUp);
			}
			else if(pickUp.collectableLink != null)
			{
				retVal.Add(pickUp);
			}
		}
		CollectibleObjects.AddRange(retVal);
		RedOwls.AddRange(redOWlsVal);
	}
}
