/*
 * Asset holder for story sets that supplies an editor write path and a runtime read path under a
 * StorySets subfolder, and carries a full image sprite.
 */
using UnityEngine;

public class StorySetAssetHolder : AssetHolder
{
    public static string StreamingAssetsWriteDirPath
    {
        get { return "Assets/StreamingAssets/AssetHolders/StorySets/"; }
    }

    public static string StreamingAssetsReadDirPath
    {
        get { return StreamingPathRead + "StorySets/"; }
    }

    public override string MyStreamingAssetWritePath
    {
        // e.g. an object named Intro writes to
        // Assets/StreamingAssets/AssetHolders/StorySets/Intro.unity3d.
        get { return StreamingAssetsWriteDirPath + name + ".unity3d"; }
    }

    public Sprite fullImage;
}
