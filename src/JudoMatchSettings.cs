using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rounds of one judo match, in order: each round is a group of challenges the player must
/// trace, one hit per group.
/// </summary>
public class JudoMatchSettings : MonoBehaviour
{
	public List<ChallengeGroup> challengeGroups = new List<ChallengeGroup>();

	private int nextGroupIndex = 0;

	/// <summary>
	/// Rewinds the match to its first round.
	/// </summary>
	public void Reset()
	{
		nextGroupIndex = 0;
	}

	/// <summary>
	/// Shows the challenges of the next round, each mirrored at random where its group allows it,
	/// and returns the group. After the last round the match starts over.
	/// </summary>
	public ChallengeGroup GetNextChallengeGroup()
	{
		ChallengeGroup group = challengeGroups[nextGroupIndex % challengeGroups.Count];
		nextGroupIndex++;
		foreach (Challenge challenge in group.challenges)
		{
			challenge.Show(group.allowFlipX && Random.value < 0.5f, group.allowFlipY && Random.value < 0.5f);
		}
		return group;
	}
}
