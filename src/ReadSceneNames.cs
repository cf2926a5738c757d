/*
 * Provides scene names by build index from a SceneNames asset in Resources. The asset holds two
 * parallel lists: custom display names and real scene names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReadSceneNames : ScriptableObject
{
    //Editor Path
    private const string readNamesResourcePath = "Assets/Resources/SceneNames.asset";

    //Resources use Path for Resources.Load(name)
    private const string readNamesResourceName = "SceneNames";

    [HideInInspector]
    public List<string> sceneNames;
    [HideInInspector]
    public List<string> realSceneNames;

    private static ReadSceneNames instance = null;

    public static ReadSceneNames Instance
    {
        get
        {
            if (instance == null)
            {
                // Loads the asset by resource name and keeps an instantiated copy, so runtime
                // changes never touch the asset itself; the copy is cached statically.
                instance = Instantiate(Resources.Load(readNamesResourceName)) as ReadSceneNames;
            }
            return instance;
        }
    }

    public static string GetCustomNameForSceneIndex(int sceneIndex)
    {
        // Indices at or past the count warn and return null. Negative indices are not checked here
        // and go straight to the list indexer.
        if( sceneIndex >= Instance.sceneNames.Count)
        {
            Debug.LogWarning("Trying to get a custom scene name for a scene out of range");
            return null;
        }
        return Instance.sceneNames[sceneIndex];
    }

    public static string GetRealNameForSceneIndex(int sceneIndex)
    {
        // Indices at or past the count warn and return null; negative indices reach the list
        // indexer unchecked.
        if (sceneIndex >= Instance.realSceneNames.Count)
        {
            Debug.LogWarning("Trying to get a real scene name for a scene out of range");
            return null;
        }
        return Instance.realSceneNames[sceneIndex];
    }
}
