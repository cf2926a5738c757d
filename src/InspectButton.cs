/*
 * Builds one inspectable spot on a collectable view, driven by InspectView. BuildInspectButton
 * uses the app-wide inspected and now-active ID lists to decide whether to show nothing, only the
 * after-click state, or a button graphic of the inspect type, optionally after a delay. Note-line
 * spots get line graphics and go straight to InspectView.InspectNoteLine. Other types get a button
 * whose clicks call InspectView.Inspect, which in turn calls Active and InActive here for the
 * highlight, sound and first-press effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InspectButton : MonoBehaviour {

    public string textID;
    [Tooltip("Should the inspect button start inactive, waiting for a PlayMaker action to set it active?")]
    public bool startInactive = false;
    [Tooltip("Should the inspect button be removed after clicking it? - being able to only see the text once")]
    public bool removeAfterClick = false;
    [Tooltip("Image to activate if clicked")]
    public GameObject imageAfterClick;
    [Tooltip("Should there be a delay before inspect is shown?")]
    public float startDelay;
    [Tooltip("Set trigger on animator if clicked")]
    public bool setAnimatorTrigger; public string animatorTrigger = "clicked";
    private InspectView iView;
    private Animator anim;

    public InspectType inspectType;
    [Tooltip("Only for NOTELINES")]
    public GameObject[] lineHolders;
    private List<InspectLineGFX> ilg = new List<InspectLineGFX>();
    private InspectButtonGFX ibg;
    private bool pressed;

    private AppMaster aM;
    private AppSettings aS;

    public void BuildInspectButton(InspectView inspectView, Animator animator)
    {
        aM = AppMaster.Instance;
        aS = aM.settings;

        // A start-inactive spot stays unbuilt until its ID has been inspected or added to the
        // now-active list; in that case iView and anim also stay unset.
        if (!aM.inspectButtonsInspected.Contains(textID) && startInactive && !aM.inspectButtonsNowActive.Contains(textID))
        {
            return;
        }

        iView = inspectView;
        anim = animator;
        // A one-time spot that was already seen gets only its after-click image and animator
        // trigger; no button is built.
        if (aM.inspectButtonsInspected.Contains(textID) && removeAfterClick)
        {
            if (imageAfterClick != null) { imageAfterClick.SetActive(true); }
            if (setAnimatorTrigger && anim != null) { anim.SetTrigger(animatorTrigger); }
        }
        else
        {
            if (startDelay > 0f)
            {
                StartCoroutine(BuildWithDelay(startDelay));
            }
            else
            {
                Build();
            }
        }
    }

    IEnumerator BuildWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Build();
    }

    private void Build()
    {
        GameObject iBGO = null;

        switch (inspectType) 
        {
            case InspectType.DECRYPTION:
                iBGO = Instantiate(aS.inspectDecryptButtonGFX);
                break;
            case InspectType.NOTELINES:
                // Creates one line graphic per holder, or a single one under this object when no
                // holders are given; this type gets no button graphic or listener.
                if (lineHolders.Length > 0)
                {
                    foreach (GameObject g in lineHolders)
                    {
                        GameObject obj = Instantiate(aS.inspectNoteLineGFX);
                        obj.transform.SetParent(g.transform, false);
                        obj.transform.localScale = Vector3.one;
                        obj.GetComponent<InspectLineGFX>().newEffect.SetActive(false);
                    }
                }
                else
                {
                    GameObject obj = Instantiate(aS.inspectNoteLineGFX);
                    obj.transform.SetParent(transform, false);
                    obj.transform.localScale = Vector3.one;
                    obj.GetComponent<InspectLineGFX>().newEffect.SetActive(false);
                }
                iView.InspectNoteLine(this, textID);
                return;
            case InspectType.NOTEBOX:
                iBGO = Instantiate(aS.inspectNoteBoxButtonGFX);
                break;
        }

        iBGO.transform.SetParent(transform, false);
        iBGO.transform.localScale = Vector3.one;
        ibg = iBGO.GetComponent<InspectButtonGFX>();
        if (ibg.boxEffect != null) { ibg.boxEffect.SetActive(false); }

        // IDs inspected earlier start without the new marker, with the box effect and the
        // after-click state already shown.
        if (aM.inspectButtonsInspected.Contains(textID))
        {
            if (ibg.newEffect != null) { ibg.newEffect.SetActive(false); }
            if (ibg.boxEffect != null) { ibg.boxEffect.SetActive(true); }
            foreach (InspectLineGFX l in ilg)
            {
                l.newEffect.SetActive(false);
            }
            if (imageAfterClick != null) { imageAfterClick.SetActive(true); }
            if (setAnimatorTrigger && anim != null) { anim.SetTrigger(animatorTrigger); }
        }

        // A one-time spot is opened right away through Inspect, so the user's click reaches
        // Inspect's closing branch, which records the ID as inspected and hides the spot. The menu
        // closes 0.7 s after that click.
        if (removeAfterClick)
        {
            iView.Inspect(this, textID, inspectType);
            // This listener is added first, so on each click the close-menu delay starts before
            // Inspect runs.
            ibg.button.onClick.AddListener(() => { StartCoroutine(CloseMenuWithDelay()); });
        }

        ibg.button.onClick.AddListener(() => { iView.Inspect(this, textID, inspectType); });
        // Every built button starts without the active highlight.
        InActive();
    }

    /// <summary>
    /// Called by InspectView when a regular spot opens or a one-time spot closes. It shows the
    /// highlight and box, plays the click sound for the type, and on the first press only clears
    /// the new markers and runs the after-click effects.
    /// </summary>
    public void Active()
    {
        if (ibg.activeEffect != null) { ibg.activeEffect.SetActive(true); }
        if (ibg.boxEffect != null) { ibg.boxEffect.SetActive(true); }

        switch (inspectType) 
        {
            case InspectType.DECRYPTION:
                SceneController.Instance.AudioPlayerInstance.Play2DAudio(aS.inspectDecryptClick);
                break;
            case InspectType.NOTEBOX:
                SceneController.Instance.AudioPlayerInstance.Play2DAudio(aS.inspectNoteClick);
                break;
            case InspectType.NOTELINES:
                SceneController.Instance.AudioPlayerInstance.Play2DAudio(aS.inspectNoteClick);
                break;
        }

        if (!pressed)
        {
            if (ibg.newEffect != null) { ibg.newEffect.SetActive(false); }
            foreach (InspectLineGFX l in ilg)
            {
                l.newEffect.SetActive(false);
            }
            if (imageAfterClick != null) { imageAfterClick.SetActive(true); }
            if (setAnimatorTrigger && anim != null) { anim.SetTrigger(animatorTrigger); }
            pressed = true;
        }

        // One-time spots hide their button graphic and line graphics here, which is how they
        // disappear after use.
        if (removeAfterClick)
        {
            ibg.gameObject.SetActive(false);
            foreach (InspectLineGFX l in ilg)
            {
                l.gameObject.SetActive(false);
            }
        }
    }

    public void InActive()
    {
        if (ibg.activeEffect != null) { ibg.activeEffect.SetActive(false); }
    }

    private IEnumerator CloseMenuWithDelay()
    {
        yield return new WaitForSeconds(0.7f);
        SceneController.Instance.uiMenu.CloseMenu();
    }
}
