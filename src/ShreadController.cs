/*
 * Records each shread's position and rotation relative to the torso shread, and can later put the
 * shreads back at those offsets. RegisterBodyPartOffsets fills the arrays that TestBodyPartOffsets
 * reads, so it must run first. Both do nothing without a torso or with fewer than two shreads.
 */
using UnityEngine;

public class ShreadController : MonoBehaviour {

	public Transform[] shreads;

	public Transform torsoShread;
	
	// for bodypart offsets
	[HideInInspector]
	public Vector3[] bodyPartsOffset;
	[HideInInspector]
	public Quaternion[] bodyPartsrotaOffsets;

	public void RegisterBodyPartOffsets(){
		if(torsoShread != null && shreads.Length > 1){
			// Register the bodypart offsets
			Quaternion inverseTorsoRot = Quaternion.Inverse(torsoShread.rotation);
			bodyPartsOffset = new Vector3[shreads.Length];
			bodyPartsrotaOffsets = new Quaternion[shreads.Length];
			for(int i = 0; i < shreads.Length; i++){
				Transform trans = shreads[i];
				// The torso's own slot is skipped and keeps default values.
				if(trans != torsoShread){
					bodyPartsOffset[i] = torsoShread.InverseTransformPoint(trans.position);
					bodyPartsrotaOffsets[i] = inverseTorsoRot * trans.rotation;
				}
			}
		}
	}
	
	public void TestBodyPartOffsets(){
		if(torsoShread != null && shreads.Length > 1){
			for(int i = 0; i < shreads.Length; i++){
				Transform trans = shreads[i];
				if(trans != torsoShread){
					trans.position = torsoShread.TransformPoint(bodyPartsOffset[i]);
					trans.rotation = torsoShread.rotation * bodyPartsrotaOffsets[i];
				}
			}
		}
	}
}
