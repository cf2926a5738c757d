/*
 * Morphs the object's mesh between its shared shape and foldMesh. StartFolding and StartUnfolding
 * set the direction, and each frame foldLevel moves by foldSpeed per second within 0..1; whenever
 * it changed, the instance mesh's vertices are rebuilt by lerping each vertex. foldMesh needs at
 * least as many vertices as the shared mesh, in matching order.
 */
using UnityEngine;

public class FoldingTest : MonoBehaviour 
{
	public float foldSpeed = 3f;
	
	/// <summary>
	/// Starting UNFOLDING at level 0 clamps to 0 on the first frame and settles in FULLY_UNFOLDED
	/// without touching the vertices.
	/// </summary>
	FoldingState currentFoldState = FoldingState.UNFOLDING;
	MeshFilter myMeshFilter;
	Mesh instantiatedMesh;
	Mesh sharedMesh;
	
	int vertCount;
	
	public Mesh foldMesh;
	float foldLevel;
	
	void Start()
	{
		myMeshFilter = GetComponent<MeshFilter>();
		sharedMesh = myMeshFilter.sharedMesh;
		// MeshFilter.mesh gives a per-object copy, so editing vertices leaves the shared asset
		// untouched.
		instantiatedMesh = myMeshFilter.mesh;
		
		vertCount = sharedMesh.vertices.Length;
	}
	
	
	void Update()
	{
		UpdateFoldState();
	}
	
	void UpdateFoldState()
	{
		float prevFoldLevel = foldLevel;
		
		if(currentFoldState == FoldingState.FOLDING)
		{
			// e.g. foldSpeed 3 takes about a third of a second to go from 0 to 1.
			foldLevel += Time.deltaTime * foldSpeed;
			
			if(foldLevel >= 1)
			{
				foldLevel = 1;
				currentFoldState = FoldingState.FULLY_FOLDED;
			}
		}
		else if (currentFoldState == FoldingState.UNFOLDING)
		{
			foldLevel -= Time.deltaTime * foldSpeed;
			
			if(foldLevel <= 0)
			{
				foldLevel = 0;
				currentFoldState = FoldingState.FULLY_UNFOLDED;
			}
		}
		
		if(prevFoldLevel != foldLevel)
		{
			Vector3[] vertArr = new Vector3[vertCount];
			
			Vector3[] sharedVertArr = sharedMesh.vertices;
			Vector3[] foldVertArr = foldMesh.vertices;
			
			for (int t = 0; t < vertCount; t++)
			{
				vertArr[t] = Vector3.Lerp(sharedVertArr[t], foldVertArr[t], foldLevel);
			}
			
			instantiatedMesh.vertices = vertArr;
		}
	}
	
	public void StartFolding()
	{
		currentFoldState = FoldingState.FOLDING;
	}
	
	public void StartUnfolding()
	{
		currentFoldState = FoldingState.UNFOLDING;
	}
}
