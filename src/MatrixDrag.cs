/*
 * Drives the rotatable six-sided level cube in the matrix menu by turning swipes or arrow clicks
 * into 90-degree iTween rotations of an instantiated cube scene. After each rotation, CheckNewSide
 * raycasts from the cube camera to find the level face in view. It then rebuilds that level's
 * collectable grid and the neighbouring-face labels, and either unlocks input or runs the
 * completed-matrix sequence. BuildMatrixDrag must run first, after MatrixView is assigned, because
 * it caches the settings, controllers and text references that later methods use. The isRotating,
 * dragging, canDrag and matrixFirstTimePlaying flags gate input so that only one rotation runs at
 * a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Script that controlls the 3D MatrixCube in the UI.
/// Works with MatrixForRenderTexture to control the rotationg and locked position.
/// Check level that it is facing on screen.
/// Checks what other levels are around him.
/// </summary>
public class MatrixDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// prefab containing scene that is rendering to a render texture.
    /// </summary>
    public GameObject matrixPrefab;

    /// <summary>
    /// script component for matrixPrefab scene.
    /// </summary>
    MatrixForRenderTexture matrixScript;

    /// <summary>
    /// If the user can swipe to rotate the cube.
    /// </summary>
    bool canDrag = true;

    /// <summary>
    /// UiView_Matrix
    /// </summary>
    UiView_Matrix matrixView;

    /// <summary>
    /// Set by ShowUI for the level in showingLevel and read by InitMatrixCubeView, so ShowUI must
    /// run before InitMatrixCubeView after every level change.
    /// </summary>
    bool allMatrixItemsFoundInShownLevel;



    #region Text stuff

    /// <summary>
    /// Title, for some reason UI wants elements in canvas groups so we get the parent element of text(which is a canvas group)
    /// </summary>
    Text titleText;
    CanvasGroup titleTextCanvas;

    /// <summary>
    /// Level name, for some reason UI wants elements in canvas groups so we get the parent element of text(which is a canvas group)
    /// </summary>
    Text levelText;
    CanvasGroup levelTextCanvas;


    #endregion

    /// <summary>
    /// Groups holding the collectable grid, the arrows and the neighbour labels; they fade out
    /// together when a rotation starts and fade back in through FadeMatrixUiIn.
    /// </summary>
    public CanvasGroup matrixElements;

    public CanvasGroup arrows;

    public CanvasGroup otherSides;


    public Button arrowUp;

    public Button arrowDown;

    public Button arrowLeft;

    public Button arrowRight;

    /// <summary>
    /// Show the level number found by raycasting past each edge of the cube, or -1 when the hit
    /// collider has an unrecognised name.
    /// </summary>
    public Text miniTop;

    public Text miniBottom;

    public Text miniLeft;

    public Text miniRight;

    /// <summary>
    /// Tinted with the neighbouring level's colour from the settings, looked up from the matching
    /// mini text.
    /// </summary>
    public Image miniImageTop;

    public Image miniImageBottom;

    public Image miniImageLeft;

    public Image miniImageRight;



    /// <summary>
    /// script is using iTween to rotate the MatrixCube
    /// when isRotating stops the dragging until the cube has reached its destination
    /// </summary>
    bool isRotating = false;

    /// <summary>
    /// When we have started dragging
    /// </summary>
    bool dragging = false;

    /// <summary>
    /// The level number is reading from raycasting what side of the cube is in view.
    /// </summary>
    int showingLevel;

    /// <summary>
    /// Minimum drag delta, in pixels per drag event, along the dominant axis that counts as a
    /// swipe. With the default 20, a delta of (30, 5) is a right swipe, while (15, 5) is ignored.
    /// </summary>
    [HideInInspector]
    public float swipeSpeed = 20;

    /// <summary>
    /// Seconds a swipe direction flag stays set after a fast drag event; the drag must end within
    /// this window for OnEndDrag to rotate.
    /// </summary>
    [HideInInspector]
    public float swipeWait = 0.5f;

    /// <summary>
    /// Exactly one of the four is true after a fast drag event, and DragFast clears all four after
    /// swipeWait.
    /// </summary>
    bool dragFastUp;
    bool dragFastDown;
    bool dragFastLeft;
    bool dragFastRight;

    AppMaster aM;
    AppSettings aS;
    SceneController sC;

    /// <summary>
    /// Seconds CompletedMatrix waits after starting both "Play" animations before it starts the
    /// movie.
    /// </summary>
    public float firstTimeMatrixDelay = 2;
    /// <summary>
    /// While true, the drag handlers do nothing even if CanDrag is set, so the first-open animation
    /// cannot be interrupted.
    /// </summary>
    bool matrixFirstTimePlaying = false;


    /// <summary>
    /// If we want to use swipe mode or drag.
    /// </summary>
    public bool useSwipe = true;

    /// <summary>
    /// The <see cref="MatrixForRenderTexture"/> used by the <see cref="MatrixDrag"/>.
    /// </summary>
    public MatrixForRenderTexture MatrixScript
    {
        get
        {
            return matrixScript;
        }

        set
        {
            matrixScript = value;
        }
    }

    public UiView_Matrix MatrixView
    {
        get
        {
            return matrixView;
        }

        set
        {
            matrixView = value;
        }
    }

    /// <summary>
    /// Setting this also toggles the four arrow buttons, so click rotation and swipe rotation are
    /// locked and unlocked together.
    /// </summary>
    public bool CanDrag
    {
        get
        {
            return canDrag;
        }

        set
        {
            canDrag = value;
            arrowUp.interactable = value;
            arrowDown.interactable = value;
            arrowLeft.interactable = value;
            arrowRight.interactable = value;
        }
    }

    public int ShowingLevel
    {
        get
        {
            return showingLevel;
        }
    }

    #region Metod

    /// <summary>
    /// Instantiates the matrix prefab, hooks up the arrow buttons and shows the current level.
    /// </summary>
    public void BuildMatrixDrag()
    {
        // Cached here because every later method reads aM, aS and sC, so BuildMatrixDrag must be
        // called before any other member.
        aM = AppMaster.Instance;
        aS = aM.settings;
        sC = SceneController.Instance;
        if (matrixPrefab != null)
        {
            // The cube scene lives in its own instance; Close destroys it, so each BuildMatrixDrag
            // needs a matching Close.
            GameObject g = Instantiate(matrixPrefab);
            matrixScript = g.GetComponent<MatrixForRenderTexture>();

        }

        titleText = matrixView.title;
        titleTextCanvas = matrixView.titleCanvasGroup;

        levelText = matrixView.levelText;
        levelTextCanvas = matrixView.levelTextCanvas;

        if (arrowUp != null && arrowDown != null && arrowLeft != null && arrowRight != null)
        {
            // Arrow up and arrow down turn the cube about the world x axis, and arrow left and
            // arrow right turn it about the world y axis, each by a quarter turn.
            arrowUp.onClick.AddListener(() => { ClickRotate("x", -90); });

            arrowDown.onClick.AddListener(() => { ClickRotate("x", 90); });

            arrowLeft.onClick.AddListener(() => { ClickRotate("y", -90); });

            arrowRight.onClick.AddListener(() => { ClickRotate("y", 90); });
        }

        // Input stays locked here; InitMatrixCubeView or PlayMatrixFirstTime unlocks it later.
        CanDrag = false;

        // Orients the cube to the scene's current level before ShowUI reads showingLevel.
        ShowLevel(sC.currentLevel.levelNumber);
        ShowUI();
    }

    #endregion

    #region drag

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The dragging flag is only cleared at the end of ShowUI, so a drag that ends in a shake
        // leaves it set and the next drag still proceeds.
        if (canDrag && matrixFirstTimePlaying == false && dragging == false)
        {
            dragging = true;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (canDrag && matrixFirstTimePlaying == false && dragging == true)
        {
            // The delta is per event, not cumulative, so only a fast finger movement between two
            // events can exceed swipeSpeed; slow long drags never set a direction.
            Vector2 value = eventData.delta;

            if (useSwipe == true)
            {
                // The dominant axis wins. A delta of (-25, 40) is treated as vertical and, with
                // swipeSpeed 20, sets dragFastUp.
                if (Mathf.Abs(value.x) > Mathf.Abs(value.y))
                {
                    if (value.x > swipeSpeed)
                    {
                        dragFastUp = false;
                        dragFastDown = false;
                        dragFastLeft = false;
                        dragFastRight = true;
                        // Starts the timer that clears the direction flags after swipeWait.
                        StartCoroutine(DragFast());
                    }
                    else if (value.x < -swipeSpeed)
                    {
                        dragFastUp = false;
                        dragFastDown = false;
                        dragFastLeft = true;
                        dragFastRight = false;
                        StartCoroutine(DragFast());
                    }
                }
                else
                {
                    if (value.y > swipeSpeed)
                    {
                        dragFastUp = true;
                        dragFastDown = false;
                        dragFastLeft = false;
                        dragFastRight = false;
                        StartCoroutine(DragFast());
                    }
                    else if (value.y < -swipeSpeed)
                    {
                        dragFastUp = false;
                        dragFastDown = true;
                        dragFastLeft = false;
                        dragFastRight = false;
                        StartCoroutine(DragFast());
                    }
                }
            }
        }
    }

    IEnumerator DragFast()
    {

        // Each fast event starts its own timer, so the flags are cleared swipeWait seconds after
        // any one of them.
        yield return new WaitForSeconds(swipeWait);
        dragFastUp = false;
        dragFastDown = false;
        dragFastLeft = false;
        dragFastRight = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The direction is decided when the finger lifts, from whichever flag is still set at that
        // moment.
        if (canDrag && matrixFirstTimePlaying == false && useSwipe == true)
        {

            CanvasGroup playCGroup = matrixView.playMovieButton.GetComponent<CanvasGroup>();

            if (dragFastUp == true)
            {
                StartCoroutine(FadeCanvasGroup(titleTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(levelTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(matrixElements, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(arrows, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(otherSides, 0.2f, 0));

                // An upward swipe adds +90 about world x, which is the opposite sign of the up
                // arrow.
                RotateAdd("x", 90);
                StartCoroutine(FadeCanvasGroup(playCGroup, 0.2f, 0));

            }
            else if (dragFastDown == true)
            {
                StartCoroutine(FadeCanvasGroup(titleTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(levelTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(matrixElements, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(arrows, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(otherSides, 0.2f, 0));

                RotateAdd("x", -90);
                StartCoroutine(FadeCanvasGroup(playCGroup, 0.2f, 0));
            }
            else if (dragFastLeft == true)
            {
                StartCoroutine(FadeCanvasGroup(titleTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(levelTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(matrixElements, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(arrows, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(otherSides, 0.2f, 0));

                RotateAdd("y", 90);
                StartCoroutine(FadeCanvasGroup(playCGroup, 0.2f, 0));
            }
            else if (dragFastRight == true)
            {
                StartCoroutine(FadeCanvasGroup(titleTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(levelTextCanvas, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(matrixElements, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(arrows, 0.2f, 0));
                StartCoroutine(FadeCanvasGroup(otherSides, 0.2f, 0));

                // A right swipe adds -90 about world y, while the right arrow adds +90.
                RotateAdd("y", -90);
                StartCoroutine(FadeCanvasGroup(playCGroup, 0.2f, 0));
            }
            else
            {
                // With no fast direction still set, the cube shakes in place with a sound instead
                // of rotating, and the faded UI is left untouched.
                iTween.ShakeRotation(matrixScript.matrixParent.gameObject, iTween.Hash("x", 2f, "y", 2f, "space", Space.World, "time", .5f));
                sC.AudioPlayerInstance.Play2DAudio(aS.matrixShake);
            }
        }
    }

    /// <summary>
    /// Rotates the MatrixCube with iTween and checks the new side when the rotation is done.
    /// </summary>
    /// <param name="axis">what axis we are rotating on, x or y</param>
    /// <param name="value">so much to rotate us</param>
    void RotateAdd(string axis, float value)
    {
        // Further requests are dropped until CheckNewSide clears isRotating, so only one quarter
        // turn runs at a time.
        if (isRotating == false)
        {
            isRotating = true;
            // iTween calls CheckNewSide by name on this object when the 0.5 s tween finishes, so
            // renaming that method breaks the post-rotation update.
            iTween.RotateAdd(matrixScript.matrixTrans.gameObject, iTween.Hash("" + axis, value, "space", Space.World, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "CheckNewSide", "oncompletetarget", gameObject, "oncompleteparams", true));

            sC.AudioPlayerInstance.Play2DAudio(aS.matrixRotate);
        }

    }

    /// <summary>
    /// The order matters: CheckLevel updates showingLevel, ShowUI uses it to rebuild the grid and
    /// set allMatrixItemsFoundInShownLevel, and InitMatrixCubeView reads that flag. Rotation is
    /// unlocked last.
    /// </summary>
    void CheckNewSide()
    {
        CheckLevel();

        ShowUI();

        InitMatrixCubeView();

        isRotating = false;
    }

    void CheckLevel()
    {
        RaycastHit hitCheckNewLevel = new RaycastHit();

        // Casts 10 units along the cube camera's view. A miss, or a collider with another name,
        // leaves showingLevel at its previous value.
        Physics.Raycast(matrixScript.matrixCam.position, matrixScript.matrixCam.forward, out hitCheckNewLevel, 10);
        if (hitCheckNewLevel.collider != null)
        {

            if (hitCheckNewLevel.collider.name == "LEVEL 0")
            {
                showingLevel = 0;
            }
            else if (hitCheckNewLevel.collider.name == "LEVEL 1")
            {
                showingLevel = 1;
            }
            else if (hitCheckNewLevel.collider.name == "LEVEL 2")
            {
                showingLevel = 2;
            }
            else if (hitCheckNewLevel.collider.name == "LEVEL 3")
            {
                showingLevel = 3;
            }
            else if (hitCheckNewLevel.collider.name == "LEVEL 4")
            {
                showingLevel = 4;
            }
            else if (hitCheckNewLevel.collider.name == "LEVEL 5")
            {
                showingLevel = 5;
            }
        }
    }

    int CheckOtherSides(Ray ray)
    {
        RaycastHit hitCheckOtherSides = new RaycastHit();

        // Casts only 5 units, from points that ShowUI places 5 units off the cube centre and aims
        // back at it, so the ray hits the face on that side.
        Physics.Raycast(ray, out hitCheckOtherSides, 5);
        return ConvertName(hitCheckOtherSides.collider.name);
    }

    /// <summary>
    /// Maps the face collider names "LEVEL 0" to "LEVEL 5" onto 0 to 5; any other name gives -1.
    /// </summary>
    int ConvertName(string name)
    {
        switch (name)
        {
            case "LEVEL 0":
                {
                    return 0;
                }
            case "LEVEL 1":
                {
                    return 1;
                }
            case "LEVEL 2":
                {
                    return 2;
                }
            case "LEVEL 3":
                {
                    return 3;
                }
            case "LEVEL 4":
                {
                    return 4;
                }
            case "LEVEL 5":
                {
                    return 5;
                }
            default:
                {
                    return -1;
                }
        }
    }

    /// <summary>
    /// Takes the text written into a mini label rather than the number, so "-1" or any unknown text
    /// yields black.
    /// </summary>
    Color CheckOtherSidesColor(string number)
    {
        switch (number)
        {
            case "0":
                {
                    return aS.levelColor0;
                }
            case "1":
                {
                    return aS.levelColor1;
                }
            case "2":
                {
                    return aS.levelColor2;
                }
            case "3":
                {
                    return aS.levelColor3;
                }
            case "4":
                {
                    return aS.levelColor4;
                }
            case "5":
                {
                    return aS.levelColor5;
                }
            default:
                {
                    return Color.black;
                }
        }
    }

    void ShowUI()
    {
        // Rebuilds everything for showingLevel; called after every rotation and by
        // ChangeLevelToShow and BuildMatrixDrag.
        GoogleDataSheetWithKeysHolder dh = aS.menuTextDatabase;
        string language = aM.Language;

        #region Text stuff
        titleText.font = aS.titleFont;
        titleText.fontSize = aS.titleSize;
        titleText.color = aS.titleColor;
        // The title is the localised "Matrix_Title" text followed by the level number, for example
        // the title text and " 3".
        titleText.text = dh.GetData("Matrix_Title", language) + " " + showingLevel.ToString();

        levelText.font = aS.normalFont;
        levelText.color = aS.normalColor;
        // showingLevel indexes levelDataList directly, so the list needs an entry for every face
        // number from 0 to 5.
        levelText.text = dh.GetData(aM.eSectionData.levelDataList[showingLevel].levelNameID, language);

        // Each neighbour is found physically: a ray starts 5 units above, below, left or right of
        // the cube parent and points back toward it.
        miniTop.text = CheckOtherSides(new Ray(matrixScript.matrixParent.position + Vector3.up * 5, Vector3.down)).ToString();
        miniBottom.text = CheckOtherSides(new Ray(matrixScript.matrixParent.position + Vector3.down * 5, Vector3.up)).ToString();
        miniLeft.text = CheckOtherSides(new Ray(matrixScript.matrixParent.position + Vector3.left * 5, Vector3.right)).ToString();
        miniRight.text = CheckOtherSides(new Ray(matrixScript.matrixParent.position + Vector3.right * 5, Vector3.left)).ToString();

        miniImageTop.color = CheckOtherSidesColor(miniTop.text);
        miniImageBottom.color = CheckOtherSidesColor(miniBottom.text);
        miniImageLeft.color = CheckOtherSidesColor(miniLeft.text);
        miniImageRight.color = CheckOtherSidesColor(miniRight.text);
        #endregion

        List<Collectable> tempMatrixItemsFound = new List<Collectable>();

        // This first pass is needed because the encrypted-hint check inside the button loop reads
        // the flag before the loop's own count is known.
        allMatrixItemsFoundInShownLevel = true;
        foreach (Collectable col in aM.eSectionData.levelDataList[showingLevel].matrixElements)
        {
            if (!aM.collectablesFound.Contains(col))
            {
                allMatrixItemsFoundInShownLevel = false;
            }
        }

        bool showCorrectQuardant;
        // Quadrant info is shown for the level the player is in, or for any level whose completed
        // matrix has already been seen.
        if (aM.completedMatrixHasBeenSeen.Contains(aM.eSectionData.levelDataList[showingLevel]) || sC.currentLevel == aM.eSectionData.levelDataList[showingLevel])
        {
            showCorrectQuardant = true;
        }
        else
        {
            showCorrectQuardant = false;

        }

        // l pairs each collectable with the button at the same index in matrixView.matrixButtons,
        // so there must be at least as many buttons as elements.
        int l = 0;
        foreach (Collectable col in aM.eSectionData.levelDataList[showingLevel].matrixElements)
        {
            ButtonMatrixCollectable cObject = matrixView.matrixButtons[l];
            // Listeners are cleared because ShowUI reuses the same buttons on every rotation;
            // otherwise clicks would stack handlers from earlier levels.
            cObject.button.onClick.RemoveAllListeners();

            // Encryption animations are addressed from 1, so button 0 is animation 1. Each is
            // switched off here and may be switched back on below.
            matrixView.EncryptedAnimation(l + 1, false);

            if (col != null)
            {
                cObject.gameObject.SetActive(true);

                if (aM.collectablesFound.Contains(col))
                {
                    // The element is copied to a local before the lambda captures it, so each
                    // listener opens its own collectable.
                    Collectable collect = col;
                    cObject.button.onClick.AddListener(() => { sC.uiMenu.OpenCollectable(collect, true); });
                    cObject.button.onClick.AddListener(() => { sC.AudioPlayerInstance.Play2DAudio(aS.collectableMatrixClick); });

                    // Found items show their thumbnail in white; unfound items further down use
                    // the same thumbnail tinted black as a silhouette.
                    cObject.image.sprite = col.thumbnail;
                    cObject.image.color = Color.white;
                    cObject.button.interactable = true;

                    if (aM.collectablesFoundNotViewed.Contains(col))
                    {
                        if (cObject.newEffect != null)
                        {
                            cObject.newEffect.SetActive(true);
                        }
                    }
                    else
                    {
                        if (cObject.newEffect != null)
                        {
                            cObject.newEffect.SetActive(false);
                        }
                    }

                    tempMatrixItemsFound.Add(col);
                }
                else
                {
                    if (cObject.newEffect != null)
                    {
                        cObject.newEffect.SetActive(false);
                    }
                    cObject.image.sprite = col.thumbnail;
                    cObject.image.color = Color.black;

                    cObject.button.onClick.AddListener(() => { sC.AudioPlayerInstance.Play2DAudio(aS.canNotRedactSound); });
                }

                if (showCorrectQuardant == true)
                {

                    cObject.background.gameObject.SetActive(true);
                    cObject.quadrantText.gameObject.SetActive(false);
                    cObject.quadrantLetterText.gameObject.SetActive(true);
                    cObject.quadrantNumberText.gameObject.SetActive(true);

                    // An empty quadrantPosition blanks the letter and number. Otherwise index 0 is
                    // the letter and index 2 the number, so a three-character value "X_7" gives
                    // "X" and "7" and skips index 1.
                    if (col.quadrantPosition.Length > 0)
                    {

                        cObject.quadrantText.font = aS.normalFont;
                        cObject.quadrantText.fontSize = aS.normalSize;
                        cObject.quadrantText.color = aS.normalColor;

                        cObject.quadrantLetterText.font = aS.normalFont;
                        cObject.quadrantLetterText.fontSize = aS.normalSize;
                        cObject.quadrantLetterText.color = aS.normalColor;

                        cObject.quadrantNumberText.font = aS.normalFont;
                        cObject.quadrantNumberText.fontSize = aS.normalSize;
                        cObject.quadrantNumberText.color = aS.normalColor;

                        if (tempMatrixItemsFound.Contains(col))
                        {
                            cObject.quadrantLetterText.text = col.quadrantPosition.Substring(0, 1);
                            cObject.quadrantNumberText.text = col.quadrantPosition.Substring(2, 1);
                        }
                        else
                        {
                            // For an unfound item, the matching pickup in the scene is looked up
                            // by name. If it exists but is inactive in the hierarchy, "?" replaces
                            // the quadrant.
                            InteractiveObject_Pickup obj = sC.CollectibleObjects.GetCollectibleWithName(col.name);
                            if (obj != null)
                            {
                                if (!obj.gameObject.activeInHierarchy)
                                {
                                    cObject.quadrantText.text = "?";
                                    cObject.quadrantText.gameObject.SetActive(true);
                                    cObject.quadrantLetterText.gameObject.SetActive(false);
                                    cObject.quadrantNumberText.gameObject.SetActive(false);
                                }
                                else
                                {
                                    cObject.quadrantLetterText.text = col.quadrantPosition.Substring(0, 1);
                                    cObject.quadrantNumberText.text = col.quadrantPosition.Substring(2, 1);
                                }
                            }
                            else
                            {
                                cObject.quadrantLetterText.text = col.quadrantPosition.Substring(0, 1);
                                cObject.quadrantNumberText.text = col.quadrantPosition.Substring(2, 1);
                            }
                        }

                    }
                    else
                    {

                        cObject.quadrantLetterText.text = string.Empty;

                        cObject.quadrantNumberText.text = string.Empty;

                    }

                    // Encrypted items get white text on a coloured background. The hint animation
                    // plays only when every item in the level is found, this is the furthest level
                    // reached and hints are enabled.
                    if (col.encrypted && showCorrectQuardant == true)
                    {
                        cObject.quadrantText.color = Color.white;
                        cObject.quadrantLetterText.color = Color.white;
                        cObject.quadrantNumberText.color = Color.white;
                        cObject.background.color = new Color32(236, 12, 212, 255);
                        if (tempMatrixItemsFound.Contains(col) && allMatrixItemsFoundInShownLevel == true && showingLevel == aM.MaxLevelReached && sC.ShowEncryptionHints == true)
                        {
                            matrixView.EncryptedAnimation(l + 1, true);
                        }

                    }
                    else
                    {
                        cObject.background.color = Color.white;
                    }
                }
                else
                {
                    cObject.background.gameObject.SetActive(false);
                }
            }
            else
            {
                cObject.gameObject.SetActive(false);
                // A null element hides its button, but l still advances, so later elements keep
                // their button positions.
                Debug.Log("Some of the matrixElements in currentLevel are empty, there should be 9 collectables in the list");
            }
            l++;
        }

        // Recomputed by count: the level is complete only when every element landed in
        // tempMatrixItemsFound, so a null element prevents completion.
        if (tempMatrixItemsFound.Count == aM.eSectionData.levelDataList[showingLevel].matrixElements.Count)
        {
            allMatrixItemsFoundInShownLevel = true;
        }
        else
        {
            allMatrixItemsFoundInShownLevel = false;
        }
        // The end of the UI rebuild is what re-arms OnBeginDrag for the next drag.
        dragging = false;
    }

    public void InitMatrixCubeView()
    {
        GoogleDataSheetWithKeysHolder dh = aS.menuTextDatabase;
        string language = aM.Language;


        // A complete level is recorded in completedMatrixHasBeenSeen once, with no duplicates,
        // which makes later ShowUI calls show its quadrants.
        if (allMatrixItemsFoundInShownLevel == true)
        {
            if (!aM.completedMatrixHasBeenSeen.Contains(aM.eSectionData.levelDataList[showingLevel]))
            {
                aM.completedMatrixHasBeenSeen.Add(aM.eSectionData.levelDataList[showingLevel]);
            }

            if (matrixView.playMovieButton != null && matrixView.playMovieButtonBig != null)
            {
                // Listeners are replaced rather than added, because this runs after every rotation
                // onto a complete level.
                matrixView.playMovieButton.onClick.RemoveAllListeners();
                matrixView.playMovieButton.onClick.AddListener(() => { matrixView.DoPlayMovie(false); });
                matrixView.playMovieImage.sprite = matrixView.playButtonPlay;

                matrixView.playMovieButtonBig.onClick.RemoveAllListeners();
                matrixView.playMovieButtonBig.onClick.AddListener(matrixView.PlayOrResumeMovie);

                matrixView.pauseMovieButtonBig.onClick.RemoveAllListeners();
                matrixView.pauseMovieButtonBig.onClick.AddListener(matrixView.PauseMovie);

                if (matrixView.playMovieButtonText != null)
                {
                    matrixView.playMovieButtonText.font = aS.normalFont;
                    matrixView.playMovieButtonText.color = aS.normalColor;
                    matrixView.playMovieButtonText.text = dh.GetData("MovieButton", language);
                }

                // The first time a completed level's movie is unseen, input and the menu are
                // locked and CompletedMatrix plays; Close sets the menu back to interactable.
                if (!aM.completedMatrixMovieHasBeenSeen.Contains(aM.eSectionData.levelDataList[showingLevel]))
                {
                    if (aS.completedMatrixCelebration != null)
                    {
                        sC.AudioPlayerInstance.Play2DAudio(aS.completedMatrixCelebration);
                    }

                    CanDrag = false;
                    SceneController.Instance.uiMenu.Interactable = false;
                    StartCoroutine(CompletedMatrix());

                }
                else
                {
                    // When the movie has already been seen, the small play button fades in and the
                    // big one stays hidden.
                    CanDrag = true;
                    StartCoroutine(FadeCanvasGroup(titleTextCanvas, 0.2f, 1));
                    StartCoroutine(FadeCanvasGroup(levelTextCanvas, 0.2f, 1));
                    FadeMatrixUiIn();

                    matrixView.playMovieButtonBig.gameObject.SetActive(false);
                    matrixView.playMovieButton.gameObject.SetActive(true);

                    CanvasGroup playCGroup = matrixView.playMovieButton.GetComponent<CanvasGroup>();
                    StartCoroutine(FadeCanvasGroup(playCGroup, 0.2f, 1));
                }
            }
        }
        else
        {
            // For an incomplete level, all movie controls are hidden and dragging is unlocked.
            if (matrixView.playMovieButton != null)
            {
                matrixView.playMovieButton.gameObject.SetActive(false);
            }
            if (matrixView.playMovieNewEffect != null)
            {
                matrixView.playMovieNewEffect.SetActive(false);
            }
            if (matrixView.playMovieButtonBig != null)
            {
                matrixView.playMovieButtonBig.gameObject.SetActive(false);
            }

            CanDrag = true;
            StartCoroutine(FadeCanvasGroup(titleTextCanvas, 0.2f, 1));
            StartCoroutine(FadeCanvasGroup(levelTextCanvas, 0.2f, 1));
            FadeMatrixUiIn();
        }
    }

    /// <summary>
    /// Fade-in and fade-out act on the same three groups that rotations hide.
    /// </summary>
    public void FadeMatrixUiIn()
    {
        StartCoroutine(FadeCanvasGroup(matrixElements, 0.2f, 1));
        StartCoroutine(FadeCanvasGroup(arrows, 0.2f, 1));
        StartCoroutine(FadeCanvasGroup(otherSides, 0.2f, 1));
    }

    public void FadeMatrixUiOut()
    {
        StartCoroutine(FadeCanvasGroup(matrixElements, 0.2f, 0));
        StartCoroutine(FadeCanvasGroup(arrows, 0.2f, 0));
        StartCoroutine(FadeCanvasGroup(otherSides, 0.2f, 0));
    }

    public IEnumerator CompletedMatrix()
    {
        // Both the UI animator and the cube's animator play "Play" together before the delay.
        matrixView.animator.Play("Play");
        matrixScript.animator.Play("Play");
        yield return new WaitForSeconds(firstTimeMatrixDelay);
        matrixView.PlayOrResumeMovie();
        CanvasGroup playCGroup = matrixView.playMovieButtonBig.GetComponent<CanvasGroup>();
        StartCoroutine(FadeCanvasGroup(playCGroup, 0.2f, 1));

    }

    /// <summary>
    /// t advances by deltaTime/speed, so with speed 0.2 at 60 fps each frame adds about 0.083 and
    /// the fade takes about 12 frames. The alpha is set exactly to targetValue afterwards, because
    /// t rarely lands on 1.
    /// </summary>
    public IEnumerator FadeCanvasGroup(CanvasGroup cGroup, float speed, float targetValue)
    {
        // The starting alpha is captured once, so two fades running on the same group at the same
        // time both write to it each frame.
        float alpha = cGroup.alpha;

        for (float t = 0f; t < 1; t += Time.deltaTime / speed)
        {
            cGroup.alpha = Mathf.Lerp(alpha, targetValue, t);
            yield return null;
        }
        cGroup.alpha = targetValue;
    }

    public void Close()
    {
        SceneController.Instance.uiMenu.Interactable = true;
        // Destroys the cube instance created in BuildMatrixDrag; matrixScript is not cleared.
        Destroy(matrixScript.gameObject);
    }

    void ShowLevel(int level)
    {
        // Each level sets an absolute cube rotation rather than adding to it. showingLevel then
        // comes from CheckLevel's raycast, not from the argument.
        if (level == 0)
        {
            matrixScript.matrixTrans.rotation = Quaternion.Euler(90, 0, 0);
            CheckLevel();
        }
        else if (level == 1)
        {
            matrixScript.matrixTrans.rotation = Quaternion.Euler(0, 0, 0);
            CheckLevel();
        }
        else if (level == 2)
        {
            matrixScript.matrixTrans.rotation = Quaternion.Euler(0, 270, 0);
            CheckLevel();
        }
        else if (level == 3)
        {
            matrixScript.matrixTrans.rotation = Quaternion.Euler(0, 90, 0);
            CheckLevel();
        }
        else if (level == 4)
        {
            matrixScript.matrixTrans.rotation = Quaternion.Euler(-90, 0, 0);
            CheckLevel();
        }
        else if (level == 5)
        {
            matrixScript.matrixTrans.rotation = Quaternion.Euler(0, 180, 0);
            CheckLevel();
        }
        else
        {
            // Values outside 0 to 5 leave both the rotation and showingLevel unchanged.
            Debug.Log("supplied int must be between 0-5");
        }
    }

    void ClickRotate(string axis, float angle)
    {
        CanvasGroup playCGroup = matrixView.playMovieButton.GetComponent<CanvasGroup>();

        // Uses the same fades as a swipe, except that the title fades toward 1 here.
        StartCoroutine(FadeCanvasGroup(titleTextCanvas, 0.2f, 1));
        StartCoroutine(FadeCanvasGroup(levelTextCanvas, 0.2f, 0));
        StartCoroutine(FadeCanvasGroup(matrixElements, 0.2f, 0));
        StartCoroutine(FadeCanvasGroup(arrows, 0.2f, 0));
        StartCoroutine(FadeCanvasGroup(otherSides, 0.2f, 0));
        RotateAdd(axis, angle);
        StartCoroutine(FadeCanvasGroup(playCGroup, 0.2f, 0));
    }

    /// <summary>
    /// Jumps straight to a level without animation and refreshes the grid. It does not call
    /// InitMatrixCubeView, so CanDrag and the movie buttons keep their current state.
    /// </summary>
    public void ChangeLevelToShow(int level)
    {
        ShowLevel(level);
        ShowUI();
    }

    /// <summary>
    /// when opening the matrix for the first time show instructions
    /// </summary>
    public void MatrixFirstTime()
    {
        StartCoroutine(PlayMatrixFirstTime());
    }

    IEnumerator PlayMatrixFirstTime()
    {
        CanDrag = false;
        matrixFirstTimePlaying = true;
        // The groups are deactivated during the opening animation; their alpha is zeroed before
        // they are reactivated, so they reappear by fading in rather than popping.
        matrixElements.gameObject.SetActive(false);
        arrows.gameObject.SetActive(false);
        otherSides.gameObject.SetActive(false);
        matrixScript.animator.Play("Matrix_First_Open");
        aM.AudioPlayerInstance.Play2DAudio(aS.firstTimeMatrixSound);
        // The 1.7 s wait gives the "Matrix_First_Open" animation time to play, and input unlocks
        // only 1 s after the fade starts.
        yield return new WaitForSeconds(1.7f);
        matrixElements.alpha = 0;
        arrows.alpha = 0;
        otherSides.alpha = 0;
        matrixElements.gameObject.SetActive(true);
        arrows.gameObject.SetActive(true);
        otherSides.gameObject.SetActive(true);
        FadeMatrixUiIn();
        yield return new WaitForSeconds(1);
        CanDrag = true;
        matrixFirstTimePlaying = false;
    }

    #endregion
}
