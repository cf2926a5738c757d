/*
 * Drives a character's face built from separate parts for mouth, eyes and brows, each showing a
 * rectangle of an atlas texture chosen by a FacialExpression. Update reapplies the expression when
 * it changes. In play mode it also moves the brow transforms toward a look-at target from the
 * puppet master and steps a blink in stages. Expressions arrive through SetExpressionExternally,
 * PlayFacialExpressionGroup or PlaySequence; each first calls EnsureRegisterSequenceDone, which
 * stops running coroutines and fires the previous sequence's done callback. SetElement is the one
 * place that writes UVs, texture, position and scale onto a part.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Update also runs in edit mode, so editing an expression asset redraws the face; the
/// Application.isPlaying checks keep look-at and blinking to play mode.
/// </summary>
[ExecuteInEditMode]
public class CharacterFace : MonoBehaviour
{
    [Tooltip("Can be overridden by setting expressions from PlayMaker")]
    public bool blinkIsPrevented = false;
    [Tooltip("Can be overridden by setting expressions from PlayMaker")]
    public bool looksAtTalkerIsPrevented = false;
    /// <summary>
    /// Blink stage length in seconds; Update divides the time since nextBlinkTime by it, so stages
    /// 1 and 2 each last 0.05 s.
    /// </summary>
    private const float blinkPhaseLength = 0.05f;
    /// <summary>
    /// Bounds of the random wait between the end of one blink and the start of the next.
    /// </summary>
    private const float minBlinkInterval = 1f;
    private const float maxBlinkInterval = 12f;

    private int lastBlinkPhase = -1;
    /// <summary>
    /// Starts at 0, so the first blink begins as soon as play starts.
    /// </summary>
    private float nextBlinkTime = 0f;
    /// <summary>
    /// Hash of the last applied expression, compared only in the editor so that edits to the asset
    /// itself are picked up.
    /// </summary>
    private int lastFacialExpressionHashCode = -1;
    private Texture2D lastFacialElementsTexture = null;

    public FacialExpression standardExpression;
    private FacialExpression currentExpression;

    public float lookatMaxDistanceSquared = 100f;

    public Transform mouthTransform;

    public Transform eyeLTransform;
    public Transform eyeRTransform;
    public Transform eyeBrowLTransform;
    public Transform eyeBrowRTransform;

    /// <summary>
    /// Filled by GetFacialMaterials; SetElement writes UV offset, UV scale and texture into these.
    /// </summary>
    private Material eyeLMaterial;
    private Material eyeRMaterial;
    private Material eyeBrowLMaterial;
    private Material eyeBrowRMaterial;
    private Material mouthMaterial;

    /// <summary>
    /// Pupil rest points in each eye's local space, used by MakeEyesLookAt and
    /// TestPupilCenterPosition.
    /// </summary>
    public Vector2 pupilLeftCenterPos = new Vector2(0, 0);
    public Vector2 pupilRightCenterPos = new Vector2(0, 0);

    private const float eyesInFrontOffset = 0.003f; //little bit of separation between eye and brow (depth)

    /// <summary>
    /// MakeEyesLookAt scales a direction of at most unit length by eyeSensitivity, then clamps the
    /// result to eyeMaxMovement.
    /// </summary>
    public float eyeSensitivity = 0.03f;
    public float eyeMaxMovement = 0.06f;


    /// <summary>
    /// Cache for InferedFacialParent; null until it is first read.
    /// </summary>
    private Transform inferedFacialParent = null;

    /// <summary>
    /// Local positions of the brow transforms right after UpdateExpression, restored by
    /// ResetEyePosition.
    /// </summary>
    private Vector3 lastExpressionPupilPosLeft;
    private Vector3 lastExpressionPupilPosRight;
    /// <summary>
    /// Last expression applied outside the editor, compared by reference only.
    /// </summary>
    private FacialExpression lastExpressionNonEditor;
    /// <summary>
    /// Target from the previous frame, reused when the puppet master returns this face's own
    /// MyLookAtTrans.
    /// </summary>
    private Transform lastLookAtTransform;

    /// <summary>
    /// Layer index looked up in each Awake and shared by all faces.
    /// </summary>
    private static int T_IN_UI_LAYER;

    public FacialExpression CurrentExpression { get { return currentExpression; } }
    public Transform MyLookAtTrans { get { return eyeRTransform; } }
    public Transform InferedFacialParent
    {
        get
        {
            // While GetFacialParent returns null, it runs again on every read.
            if (inferedFacialParent == null)
            {
                inferedFacialParent = GetFacialParent();
            }
            return inferedFacialParent;
        }
    }

    void Awake()
    {
        T_IN_UI_LAYER = LayerMask.NameToLayer("T in UI");
        // Materials must be fetched before UpdateExpression, which writes into them.
        GetFacialMaterials();

        currentExpression = standardExpression;

        if (standardExpression != null)
        {
            // UpdateExpression records the brow positions that ResetEyePosition then restores.
            UpdateExpression();
            ResetEyePosition();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Falls back to standardExpression on each frame where nothing else is set.
        if (currentExpression == null)
        {
            currentExpression = standardExpression;
        }

        int expressionHash = currentExpression == null ? -1 : currentExpression.GetCustomHashCode();
        // The editor compares content hashes, so tweaking fields of the same asset re-renders; a
        // build compares references only, so a different expression object is needed.
        if (Application.isEditor)
        {
            if (expressionHash != lastFacialExpressionHashCode)
            {
                lastFacialExpressionHashCode = expressionHash;
                UpdateExpression();
            }
        }
        else if (currentExpression != null && currentExpression != lastExpressionNonEditor)
        {
            lastExpressionNonEditor = currentExpression;
            UpdateExpression();
        }

        if (Application.isPlaying)
        {
            Transform lookAtTarget = SceneController.Instance.
                PuppetMasterInstance.GetLatestNearLookatTarget(transform, lookatMaxDistanceSquared);
            bool noTalker = lookAtTarget == null;

            // This character's own layer; faces on the "T in UI" layer take the branch that works
            // in eye space instead of camera space.
            int lookAtTargetLayer = gameObject.layer;

            // The face must not look at its own eye, so it keeps the previous target.
            if (lookAtTarget == MyLookAtTrans)
            {
                lookAtTarget = lastLookAtTransform;
            }

            if (lookAtTarget != null && !looksAtTalkerIsPrevented)
            {
                MakeEyesLookAt(lookAtTarget.position, lookAtTargetLayer != T_IN_UI_LAYER);
            }
            else
            {
                ResetEyePosition();
            }
            if (noTalker && lastLookAtTransform != null)
            {
                ResetEyePosition();
            }
            // Stores the substituted target, so a self-hit keeps the old one across frames.
            lastLookAtTransform = lookAtTarget;

            // Squared distance: 20 * 20 means faces more than 20 units from the active camera do
            // not blink.
            float distanceToCam = Vector3.SqrMagnitude(SceneController.Instance.ActiveCamera.transform
                .position - transform.position);
            // Stage index: 0 or negative before nextBlinkTime, then 1, 2, 3… per 0.05 s. Example:
            // nextBlinkTime 10 and time 10.07 give 1.4, truncated to 1 (half closed). Values of 0
            // or below select no branch.
            int blinkPhase = blinkIsPrevented || distanceToCam >= 20 * 20 ? 0 :
                (int) ((Time.time - nextBlinkTime) / blinkPhaseLength);

            if (blinkPhase != lastBlinkPhase && blinkPhase != 0)
            {
                AppSettings settings = AppMaster.Instance.settings;
                if (blinkPhase == 1)
                {
                    SetBlinkPhase(settings.halfClosedEyeLeft, settings.halfClosedEyeRight, true);
                }
                else if (blinkPhase == 2)
                {
                    SetBlinkPhase(settings.closedEyeLeft, settings.closedEyeRight, true);
                }
                else if (blinkPhase >= 3)
                {
                    SetBlinkPhase(currentExpression.eyeL.element, currentExpression.eyeR.element, false);
                    nextBlinkTime = Time.time + Random.Range(minBlinkInterval, maxBlinkInterval);
                }
            }
            lastBlinkPhase = blinkPhase;
        }
    }

    /// <summary>
    /// Swaps only the eye elements, keeping each eye's offset and size by copying the current
    /// PlacedFacialElement. While the eyes close, brows are hidden by passing null with
    /// enforceEmpty; on reopening they return with the depth offset. An eye whose current element
    /// is null is left untouched.
    /// </summary>
    private void SetBlinkPhase(FacialElement eyeL, FacialElement eyeR, bool hideEyeBrows)
    {
        if (currentExpression.eyeL.element != null)
        {
            PlacedFacialElement newEyeL = new PlacedFacialElement(CurrentExpression.eyeL);
            newEyeL.element = eyeL;
            SetElement(eyeLTransform, eyeLMaterial, newEyeL, true, Vector3.zero);
        }
        if (currentExpression.eyeR.element != null)
        {
            PlacedFacialElement newEyeR = new PlacedFacialElement(CurrentExpression.eyeR);
            newEyeR.element = eyeR;
            SetElement(eyeRTransform, eyeRMaterial, newEyeR, true, Vector3.zero);
        }

        if (hideEyeBrows)
        {
            if (CurrentExpression.eyeBrowL != null)
            {
                SetElement(eyeBrowLTransform, eyeBrowLMaterial, null, true, Vector3.zero);
            }
            if (CurrentExpression.eyeBrowR != null)
            {
                SetElement(eyeBrowRTransform, eyeBrowRMaterial, null, true, Vector3.zero);
            }
        }
        else
        {
            if (CurrentExpression.eyeBrowL != null)
            {
                SetElement(eyeBrowLTransform, eyeBrowLMaterial, CurrentExpression.eyeBrowL, true, new Vector3(0, 0, eyesInFrontOffset));
            }
            if (CurrentExpression.eyeBrowR != null)
            {
                SetElement(eyeBrowRTransform, eyeBrowRMaterial, CurrentExpression.eyeBrowR, true, new Vector3(0, 0, eyesInFrontOffset));
            }
        }
    }

    /// <summary>
    /// In play mode, .material gives this renderer its own copy, so UV changes do not reach other
    /// faces that share the asset; in edit mode, sharedMaterial avoids making copies. The HashSet
    /// visits a texture shared by several parts once, and the negative mip bias makes it sample a
    /// sharper mip level.
    /// </summary>
    private void GetFacialMaterials()
    {
        if (Application.isPlaying)
        {
            eyeLMaterial = eyeLTransform.GetComponent<MeshRenderer>().material;
            eyeRMaterial = eyeRTransform.GetComponent<MeshRenderer>().material;
            eyeBrowLMaterial = eyeBrowLTransform.GetComponent<MeshRenderer>().material;
            eyeBrowRMaterial = eyeBrowRTransform.GetComponent<MeshRenderer>().material;
            mouthMaterial = mouthTransform.GetComponent<MeshRenderer>().material;
        }
        else
        {
            eyeLMaterial = eyeLTransform.GetComponent<MeshRenderer>().sharedMaterial;
            eyeRMaterial = eyeRTransform.GetComponent<MeshRenderer>().sharedMaterial;
            eyeBrowLMaterial = eyeBrowLTransform.GetComponent<MeshRenderer>().sharedMaterial;
            eyeBrowRMaterial = eyeBrowRTransform.GetComponent<MeshRenderer>().sharedMaterial;
            mouthMaterial = mouthTransform.GetComponent<MeshRenderer>().sharedMaterial;
        }
        if (eyeLMaterial != null && eyeRMaterial != null && eyeBrowLMaterial != null
            && eyeBrowRMaterial != null && mouthMaterial != null)
        {
            var facialTextures = new HashSet<Texture>() { eyeLMaterial.mainTexture,
                eyeRMaterial.mainTexture, eyeBrowLMaterial.mainTexture, eyeBrowRMaterial.mainTexture, mouthMaterial.mainTexture };

            foreach (Texture t in facialTextures)
            {
                if (t != null)
                {
                    t.mipMapBias = -1f;
                }
            }
        }
    }

    /// <summary>
    /// Applies all five slots. With enforceEmptyElements, a slot without an element is scaled to
    /// zero; otherwise it keeps what it showed before. Brows get the small forward depth offset.
    /// </summary>
    private void UpdateExpression()
    {
        SetElement(mouthTransform, mouthMaterial, currentExpression.mouth,
                currentExpression.enforceEmptyElements, Vector3.zero);
        SetElement(eyeLTransform, eyeLMaterial, currentExpression.eyeL,
                currentExpression.enforceEmptyElements, Vector3.zero);
        SetElement(eyeRTransform, eyeRMaterial, currentExpression.eyeR,
                currentExpression.enforceEmptyElements, Vector3.zero);
        SetElement(eyeBrowLTransform, eyeBrowLMaterial, currentExpression.eyeBrowL,
                currentExpression.enforceEmptyElements, new Vector3(0, 0, eyesInFrontOffset));
        SetElement(eyeBrowRTransform, eyeBrowRMaterial, currentExpression.eyeBrowR,
                currentExpression.enforceEmptyElements, new Vector3(0, 0, eyesInFrontOffset));
        // Saved after placement, so that ResetEyePosition returns the brows to this expression's
        // layout.
        lastExpressionPupilPosLeft = eyeBrowLTransform.localPosition;
        lastExpressionPupilPosRight = eyeBrowRTransform.localPosition;
    }

    /// <summary>
    /// Places the brow transforms on each eye, shifted toward the target. With adaptToCamAngle, the
    /// direction from the eye midpoint is turned into camera space, with x mirrored when the facial
    /// parent's lossy x scale is positive. Otherwise the target's local position, averaged over
    /// both eyes, is used.
    /// </summary>
    public void MakeEyesLookAt(Vector3 position, bool adaptToCamAngle)
    {
        Vector3 rotation;
        if (adaptToCamAngle)
        {
            var lookatDir = (position - (eyeLTransform.position + eyeRTransform.position) * 0.5f).normalized;
            rotation = SceneController.Instance.ActiveCamera.transform.InverseTransformDirection(lookatDir);
            if (InferedFacialParent.lossyScale.x > 0)
            {
                rotation.x *= -1;
            }
        }
        else
        {
            rotation = (eyeLTransform.InverseTransformPoint(position) +
                eyeRTransform.InverseTransformPoint(position)) * 0.5f;
        }

        // After normalizing and dropping z, the vector is at most 1 long. For example, (0.6, 0,
        // 0.8) becomes (0.6, 0, 0), and with eyeSensitivity 0.03 that is a shift of 0.018. The
        // clamp below only acts when eyeSensitivity exceeds eyeMaxMovement.
        rotation.Normalize();
        rotation.z = 0;
        Vector3 moveVec = rotation * eyeSensitivity;
        var moveVecMagnitude = moveVec.magnitude;
        if (moveVecMagnitude > eyeMaxMovement)
        {
            moveVec *= eyeMaxMovement / moveVecMagnitude; //shorten vector
        }

        // The shift is added to the pupil centre and depth offset in eye-local space, then
        // converted to world space.
        eyeBrowLTransform.position = eyeLTransform.TransformPoint(moveVec +
            new Vector3(pupilLeftCenterPos.x, pupilLeftCenterPos.y, eyesInFrontOffset));
        eyeBrowRTransform.position = eyeRTransform.TransformPoint(moveVec +
            new Vector3(pupilRightCenterPos.x, pupilRightCenterPos.y, eyesInFrontOffset));
    }

    public void ResetEyePosition()
    {
        eyeBrowLTransform.localPosition = lastExpressionPupilPosLeft;
        eyeBrowRTransform.localPosition = lastExpressionPupilPosRight;
    }

    /// <summary>
    /// Maps a placed element onto a part: the atlas rectangle becomes the material's texture offset
    /// and scale, and position and scale come from the placement. Without an element, enforceEmpty
    /// hides the part by zero scale; otherwise the part is left as it was.
    /// </summary>
    private void SetElement(Transform elemTransform, Material elemMaterial, PlacedFacialElement pFElement,
        bool enforceEmpty, Vector3 offset)
    {
        if (pFElement != null && pFElement.element != null)
        {
            Rect uvs;
            Vector3 pos, scale;
            pFElement.GetRelativeUVsPositionAndScaleForPlacedElement(out pos, out scale, out uvs);
            elemMaterial.mainTextureOffset = new Vector2(uvs.xMin, uvs.yMin);
            elemMaterial.mainTextureScale = new Vector2(uvs.width, uvs.height);
            elemMaterial.mainTexture = pFElement.element.referenceElementsTexture;

            elemTransform.localPosition = pos + offset;
            elemTransform.localScale = scale;
        }
        else if (enforceEmpty)
        {
            elemTransform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// EnsureRegisterSequenceDone must run first because it clears blinkIsPrevented, which is then
    /// set from the argument.
    /// </summary>
    public void SetExpressionExternally(FacialExpression fE,
        bool preventBlink, bool preventLookAtTalker = false)
    {
        EnsureRegisterSequenceDone();
        blinkIsPrevented = preventBlink;
        looksAtTalkerIsPrevented = preventLookAtTalker;
        SetExpression(fE);
    }

    /// <summary>
    /// An expression with enforceEmptyElements replaces the current one. Otherwise ProduceMerged
    /// builds a new one, taking each slot from fE where its element is set and from the current
    /// expression elsewhere.
    /// </summary>
    private void SetExpression(FacialExpression fE)
    {
        currentExpression = fE.enforceEmptyElements ? fE : currentExpression.ProduceMerged(fE);
    }

    /// <summary>
    /// Returns the parent of the first assigned part, in the order left brow, right brow, left eye,
    /// right eye, mouth; returns null when none is set.
    /// </summary>
    private Transform GetFacialParent()
    {
        Transform parent = null;

        if (eyeBrowLTransform != null)
        {
            parent = eyeBrowLTransform.parent;
        }
        else if (eyeBrowRTransform != null)
        {
            parent = eyeBrowRTransform.parent;
        }
        else if (eyeLTransform != null)
        {
            parent = eyeLTransform.parent;
        }
        else if (eyeRTransform != null)
        {
            parent = eyeRTransform.parent;
        }
        else if (mouthTransform != null)
        {
            parent = mouthTransform.parent;
        }
        return parent;
    }

    public void TestPupilCenterPosition()
    {
        eyeBrowLTransform.position = eyeLTransform.TransformPoint(pupilLeftCenterPos) + (eyeLTransform.forward * eyesInFrontOffset);
        eyeBrowRTransform.position = eyeRTransform.TransformPoint(pupilRightCenterPos) + (eyeLTransform.forward * eyesInFrontOffset);
    }

    public void ResetPupilsToExpression()
    {
        UpdateExpression();
    }

    /// <summary>
    /// Moves the eyes' parent along its local y axis to the given value.
    /// </summary>
    public void ChangeFaceDephPosition(float newY)
    {
        Transform parent = eyeLTransform.parent;
        parent.localPosition = new Vector3(parent.localPosition.x, newY, parent.localPosition.z);
    }

    /// <summary>
    /// A maxTime of -1 lets the group cycle until another call stops it.
    /// </summary>
    public void PlayFacialExpressionGroup(SequentialFacialElementGroup sFEG,
        bool preventBlink, bool preventLookAtTalker = false)
    {
        EnsureRegisterSequenceDone();
        blinkIsPrevented = preventBlink;
        looksAtTalkerIsPrevented = preventLookAtTalker;
        StartCoroutine(PlayGroupRoutine(sFEG, -1));
    }

    public void PlaySequence(FacialElementSequence fES,
        bool loop, System.Action doneDelegate, bool preventBlink, bool preventLookAtTalker = false)
    {
        EnsureRegisterSequenceDone();
        blinkIsPrevented = preventBlink;
        looksAtTalkerIsPrevented = preventLookAtTalker;
        StartCoroutine(SequenceCoRoutine(fES, loop));
        // Stored after the coroutine starts; EnsureRegisterSequenceDone invokes it when the
        // sequence ends or when any later play call interrupts it.
        SequenceDoneDelegate = doneDelegate;
    }

    private System.Action SequenceDoneDelegate;

    /// <summary>
    /// The delegate is cleared before it is called, so a callback that starts another sequence does
    /// not fire it twice.
    /// </summary>
    private void EnsureRegisterSequenceDone()
    {
        blinkIsPrevented = false;
        StopAllCoroutines();
        if (SequenceDoneDelegate != null)
        {
            System.Action done = SequenceDoneDelegate;
            SequenceDoneDelegate = null;
            done();
        }
    }

    /// <summary>
    /// Shows the group's expressions in turn, each for timeInEachPhase scaled by a random factor
    /// from 0.5 to 1.5. With maxTime set, the last phase is cut so the total equals maxTime. For
    /// example, with timeInEachPhase 1 and maxTime 2.5, it waits 1.2 and then 0.9; a third draw of
    /// 1.1 would reach 3.2, so it waits 0.4 and stops. An empty group ends at once.
    /// </summary>
    private IEnumerator PlayGroupRoutine(SequentialFacialElementGroup sFEG, float maxTime)
    {
        int iter = 0;
        int currentFaceIndex = 0;
        int expressionCount = sFEG.expressions.Count;
        float timeElapsed = 0;
        bool lastIter = false;

        while (!lastIter && expressionCount > 0)
        {
            // iter already holds the index chosen in the previous pass. In random mode, a draw
            // equal to the current index is bumped by one, so with two or more entries no
            // expression repeats back to back.
            currentFaceIndex = (iter + expressionCount) % expressionCount;
            if (sFEG.randomSequence)
            {
                iter = Random.Range(0, expressionCount);
                if (iter == currentFaceIndex)
                {
                    iter = (iter + 1 + expressionCount) % expressionCount;
                }
            }
            else
            {
                ++iter;
            }
            SetExpression(sFEG.expressions[currentFaceIndex]);
            float yieldTime = sFEG.timeInEachPhase * Random.Range(0.5f, 1.5f);
            if (maxTime != -1f && timeElapsed + yieldTime >= maxTime)
            {
                lastIter = true;
                yieldTime = maxTime - timeElapsed;
            }
            timeElapsed += yieldTime;
            yield return new WaitForSeconds(yieldTime);
        }
    }

    /// <summary>
    /// Plays each timed element in order. An expression is held for its duration, a group runs
    /// PlayGroupRoutine capped at that duration, and other element types are skipped without
    /// waiting. With loop, the list repeats until interrupted; otherwise EnsureRegisterSequenceDone
    /// runs at the end and fires the done callback.
    /// </summary>
    private IEnumerator SequenceCoRoutine(FacialElementSequence fES, bool loop)
    {
        bool doLoop = true;
        while (doLoop)
        {
            doLoop = loop;
            foreach (TimedSequentialFacialElement sFE in fES.elements)
            {
                FacialExpression fE = sFE.sequentialElement as FacialExpression;
                SequentialFacialElementGroup sFEG = sFE.sequentialElement as SequentialFacialElementGroup;
                if (fE)
                {
                    SetExpression(fE);
                    yield return new WaitForSeconds(sFE.duration);
                }
                else if (sFEG)
                {
                    yield return StartCoroutine(PlayGroupRoutine(sFEG, sFE.duration));
                }
            }
        }
        EnsureRegisterSequenceDone();
    }

    void OnDestroy()
    {

    }
}
