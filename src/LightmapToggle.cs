/*
 * Switches a set of renderers between their own lightmap indices and 65534, restoring the indices
 * that Start recorded.
 */
using System.Collections.Generic;
using UnityEngine;
public class LightmapToggle : MonoBehaviour
{
	private bool on;

	public List<Renderer> specificRenderersToUnLightmap;
	public GameObject graphicsGameObj;

	[HideInInspector]
	public List<Renderer> renderers;
	public Dictionary<Renderer, int> lightmapIndexData = new Dictionary<Renderer, int>();
	// Use this for initialization
	void Start()
	{
		// Renderers are gathered from every object under graphicsGameObj, itself included.
		Transform[] childs = graphicsGameObj.GetComponentsInChildren<Transform>();
		foreach (Transform child in childs)
		{
			if (child.GetComponent<Renderer>())
			{
				renderers.Add(child.GetComponent<Renderer>());
			}
		}
		foreach (Renderer ren in renderers)
		{
			// A renderer that appears both under graphicsGameObj and in the
			// specific list is stored once.
			lightmapIndexData.Add(ren, ren.lightmapIndex);
		}
		foreach (Renderer ren in specificRenderersToUnLightmap)
		{
			lightmapIndexData[ren] = ren.lightmapIndex;
		}
	}

	public void LMToggle()
	{
		// Each call flips the state, and the first call applies the override.
		if (!on)
		{
			on = true;
			foreach (Renderer ren in specificRenderersToUnLightmap)
			{
				ren.lightmapIndex = 65534;
			}
			// Both lists are overwritten here; restoring walks the dictionary, which holds both
			// lists.
			foreach (Renderer ren in renderers)
			{
				ren.lightmapIndex = 65534;
			}

		}
		else
		{
			on = false;

			foreach (KeyValuePair<Renderer, int> ren in lightmapIndexData)
			{
				ren.Key.lightmapIndex = ren.Value;
			}
		}
	}
}
