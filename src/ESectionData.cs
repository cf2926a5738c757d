/*
 * Central data for one section: it holds the story sets, level data and default asset holders, and
 * answers lookups by name over them. Collectable lookups follow the story set's type, so a
 * ferrit-core set contributes only its single ferrit collectable. Per-level collectable lists are
 * built on first request and cached after that. Failed lookups log a warning and return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ESectionData : MonoBehaviour
{

    [HideInInspector]
    public List<StorySet> storySets;
    [HideInInspector]
    public List<StorySet> objectiveStorySets;
    [HideInInspector]
    public List<StorySet> optionalStorySets;

    public StorySetAssetHolder defaultStorySetAssetHolder;
    public CollectableAssetHolder defaultCollectableAssetHolder;

    public LevelData[] levelDataList;

    [HideInInspector]
    public int totalNumberOfCollectables;

    /// <summary>
    /// Returns the first collectable whose asset name matches. Null entries are skipped, and each
    /// story set is searched by its type.
    /// </summary>
    public Collectable GetCollectable(string name)
    {
        foreach (var sS in storySets)
        {
            if (sS.storySetType == StorySetType.FERRITCORES)
            {
                // For FERRITCORES sets only ferritCollectable is compared; the set's normal
                // collectables list is not searched.
                if (sS.ferritCollectable != null && sS.ferritCollectable.name == name)
                    return sS.ferritCollectable;
            }
            else
            {
                foreach (var c in sS.collectables)
                {
                    if (c != null && c.name == name)
                    {
                        return c;
                    }
                }
            }
        }
        Debug.LogWarning("Collectable with name " + name + " not found.");
        return null;
    }

    /// <summary>
    /// Cache keyed by level number; filled lazily by GetCollectablesForLevel.
    /// </summary>
    private Dictionary<int, List<Collectable>> collectablesInLevels = new Dictionary<int, List<Collectable>>();

    public List<Collectable> GetCollectablesForLevel(int level)
    {
        if (collectablesInLevels.ContainsKey(level))
        {
            return collectablesInLevels[level];
        }
        else
        {
            // The empty list is stored before the scan, and later calls return this cached list,
            // so changes made to storySets afterwards are not reflected for that level.
            collectablesInLevels.Add(level, new List<Collectable>());

            foreach (var sS in storySets)
            {
                // Scans every story set's collectables list regardless of its type, matching
                // foundInLevelNumber against the requested level.
                foreach (var c in sS.collectables)
                {
                    if (c != null && c.foundInLevelNumber == level)
                        collectablesInLevels[level].Add(c);
                }
            }
            return collectablesInLevels[level];
        }
    }

    public StorySet GetStorySet(string name)
    {
        foreach (var sS in storySets)
        {
            if (sS != null && sS.name == name)
                return sS;
        }
        Debug.LogWarning("StorySet with name: " + name + " not found.");
        return null;
    }

    public LevelData GetLevelData(string name)
    {
        foreach (var lD in levelDataList)
        {
            if (lD != null && lD.name == name)
                return lD;
        }
        Debug.LogWarning("LevelData with name: " + name + " not found.");
        return null;
    }

    /// <summary>
    /// Sums redOwls over all level data entries; with levels holding 2, 0 and 3 owls the result is
    /// 5.
    /// </summary>
    public int GetTotalRedOwls()
    {
        int redOwls = 0;
        foreach(var lD in levelDataList)
        {
            redOwls += lD.redOwls;
        }
        return redOwls;
    }
}
