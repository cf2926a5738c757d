using UnityEngine;

/// <summary>
/// Base for ScriptableObject items whose content lives in a separate bundle, building that bundle's
/// read path from a subclass directory and assetID.
/// </summary>
public abstract class ItemWithDynamicAssets<T_asset> : ScriptableObject where T_asset : AssetHolder
{

    public GoogleDataSheetWithKeysHolder localisationData; 
    

    protected abstract string AssetLoadDirPathIOS { get; }

    public string assetID = "ID_NOT_SET";

    public string FullAssetpath
    {
        // For example, assetID "c01" with directory "X/" gives "X/c01.unity3d".
        get { return AssetLoadDirPathIOS + assetID + ".unity3d"; }
    }
}
