/*
 * Passes a sequence object and two flags to the puppet's InteractiveObject_Character through
 * SetPM; the puppet must carry that component.
 */
using UnityEngine;

public class ProgressAction_WELVANIXCharacterActivate : ProgressAction {

	public GameObject puppet;
	public GameObject activePuppetSequence;
	/// <summary>
	/// Both flags default to true and are passed on unchanged, in this order after the sequence.
	/// </summary>
	public bool useAttractorEffect = true;
	public bool objectiveObject = true;
	

	public override void Perform ()
	{
		InteractiveObject_Character ic = puppet.GetComponent<InteractiveObject_Character>();
		ic.SetPM (activePuppetSequence, useAttractorEffect, objectiveObject);
		
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_WELVANIXCharacterActivate pactango = base.GetCopy() as ProgressAction_WELVANIXCharacterActivate;
	
		pactango.puppet = puppet;
		pactango.activePuppetSequence = activePuppetSequence;
		pactango.useAttractorEffect = useAttractorEffect;
		pactango.objectiveObject = objectiveObject;
		
		return pactango;
	}
}
