/*
 * Base for ScriptableObject asset holders that builds a static streaming-assets read path when
 * enabled and makes each subclass report where its own bundle is written in the project.
 */
using UnityEngine;

public abstract class AssetHolder : ScriptableObject {

    /// <summary>
    /// Shared by all subclasses and overwritten by each holder's OnEnable; until one runs it holds
    /// this placeholder text.
    /// </summary>
    private static string streamingPathRead = "Not Yet Set - Set in OnEnable()";

    void OnEnable()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            streamingPathRead = Application.streamingAssetsPath + "/AssetHolders/";
        }
        else
        {
            streamingPathRead = "file://" + Application.streamingAssetsPath + "/AssetHolders/";
        }
    }

    public static string StreamingPathRead
    {
        get { return streamingPathRead; }
    }

    protected const string streamingPathWrite = "Assets/StreamingAssets/AssetHolders/";

    public abstract string MyStreamingAssetWritePath
    {
        get;
    }
}
