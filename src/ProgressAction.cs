/*
 * Base for scripted progress steps: here Perform does nothing and JumpOnly defaults to false.
 */
using UnityEngine;

public abstract class ProgressAction : ScriptableObject 
{
	public string actionName;

	[HideInInspector]
	public bool foldOut;

	public bool ProgressEnabled = true; 

	public virtual bool JumpOnly 
	{
		get { return false; }
	}

	protected ProgressAction ()
	{
	
	}

	void OnEnable ()
	{
	
	}

	public virtual void Perform ()
	{

	}

	public virtual ProgressAction GetCopy ()
	{
		// Uses the runtime type, so each subclass can cast base.GetCopy() to itself and copy only
		// its own fields.
		ProgressAction pa = CreateInstance(this.GetType()) as ProgressAction;
		pa.actionName = actionName;
		pa.ProgressEnabled = ProgressEnabled;
		return pa;
	}
}
