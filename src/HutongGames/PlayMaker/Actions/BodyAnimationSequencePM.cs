using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	// Target element class
	public class BodyAnimationSequencePM : ScriptableObject
	{
		//BodyAnimSequence
		public List <BodyAnimationSequenceElement> sequence;
	}
}
