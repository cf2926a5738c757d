/*
 * Component linking a scene object to one progression element.
 */
using UnityEngine;

public class ProgressJumpPoint : MonoBehaviour
{
	public ProgressionElement progressElement;
}
