using System.Collections.Generic;
using UnityEngine;

public class StorySet : ItemWithDynamicAssets<StorySetAssetHolder> {

    public StorySetType storySetType;

    [HideInInspector]
    public List<Collectable> collectables;

    /// <summary>
    /// Collectable to use if StorySetType is set to FERRITCOERES, instead of the normal list of collectables
    /// </summary>
    [Tooltip("Collectable to use if StorySetType is set to FERRITCOERES, instead of the normal list of collectables")]
    [HideInInspector]
    public Collectable ferritCollectable;

    [HideInInspector]
    public int totalFerritCores;

    /// <summary>
    /// Collectable to use if StorySetType is set to REDOWLS, instead of the normal list of collectables
    /// </summary>
    [Tooltip("Collectable to use if StorySetType is set to REDOWLS, instead of the normal list of collectables")]
    [HideInInspector]
    public Collectable redOwlCollectable;

    public string titleID;
    public string descriptionID;

    /// <summary>
    /// When the storySet has been completed, what type of reward should you get?
    /// </summary>
    [Tooltip("When the storySet has been completed, what type of reward should you get?")]
    public StorySetCompletionType completionType;

    /// <summary>
    /// The movie to play on completion
    /// </summary>
    [Tooltip("The movie to play on completion")]
    [HideInInspector]
    public MultiPlatformMovieTexture rewardMovie;

    /// <summary>
    /// Prefab with characters and animation for the movie
    /// </summary>
    [Tooltip("Prefab with characters and animation for the movie")]
    [HideInInspector]
    public GameObject puppetAnimationForMovie;

    /// <summary>
    /// Prefab with PlayMakerFSM to play audio on completion, when the audio is done it should use the WELVANIX_Ui_StopRewardAudio action, to let the view know that it is done
    /// </summary>
    [Tooltip("Prefab with PlayMakerFSM to play audio on completion, when the audio is done it should use the WELVANIX_Ui_StopRewardAudio action, to let the view know that it is done")]
    [HideInInspector]
    public GameObject rewardAudioPrefab;

    [HideInInspector]
    public int firstFoundInLevel;
    [HideInInspector]
    public int lastFoundInLevel;

    /// <summary>
    /// if it's -1 the general one will be used, for any number of 0 or heigher this local height will be used instead
    /// </summary>
    [Tooltip("if it's -1 the general one will be used, for any number of 0 or heigher this local height will be used instead")]
    public float localTrivialHeight = -1;

    public LinkInfo[] links = new LinkInfo[] { };

    public bool Completed
    {
        get {
            // Starts true, so a NORMAL set with an empty list, or an unlisted type, counts as
            // completed.
            bool completed = true;
            var appMaster = AppMaster.Instance;
            switch (storySetType)
            {
                case StorySetType.NORMAL:
                    foreach (var c in collectables)
                    {
                        // Contains on a list is linear, so this check grows with collected items
                        // times set size.
                        if (!appMaster.collectablesFound.Contains(c))
                        {
                            completed = false;
                            break;
                        }
                    }
                    break;
                case StorySetType.FERRITCORES:
                    // Compares found names against totalFerritCores, so a count of 0 makes the set
                    // complete from the start.
                    if (appMaster.FerriteCoresFoundNames.Count >= totalFerritCores)
                        completed = true;
                    else
                        completed = false;
                    break;
                case StorySetType.TOTAL:
                    // Ferrit cores found are added to collectables found, so
                    // totalNumberOfCollectables must count both.
                    if (appMaster.collectablesFound.Count + appMaster.FerriteCoresFoundNames.Count >= appMaster.eSectionData.totalNumberOfCollectables)
                        completed = true;
                    else
                        completed = false;
                    break;
                case StorySetType.REDOWLS:
                    // Recomputes the owl total across all levels on every read.
                    if (appMaster.RedOwlsFoundNames.Count >= appMaster.eSectionData.GetTotalRedOwls())
                        completed = true;
                    else
                        completed = false;
                    break;
                default:
                    break;
            }
            return completed; 
        }
    }

    protected override string AssetLoadDirPathIOS
    {
        get
        {
            // Story set bundles are read from the story set holder folder on all platforms.
            return StorySetAssetHolder.StreamingAssetsReadDirPath;
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
    }
}
