/*
 * Component holding the list of progress jump points.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProgressJumper : MonoBehaviour
{
	public List<ProgressJumpPoint> jumpPoints;
}
