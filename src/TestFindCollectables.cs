using UnityEngine;

/// <summary>
/// This is a test for demoing getting all collectables in.
/// </summary>
public class TestFindCollectables : MonoBehaviour
{
	public Collectable[]	collected;

	/// <summary>
	/// Runs in Awake so the listed collectables are in the found list before other Start methods
	/// read it.
	/// </summary>
	private void Awake()
	{
		foreach(Collectable collectable in collected)
		{
			AppMaster.Instance.collectablesFound.Add(collectable);
		}
	}
}
