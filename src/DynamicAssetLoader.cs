/*
 * Scene-wide singleton that owns the generic bundle loaders and acts as their coroutine host,
 * giving them the default holders taken from AppMaster's section data.
 */
using UnityEngine;

public class DynamicAssetLoader : MonoBehaviour
{

    private static DynamicAssetLoader instance = null;

    public static DynamicAssetLoader Instance
    {
        get
        {
            if (instance == null)
            {
                // An existing loader in the scene is reused; only if none exists is a new
                // GameObject created. AddComponent runs Awake at once, so the loaders are ready
                // when Instance returns.
                instance = FindObjectOfType<DynamicAssetLoader>();

                if (instance == null)
                {
                    GameObject go = new GameObject("DynamicAssetLoader");
                    instance = go.AddComponent<DynamicAssetLoader>();
                }

                // Kept across scene loads so that loaded bundles and their client lists survive
                // scene changes.
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public GenericDynamicAssetLoader<Collectable, AssetHolder> assetsForCollectables;
    public GenericDynamicAssetLoader<StorySet, StorySetAssetHolder> assetsForStorySets;
    public GenericDynamicAssetLoader<Collectable, AssetHolder> assetsForCollectablAnimations;

    void Awake()
    {
        // The loader is passed as the coroutine host; the default holder is handed back when a
        // bundle fails to load.
        assetsForCollectables = new GenericDynamicAssetLoader<Collectable, AssetHolder>(this , AppMaster.Instance.eSectionData.defaultCollectableAssetHolder);
        assetsForStorySets = new GenericDynamicAssetLoader<StorySet, StorySetAssetHolder>(this,  AppMaster.Instance.eSectionData.defaultStorySetAssetHolder);
    }
}
