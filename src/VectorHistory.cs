using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps timestamped velocities from successive positions for smoothing over a time window; both
/// lists stay index-aligned and in time order.
/// </summary>
public class VectorHistory {

	private List<float> timesForVelocities = new List<float>();
	private List<Vector3> velocityHistory = new List<Vector3>();

	//Smoothing time
	private float smoothTime;

	//last position
	private Vector3 lastPos;
	private float lastTime;

	//First frame boolean
	private bool firstFrame = true;

	public VectorHistory(float smoothPeriod){
		smoothTime = smoothPeriod;
	}

	/// <summary>
	/// Returns the stored velocity with the largest projection on the normalized axis, or zero when
	/// the history is empty.
	/// </summary>
	public Vector3 GetPeakingVectorAlongAxis (Vector3 Axis){

		float longestLength = float.MinValue;
		Vector3 longestV = Vector3.zero;

		Axis.Normalize ();

		foreach (Vector3 i in velocityHistory) {
			
			//Project i onto A:
			float lengthAlongA = Vector3.Dot (Axis, i);

			if(lengthAlongA > longestLength){

				longestLength = lengthAlongA;
				longestV = i;

			}

		}

		return longestV;
	}

	//Returns the mean of all vectors in velocity history
	//It also clamps them from a direction
	public Vector3 GetMeanVector(Vector3 limitedDirection){

        float curTime = Time.time;


        Vector3 v = Vector3.zero;
		int countedElements = 0;

		// Walks from newest to oldest and stops at the first entry older than smoothTime, relying
		// on time order.
		for (int i = timesForVelocities.Count - 1; i >= 0; i--) {

            
            //Ignore vectors outside of the smooth 'window'
            //Break if all have been ignored
            if (curTime - timesForVelocities[i] < smoothTime) {

                countedElements++;
                v += velocityHistory[i];

            }else{

                break;

            }

			

		}

		//Divide to get mean
		if (countedElements == 0) {
			return Vector3.zero;
		}


		// Example: velocities (2,0,0) and (4,0,0) inside the window average to (3,0,0).
		Vector3 rV = v / countedElements;

		// The mean is limited against the given direction before it is returned.
		rV = MathUtils.LimitVectorFromDirection (rV, limitedDirection);
		return rV;

	}

	//Update history of velocities from a new position
	public void UpdateVelocityHistory(Vector3 newPos){

		//Initialize on first frame
		if (firstFrame) {
			// On the first call lastPos equals newPos, so no spurious velocity is recorded.
			lastTime = Time.time;
			lastPos = newPos;

			firstFrame = false;
		}

		//Time since last call
		float deltaTime = Time.time - lastTime;

		// Skips repeated calls within one frame, where Time.time is unchanged and dividing by zero
		// would follow.
		if (deltaTime != 0f) {
			
			//Calculate new velocity
			Vector3 velocity = (newPos - lastPos) / deltaTime;

            
            AddVelocityToHistory(velocity);


        }


		lastPos = newPos;
		lastTime = Time.time;

	}

    void AddVelocityToHistory(Vector3 delta) 
    {
        

        //Remove old elements
        int c = 0;
        // Only trims from the front because entries are appended in time order; it stops at the
        // first recent one.
        while (c < timesForVelocities.Count)
        {

            if (Time.time - timesForVelocities[c] > smoothTime)
            {
                timesForVelocities.RemoveAt(c);
                velocityHistory.RemoveAt(c);

            }else{


                break;
            }

            
        }

        
        //Add times and velocities
        timesForVelocities.Add(Time.time);
        velocityHistory.Add(delta);

    }

}
