/*
 * Attaches a transform to one of three Inspector-assigned anchors (left hand, right hand, head) by
 * reparenting it, and can reset its local offset and rotation. It detaches the transform only if
 * it is a direct child of one of those anchors.
 */
using UnityEngine;

public class HoldObjectBehaviour : MonoBehaviour 
{
    #region References

    public Transform leftHandObjTrans;
    public Transform rightHandObjTrans;
    public Transform headObjTrans;

    #endregion

    #region Public Methods

    public void HoldObject(Transform objectTransform, Vector3 offset, Quaternion rotation, bool keepPosition, BodyPart holdingBodyPart)
    {
        Transform holdTransform = null;

        // A body part without a case leaves holdTransform null, which parents the object to the
        // scene root.
        switch (holdingBodyPart)
        {

            case BodyPart.HAND_LEFT:
                {
                    holdTransform = leftHandObjTrans;
                    break;
                }
            case BodyPart.HAND_RIGHT:
                {
                    holdTransform = rightHandObjTrans;
                    break;
                }
            case BodyPart.HEAD:
                {
                    holdTransform = headObjTrans;
                    break;
                }
        }

        // With keepPosition the object keeps its world pose under the new parent; otherwise offset
        // and rotation are applied relative to the anchor.
        if (!keepPosition)
        {
            objectTransform.parent = holdTransform;
            objectTransform.localPosition = offset;
            objectTransform.localRotation = rotation;
        }
        else
        {
            objectTransform.parent = holdTransform;
        }
    }


    public void ReleaseObject(Transform objToRemove)
    {
        bool releaseSuccess = false;
        // Checks all three anchors with |=, so a match on any of them releases the object; only
        // direct children count, not deeper descendants.
        releaseSuccess |= CheckIfTransformHasChild(leftHandObjTrans, objToRemove);
        releaseSuccess |= CheckIfTransformHasChild(rightHandObjTrans, objToRemove);
        releaseSuccess |= CheckIfTransformHasChild(headObjTrans, objToRemove);

        if ( releaseSuccess )
        {
            objToRemove.parent = null;
        }
        else
        {
            Debug.LogWarning("T tries to remove object: " + objToRemove.name + " from hand/head, but does not already carry it");
        }

    }

    private bool CheckIfTransformHasChild(Transform parentCandidate, Transform child)
    {
        // Should not be null
        if ( parentCandidate == null || child == null ) return false;

        // Go over all children for the parentCandidate to see if it matches child
        foreach (Transform t in parentCandidate)
        {
            if (t == child) return true;
        }

        return false;

    }
    #endregion
}
