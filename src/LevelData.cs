using UnityEngine;
using System.Collections.Generic;

public class LevelData : ScriptableObject
{
    /// <summary>
    /// The ID of the level name
    /// </summary>
    [Tooltip("The ID of the level name")]
    public string levelNameID;

    /// <summary>
    /// The number of the level 0-5
    /// </summary>
    [Tooltip("The number of the level 0-5")]
    [Range(0,5)]
    public int levelNumber;

    /// <summary>
    /// The collectables that should be in the matrix in this level, there should be exactly 9 collectables. The order of the collectables in the list determines where in the matrix they are drawn
    /// </summary>
    [HideInInspector]
    [Tooltip("The collectables that should be in the matrix in this level, there should be exactly 9 collectables. The order of the collectables in the list determines where in the matrix they are drawn")]
    public List<Collectable> matrixElements;

    /// <summary>
    /// Sprite to use in the matrix icon on the menubar
    /// </summary>
    [Tooltip("Sprite to use in the matrix icon on the menubar")]
    public Sprite matrixSprite;

    /// <summary>
    /// A movie (MovieTexture) of file type: .mov, .mp4, etc.
    /// </summary>
    [Tooltip("A movie (MovieTexture) of file type: .mov, .mp4, etc.")]
    public MultiPlatformMovieTexture movie;

    /// <summary>
    /// Prefab with characters and animation for T and Dad
    /// </summary>
    [Tooltip("Prefab with characters and animation for T and Dad")]
    public GameObject puppetAnimationForMovie;

    /// <summary>
    /// Hidden counters filled elsewhere; redOwls is summed by ESectionData.GetTotalRedOwls.
    /// </summary>
    [HideInInspector]
    public int ferritCores;
    [HideInInspector]
    public int redOwls;
}
