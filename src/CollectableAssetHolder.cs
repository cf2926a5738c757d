/*
 * Holds a collectable's full-size sprite and builds its bundle paths under "Collectables/" from
 * the shared AssetHolder roots.
 */
using UnityEngine;

public class CollectableAssetHolder : AssetHolder {

    public Sprite fullImage;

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
            // The file name is the holder's own asset name plus ".unity3d", so renaming the holder
            // changes where it is written.
            return StreamingAssetsWriteDirPath + this.name + ".unity3d";
        }
    }
}
