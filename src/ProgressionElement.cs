using System;
using System.Collections.Generic;
using UnityEngine;

public class ProgressionElement : ScriptableObject
{
    /// <summary>
    /// Not serialized, and reset in OnEnable, so every load of the asset starts unexecuted.
    /// </summary>
    private bool isExecuted = false;

    public bool isJumpPoint;
    public List<ProgressAction> actions = new List<ProgressAction>();
    public List<ProgressionElement> prerequisites = new List<ProgressionElement>();
    
    [HideInInspector]
    public Vector2 editorPosition = new Vector2(50.0f, 50.0f);

    private void OnEnable()
    {
        isExecuted = false;
    }

    /// <summary>
    /// Checks if the certain progressionElement has any actions which are jump only.
    /// </summary>
    /// <returns><c>true</c> if this progressionElement has jump only actions; otherwise, <c>false</c>.</returns>
    public bool HasJumpOnlyActions()
    {
        // True as soon as any single action is JumpOnly.
        foreach (ProgressAction pA in actions)
        {
            if (pA.JumpOnly)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Executes all the actions on this progressionElement if not already done before.
    /// </summary>
    public void Perform()
    {
        if( isExecuted )
        {
            Debug.Log("Did not perform progressionElement: " + this.name + " as it was already executed." );
            return;
        }

        // Set before the prerequisites run, so a cycle back to this element stops here, and a
        // prerequisite shared by several elements runs only once.
        isExecuted = true;

        // The element counts as reached even when it is a jump point whose actions are skipped.
        SceneProgressionManager.Instance.RegisterReachedProgression( this );

        // Prerequisites run depth-first before this element's own actions, so earlier steps always
        // act first.
        foreach( ProgressionElement preReq in prerequisites )
        {
            if( preReq != null )
            {
                preReq.Perform();
            }
        }

        if( !isJumpPoint || AppMaster.Instance.ProgressFromDebug) //do not execute Actions on JumpPoints, they can stop the scene from loading
        {
            foreach( ProgressAction action in actions )
            {
                if( action != null && action.ProgressEnabled )
                {
                    action.Perform();
                }
            }
        }
    }

    /// <summary>
    /// Gets all the prerequisites of this progressionElement and fills them into the passed in hashset.
    /// </summary>
    /// <param name="prereqs">Prereqs hashset to be filled.</param>
    public void GetAllPrerequisites(ref HashSet<ProgressionElement> prereqs)
    {
        foreach (ProgressionElement preRe in prerequisites)
        {
            // The Contains check keeps shared or cyclic prerequisites from being visited twice.
            if (!prereqs.Contains(preRe))
            {
                prereqs.Add(preRe);
                preRe.GetAllPrerequisites(ref prereqs);
            }
        }
    }

    /// <summary>
    /// Ensures that the prerequisite consistency on this progressionElement. This means that the prerequisites of children progressionElements get removed on this progressionElement. It has to be called after all elements are loaded in order to work.
    /// </summary>
    public void EnsurePrerequisiteConsistency()
    {
        // Example: A needs {B, C} and B needs {C}. C is reachable through B, so it is removed from
        // A and A keeps {B}.
        HashSet<ProgressionElement> prereqs = new HashSet<ProgressionElement>(prerequisites);

        foreach (ProgressionElement childEle in prerequisites)
        {//iterating through all children
            childEle.EnsurePrerequisiteConsistency();

            //getting all of the children's prerequisites
            HashSet<ProgressionElement> childPrerequisites = new HashSet<ProgressionElement>();
            childEle.GetAllPrerequisites(ref childPrerequisites);
            int amountRemoved = prereqs.RemoveWhere((ProgressionElement m) => childPrerequisites.Contains(m));
            if (amountRemoved != 0)
            {
                Debug.LogWarning("Removed: " + amountRemoved + " prerequisites from " + name + " because they are registered in children");
            }            
        }

        // RemoveAll keeps the survivors in their original order.
        prerequisites.RemoveAll((ProgressionElement m) => !prereqs.Contains(m));
    }
}
