/*
 * Reference-counted bundle loader shared by all clients of one item type. A client calls
 * RequestAssetForObject with a callback; the first request for an item starts a coroutine on the
 * host that downloads the item's bundle from its FullAssetpath, and later requests either get the
 * cached asset at once or join the pending callback list. RegisterLoaded stores the result, using
 * the default holder on failure, and invokes every queued callback. Clients call
 * RegisterAssetNoLongerNeeded, and once an item has no clients its cached asset is dropped and its
 * bundle unloaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GenericDynamicAssetLoader<T_object, T_asset>  where T_object : ItemWithDynamicAssets<T_asset>  where T_asset : AssetHolder
{

    MonoBehaviour coRoutineHost;
    T_asset defaultAsset;

    /// <summary>
    /// Cached asset per item; an item has an entry here only after its load has finished.
    /// </summary>
    Dictionary<T_object, T_asset> assetsForObjects = new Dictionary<T_object, T_asset>();

    /// <summary>
    /// Bundle per item, kept so it can be unloaded once the last client releases the item.
    /// </summary>
    Dictionary<T_object, UnityEngine.AssetBundle> bundlesForObjects = new Dictionary<T_object, UnityEngine.AssetBundle>();

    /// <summary>
    /// Clients per item; a HashSet, so the same client requesting twice counts once and one release
    /// removes it.
    /// </summary>
    Dictionary<T_object, HashSet<Object>> clientsForObjects = new Dictionary<T_object, HashSet<Object>>();

    /// <summary>
    /// Callbacks waiting on an item; its presence marks that item as currently loading.
    /// </summary>
    Dictionary<T_object, List<ObjectAndDynamicAssetDelegate<T_object, T_asset>>> assetLoadedCallbacks = new Dictionary<T_object, List<ObjectAndDynamicAssetDelegate<T_object, T_asset>>>();

    public GenericDynamicAssetLoader(MonoBehaviour useThisCoroutineHost, T_asset defaultAssetHolder)
    {
        coRoutineHost = useThisCoroutineHost;
        this.defaultAsset = defaultAssetHolder;
    }

    public void RequestAssetForObject(T_object obj, ObjectAndDynamicAssetDelegate<T_object, T_asset> callback, Object client)
    {
        if (!clientsForObjects.ContainsKey(obj))
        {//No clients, make new hashset
            clientsForObjects[obj] = new HashSet<Object>();
        }

        //Register that client, as a client of this asset. So we can get rid of it when it is unused.
        clientsForObjects[obj].Add(client);

        if (assetsForObjects.ContainsKey(obj))
        { //Already loaded
            callback(obj, assetsForObjects[obj]);
        }
        else if (!assetLoadedCallbacks.ContainsKey(obj))
        {
            //Add dedicated callbacksList for object
            assetLoadedCallbacks.Add(obj, new List<ObjectAndDynamicAssetDelegate<T_object, T_asset>>());
            //Add callback client wants called
            assetLoadedCallbacks[obj].Add(callback);
            //Load asset
            coRoutineHost.StartCoroutine(LoadAssetCoroutine<T_object, T_asset>(obj, RegisterLoaded));
        }
        else
        {//Already loadING, add callback
            assetLoadedCallbacks[obj].Add(callback);
        }
    }

    IEnumerator LoadAssetCoroutine<T0,T1>(T0 obj, ObjectAndDynamicAssetAndBundleDelegate<T0,T1> oADAD) where T0 : ItemWithDynamicAssets<T1> where T1 : AssetHolder
    {
        WWW www = new WWW(obj.FullAssetpath);
        while (!www.isDone)
        {

            // Polls the request every 0.1 seconds until it finishes, not every frame.
            yield return new WaitForSeconds(0.1f);
        }
        
        
        AssetBundle aB = null;
        if (string.IsNullOrEmpty(www.error))
        {
            aB = www.assetBundle;
        }
        else {
            Debug.Log("WWW" + www.error);
        }




        // A download error or a missing bundle still reports back with a null asset, so
        // RegisterLoaded substitutes the default holder.
        if (aB == null)
        {
            Debug.LogWarning("No asset bundle at path: " + obj.FullAssetpath);
            oADAD(obj, null, aB);
            yield break;
        }

        // The bundle's mainAsset must be of the holder type T1; otherwise the bundle is still
        // passed on and stored while the default holder is used.
        var asset = aB.mainAsset as T1;
        if (asset == null)
        {
            Debug.LogWarning("The assetbundle named: " + aB.name + " does not contain a " + typeof(T1).ToString());
            oADAD(obj, null, aB);
            yield break;
        }

        oADAD(obj, asset, aB);
    }

    void RegisterLoaded(T_object obj, T_asset asset, AssetBundle aB)
    {
        //Every client released the object while it was loading, so drop the result
        if (!clientsForObjects.ContainsKey(obj))
        {
            assetLoadedCallbacks.Remove(obj);
            // The bundle is unloaded only if no other item still references it.
            if (aB != null && !bundlesForObjects.ContainsValue(aB))
            {
                aB.Unload(true);
            }
            return;
        }
        //Use default if asset is null
        if (asset == null)
        {
            // Callers always receive a holder: the default one when the bundle or its main asset
            // was missing.
            asset = defaultAsset;
        }

        //Add asset
        assetsForObjects[obj] = asset;

        //Add bundle if not null
        if (aB != null)
        {
            bundlesForObjects[obj] = aB;
        }

        //Call callbacks
        CallCallbacksAndClear(obj, asset);
    }

    public void RegisterAssetNoLongerNeeded(Object client, T_object obj)
    {
        if (clientsForObjects.ContainsKey(obj))
        {
            HashSet<Object> clientsForObj = clientsForObjects[obj];
            clientsForObj.Remove(client);

            if (clientsForObj.Count == 0)
            {
                clientsForObjects.Remove(obj);

                AssetBundle bundleForObj = null;
                if (bundlesForObjects.ContainsKey(obj))
                {
                    bundleForObj = bundlesForObjects[obj];
                    bundlesForObjects.Remove(obj);
                }
                // The cached asset is dropped even when no bundle was stored, so the next request
                // loads again.
                assetsForObjects.Remove(obj);

                //if the bundle is not used by any other objects, unload it and remove it from memory
                if (!bundlesForObjects.ContainsValue(bundleForObj) && bundleForObj != null)
                {
                    bundleForObj.Unload(true);
                }
            }
        }
    }

    /// <summary>
    /// Runs only from RegisterLoaded, so the pending list exists. Removing it after the calls makes
    /// later requests use the cached-asset path.
    /// </summary>
    void CallCallbacksAndClear(T_object obj, T_asset asset)
    {
        List<ObjectAndDynamicAssetDelegate<T_object, T_asset>> cBList = assetLoadedCallbacks[obj];
        foreach (var callback in cBList)
        {
            callback(obj, asset);
        }

        assetLoadedCallbacks.Remove(obj);
    }

    public void ProduceDebugReport(string reportName)
    {
        Debug.Log("- - A S S E T   L O A D E R   R E P O R T   F R O M   '" + reportName + " - - ");
        ProduceDebugReportForDictionary(assetsForObjects , "Assets For Objects");
        ProduceDebugReportForDictionary(bundlesForObjects, "Bundles For Objects");
        ProduceDebugReportForDictionary(clientsForObjects, "Clients For Objects", 
            h => {
                string s = string.Empty;
                foreach (var client in h)
                {
                    s += client.name + ", ";
                }
                return s;
            });
        ProduceDebugReportForDictionary(assetLoadedCallbacks, "Callbacks For Objects");
    }

    delegate string GenericArgumentToStringDelegate<T>(T loaded);

    /// <summary>
    /// Logs the size and each entry of a dictionary; valueWriteFunc formats values whose ToString
    /// is not readable, such as the client sets, which are listed by name.
    /// </summary>
    void ProduceDebugReportForDictionary<T1,T2>(Dictionary<T1,T2> dict, string varName, GenericArgumentToStringDelegate<T2> valueWriteFunc = null)
    {
        Debug.Log("Dictionary: " + varName + " has Size: " + dict.Count);
        foreach (var kvp in dict)
        {
            Debug.Log("key: " + kvp.Key + "\t:\t" + (valueWriteFunc != null ? valueWriteFunc(kvp.Value) : kvp.Value.ToString()));
        }
    }
}
