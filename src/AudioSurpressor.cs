using UnityEngine;

public class AudioSurpressor : MonoBehaviour 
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

	public RangeDefinition range;

	public VolumeDampMode dampMode;

	public float gainFactor = 0.3f;

	float movementThreshold = 0.1f;

	float latestDist = float.MaxValue;

	float supressionBasedOnDist = float.MaxValue;

	float lastReportedSurpression = float.MaxValue;

	void Update()
	{
		//only every few frames and more often when close
		if (Time.frameCount % Mathf.Clamp((int)(latestDist - range.to)*4, 2, 50) == 0)
		{
			latestDist = Vector3.Distance(SceneController.Instance.tController.transform.position, 
								TransformReference.position);
			
			//only preform full calcs when player moved to a new position
			if (Mathf.Abs(latestDist - supressionBasedOnDist) > movementThreshold)
			{
				// Maps distance from range.to down to range.from onto a gain from 1 down to
				// gainFactor; the true argument is passed unchanged.
				float newDampingFactor = MathUtils.ConvertBetweenRanges(latestDist,
				                                      range.to,
				                                      range.from,
				                                      1,
				                                      gainFactor,
				                                      true);
				
				supressionBasedOnDist = latestDist;

				//if supression state has changed then need to update
				if (newDampingFactor != lastReportedSurpression)
				{
					// At full gain the request is removed instead of being kept at 1.
					if (newDampingFactor < 1)
					{
						AppMaster.Instance.AudioControllerInstance.RegisterDampingRequest(dampMode, this, newDampingFactor);
					}
					else
					{
						// This clears both the music and the atmosphere entries, whatever dampMode
						// is set to.
						AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(this);
					}

					lastReportedSurpression = newDampingFactor;
				}
			}
		}
	}

	void UpdateDamping()
	{

	}

	/// <summary>
	/// We need to remove damping if surpressor is deactivated
	/// </summary>
	void OnDisable()
	{
		supressionBasedOnDist = float.MaxValue;
		lastReportedSurpression = float.MaxValue;
		// The null check covers teardown, when AppMaster may already be gone.
		if (AppMaster.Instance != null)
		{
			AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(this);
		}
	}

	/// <summary>
	/// We need to ensure that everything is back to normal if the element is deactivated from the scene
	/// </summary>
	void OnDestroy()
	{
		if (AppMaster.Instance != null)
		{
			AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(this);
		}
	}


}
