/*
 * IMGUI test panel that lists the assigned collectables with buttons to request or release their
 * bundle assets through the shared DynamicAssetLoader. The loader calls RegisterAssetLoaded, which
 * stores each delivered holder per collectable. A second column then draws the full image of every
 * stored holder, or "None". Releasing removes the local entry first and then tells the loader this
 * tester no longer needs the asset, which lets the loader unload the bundle once no client
 * remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicAssetTester : MonoBehaviour {

    const int fixedWidth = 80;
    const int fixedHeight = 40;
    /// <summary>
    /// Each collectable maps to the holders delivered for it; a list is used because every "Add"
    /// press requests again and adds one more entry, even when the asset is already cached.
    /// </summary>
    Dictionary<Collectable, List<AssetHolder>> collectableAssets = new Dictionary<Collectable, List<AssetHolder>>();

    public int verticalOffset = 0;

    public Collectable[] collectables;
    public StorySet[] storySets;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0f, verticalOffset, Screen.width, Screen.height * 0.5f));
            GUILayout.BeginHorizontal();
                GUILayout.BeginVertical();
                    foreach (var collectable in collectables)
                    {
                        Debug.Log("Start texturee: name: " + collectable.name);
                        GUILayout.BeginHorizontal();
                            // Every collectable needs a thumbnail, since its texture is read on
                            // every OnGUI pass.
                            GUILayout.Box(collectable.thumbnail.texture , GUILayout.Width (fixedWidth) , GUILayout.Height (fixedHeight));
                            if (GUILayout.Button(collectable.name.Substring(10)+ " Add" , GUILayout.Width (fixedWidth) , GUILayout.Height (fixedHeight)))
                            {
                                DynamicAssetLoader.Instance.assetsForCollectables.RequestAssetForObject(collectable, RegisterAssetLoaded, this);
                            }
                            if (GUILayout.Button(collectable.name.Substring(10) + " Remove" , GUILayout.Width (fixedWidth) , GUILayout.Height (fixedHeight)))
                            {
                                // Release is sent only for collectables that have received an
                                // asset here, so a collectable that was never added makes no
                                // release call.
                                if (collectableAssets.ContainsKey(collectable))
                                {
                                    collectableAssets.Remove(collectable);
                                    DynamicAssetLoader.Instance.assetsForCollectables.RegisterAssetNoLongerNeeded(this, collectable);
                                }
                            }
                        GUILayout.EndHorizontal();
                    }
                GUILayout.EndVertical();
                GUILayout.BeginVertical();
                    foreach (var collectable in collectables)
                    {
                        if (collectableAssets.ContainsKey(collectable))
                        {
                            GUILayout.BeginHorizontal();
                                GUILayout.Label("Has : " , GUILayout.Width (fixedWidth) , GUILayout.Height (fixedHeight));
                                // The foreach casts each stored holder to CollectableAssetHolder
                                // to reach fullImage, so only holders of that type can be drawn
                                // here.
                                foreach (CollectableAssetHolder assetHolder in collectableAssets[collectable])
                                {
                                    GUILayout.Box(assetHolder.fullImage.texture, GUILayout.Width(fixedWidth), GUILayout.Height(fixedHeight));
                                }
                            GUILayout.EndHorizontal();
                        }
                        else
                        {
                            GUILayout.Label("None" , GUILayout.Width (fixedWidth) , GUILayout.Height (fixedHeight));
                        }
                    }    

                GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Called by the loader, either at once for a cached asset or when loading finishes; a failed
    /// load still arrives here carrying the loader's default holder.
    /// </summary>
    void RegisterAssetLoaded(Collectable c, AssetHolder cAH)
    {
        if (!collectableAssets.ContainsKey(c))
        {
            collectableAssets[c] = new List<AssetHolder>();
        }
        collectableAssets[c].Add(cAH);
    }
}
