/*
 * Holds a serialized, inspector-editable list of WELVANIXAnimation entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class TAnimations : MonoBehaviour {	
	[SerializeField]
	public List<WELVANIXAnimation> animations;
}
