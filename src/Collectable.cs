using UnityEngine;

[System.Serializable]
public class LinkInfo
{
    /// <summary>
    /// Localisation key for the link text.
    /// </summary>
    public string textID;
    public string linkID;
}

public class Collectable : ItemWithDynamicAssets<AssetHolder> {

    [HideInInspector]
    public Vector3 positionInScene;

    public bool verticalImage;

    /// <summary>
    /// ID for the encryption hint, only used if encrypted is true
    /// </summary>
    [Tooltip("ID for the encryption hint, only used if encrypted is true")]
    public string encryptionHintID = string.Empty;

    /// <summary>
    /// Compared to a level number by ESectionData.GetCollectablesForLevel, so it must match
    /// LevelData levelNumber.
    /// </summary>
    public string foundInLevelID;
    public int foundInLevelNumber;


    public string quadrantPosition;

    /// <summary>
    /// If true, the position text will not be updated when running QuadrantScene
    /// </summary>
    [Tooltip("If true, the position text will not be updated when running QuadrantScene")]
    public bool lockQuadrantPosition;

    public string titleID = string.Empty;
    public string descriptionID = string.Empty;

    /// <summary>
    /// If true, the collectable will be shown as encrypted in the matrix
    /// </summary>
    [Tooltip("If true, the collectable will be shown as encrypted in the matrix")] 
    public bool encrypted;

    /// <summary>
    /// Added height of description text: if it's -1 the general one will be used, for any number of 0 or heigher this local height will be used instead
    /// </summary>
    [Tooltip("Added height of description text: if it's -1 the general one will be used, for any number of 0 or heigher this local height will be used instead")]
    public float localTrivialHeight = -1;

    /// <summary>
    /// Empty by default so callers can iterate without a null check.
    /// </summary>
    public LinkInfo[] links = new LinkInfo[] { };

    public GameObject inspectView;

    /// <summary>
    /// The collage prefab to use
    /// </summary>
    [Tooltip("The collage prefab to use")]
    public GameObject collageView;

    public Sprite thumbnail;

    /// <summary>
    /// Set per collectable; ESectionData finds collectables through StorySet lists, not through
    /// this field.
    /// </summary>
    public StorySet partOfStorySet;

    [HideInInspector]  
    public bool objectiveCollectable;

    /// <summary>
    /// What should the collectable show?
    /// </summary>
    [Tooltip("What should the collectable show?")]
    public CollectableType collectableType;

    /// <summary>
    ///The movie to play
    /// </summary>
    [Tooltip("The movie to play")]
    [HideInInspector]
    public MultiPlatformMovieTexture movie;

    /// <summary>
    /// Prefab with characters and animation for the movie
    /// </summary>
    [Tooltip("Prefab with characters and animation for the movie")]
    [HideInInspector]
    public GameObject puppetAnimationForMovie;    

    /// <summary>
    /// Bundles for every collectable are read from the collectable asset folder on all platforms,
    /// despite the property name.
    /// </summary>
    protected override string AssetLoadDirPathIOS
    {
        get
        {
            return CollectableAssetHolder.StreamingAssetsReadDirPath;
        }
    }

    /// <summary>
    /// The radio prefab to use
    /// </summary>
    [Tooltip("The radio prefab to use")]
    [HideInInspector]
    public GameObject radio;
}
