using UnityEngine;
using System;

public enum InspectType {
	DECRYPTION,
	NOTELINES,
	NOTEBOX
}

// Note: The delegate is required to NOT have a return parameter, and to have the loaded object as its first parameter and assetbundle as second.
public delegate void ObjectAndDynamicAssetDelegate<T1,T2>(T1 obj, T2 asset);

/// <summary>
/// Passes the holder and the loaded object to the callback.
/// </summary>
public delegate void AssetHolderAndObjectDelegate<T>(T tA, UnityEngine.Object o) where T : AssetHolder;

public delegate void ObjectAndDynamicAssetAndBundleDelegate<T1,T2>(T1 obj, T2 asset, UnityEngine.AssetBundle aB);

/// <summary>
/// Marked as flags, yet P3 equals P1 and P2 combined, so the values act as plain numbers.
/// </summary>
[System.Flags]
public enum LevelPhase {
	P0 = 0,
	P1 = 1,
	P2 = 2,
	P3 = 3,
	P4 = 4
}
