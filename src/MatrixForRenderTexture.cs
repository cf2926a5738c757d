/*
 * Holds the camera, rotating cube, parent transform and animator that MatrixDrag drives.
 */
using UnityEngine;

public class MatrixForRenderTexture : MonoBehaviour
{
    public Transform matrixCam;
    public Transform matrixTrans;
    public Transform matrixParent;
    [Tooltip("Animation component on the MatrixCubeHolder")]
    public Animator animator;

}
