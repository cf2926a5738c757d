/*
 * A scene object that adds itself to the atmosphere controller on Setup and removes itself on
 * CleanUp. It supplies the position, range, clip and full volume that the controller reads.
 */
using UnityEngine;

public class AtmosphericAudioSource : LevelPhaseDependantObject
{
    Transform transformReference;

    public Transform TransformReference
    {
        get { 
            if (transformReference == null)
            {
                transformReference = transform;
            }
            return transformReference;
        }
    }

	/// <summary>
	/// Only range.to is read when choosing sources.
	/// </summary>
	public RangeDefinition range;

	public AudioClip clip;

	public float fullVolume = 0.5f;

	#region implemented abstract members of LevelPhaseDependantObject
	protected override void Setup ()
	{
		AppMaster.Instance.AtmosphereControllerInstance.RegisterAtmosphericAudioSource(this);
	}

	protected override void CleanUp ()
	{
		AppMaster.Instance.AtmosphereControllerInstance.DeregisterAtmosphericAudioSource(this);
	}
	#endregion
}
