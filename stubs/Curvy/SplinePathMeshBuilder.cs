// Small working replacement for Curvy 1.x: SplinePathMeshBuilder, which extrudes a mesh along a spline (here it keeps its parameters; nothing is drawn).
using UnityEngine;

public class SplinePathMeshBuilder : MonoBehaviour
{
	public CurvySplineBase Spline;
	public float ToTF = 1f;
	public float ExtrusionParameter;
	public float CapWidth;

	/// <summary>
	/// Rebuilds the mesh from the parameters; with no mesh to draw, they are just kept.
	/// </summary>
	public void Refresh()
	{
	}
}
