/*
 * Picks a target point on a list of transforms: the point after the one nearest the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpacePath : MonoBehaviour {

	public List<Transform> pathPoints;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public Vector3 GetTarget(Transform player){
		int playerIndex = GetClosestIndex(player.position);
		if(playerIndex < pathPoints.Count - 1){
			return (pathPoints[playerIndex + 1].position);
		}else{
			return(pathPoints[playerIndex].position);

		}
	}

	public int GetClosestIndex(Vector3 pos){
		int index = 0;
		float curdist = Vector3.Distance(pos, pathPoints[0].position);

		// The loop stops before the last point, so the last point is never picked as nearest. With
		// points A, B, C and the player at C, the index is 1 and the target is C.
		for(int i = 1; i < pathPoints.Count - 1; i++){
			float newdist = Vector3.Distance(pos, pathPoints[i].position);

			if(newdist < curdist){
				curdist = newdist;
				index = i;
			}
		}
		return index;
	}
}
