/*
 * Component whose only content is a GUISkin reference.
 */
using UnityEngine;

public class SkinHolder : MonoBehaviour
{
	public GUISkin skin;
}
