/*
 * Keeps the scene's progression elements and the set of elements reached so far. It can jump to
 * elements by name. ProgressionElement.Perform reports into the reached set through the singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneProgressionManager : MonoBehaviour
{
    private static SceneProgressionManager instance = null;

    [SerializeField]
    public List<ProgressionElement> progressionElements = new List<ProgressionElement>();

    public string sceneKey = "UnNamed";

    private HashSet<ProgressionElement> reachedProgression = new HashSet<ProgressionElement>();

    public static SceneProgressionManager Instance
    {
        get
        {
            if (instance == null)
            {
                // An existing manager in the scene is preferred. Otherwise a new "Progression"
                // object is created and keyed by the current level's name ID.
                instance = GameObject.FindObjectOfType<SceneProgressionManager>();
                if (instance == null)
                {
                    GameObject sPMInstanceObject =  new GameObject("Progression");
                    instance = sPMInstanceObject.AddComponent<SceneProgressionManager>();
                    instance.sceneKey = SceneController.Instance.currentLevel.levelNameID;
                }
            }

            return instance;
        }
    }

    public HashSet<ProgressionElement> ReachedProgression
    {
        get
        {
            return this.reachedProgression;
        }

        set
        {
            reachedProgression = value;
        }
    }

    public void RegisterReachedProgression(ProgressionElement pE)
    {
        if (!ReachedProgression.Contains(pE))
        {
            ReachedProgression.Add(pE);
        }
    }

    /// <summary>
    /// Elements run in progressionElements order, not name order. A name listed twice performs
    /// again, but ProgressionElement.Perform returns early for an element already executed.
    /// </summary>
    public void GoToProgression(List<string> progressionElementNames)
    {
        foreach (ProgressionElement pE in progressionElements)
        {
            foreach (string goTo in progressionElementNames)
            {
                if (pE.name == goTo)
                {
                    pE.Perform();
                }
            }
        }

        // Cleared after the batch, so a debug jump that makes jump-point actions run affects only
        // these performs.
        AppMaster.Instance.ProgressFromDebug = false;
    }
}
