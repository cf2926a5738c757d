using UnityEngine;

/// <summary>
/// One Unity layer, picked in the inspector; LayerIndex is its number, 0 to 31.
/// </summary>
[System.Serializable]
public class SingleUnityLayer
{
	[SerializeField]
	private int m_LayerIndex = 0;

	public int LayerIndex
	{
		get { return m_LayerIndex; }
	}
}
