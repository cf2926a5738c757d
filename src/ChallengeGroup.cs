/*
 * Inspector-editable set of challenges shown together, with flip and opponent-spline settings for
 * the set.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChallengeGroup
{
		public List<Challenge> challenges;
		public bool allowFlipX;
		public bool allowFlipY;
		public bool makeReverseOpponentSpline;
		public float opponentSplineTime;

}
