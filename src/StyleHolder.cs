/*
 * Component whose only content is a GUIStyle field.
 */
using UnityEngine;

public class StyleHolder : MonoBehaviour
{
	public GUIStyle style;
}
