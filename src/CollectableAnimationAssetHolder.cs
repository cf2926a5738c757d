/*
 * Holds an animation prefab for a collectable and builds its bundle paths in the same
 * "Collectables/" folder that CollectableAssetHolder uses.
 */
using UnityEngine;

public class CollectableAnimationAssetHolder : AssetHolder {

    public GameObject prefabWithAnimation;

    public static string StreamingAssetsWriteDirPath
    {
        get { return streamingPathWrite + "Collectables/"; }
    }

    public static string StreamingAssetsReadDirPath
    {
        get { return StreamingPathRead + "Collectables/"; }
    }

    public override string MyStreamingAssetWritePath
    {
        get
        {
            // For example, a holder named "Intro" gives
            // "Assets/StreamingAssets/AssetHolders/Collectables/Intro.unity3d".
            return StreamingAssetsWriteDirPath + this.name + ".unity3d";
        }
    }
}
