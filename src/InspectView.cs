/*
 * Runs the inspect interaction of a collectable view. BuildInspectView builds every InspectButton,
 * and their clicks come back into Inspect as an open/close toggle on the active button; note-line
 * spots use InspectNoteLine and PlayDialog instead. Opening records the ID as inspected, fills and
 * styles the text overlay from the collectable text database in the current language, fires the
 * view's FSM event once and starts the dialog; closing reverses these steps. ColView, GIFAnimator
 * and the overlay are set through the properties, and colView's dialog player does the audio.
 */
using UnityEngine;
using UnityEngine.UI;

public class InspectView : MonoBehaviour
{

    private UiView_Collectable colView;
    public UiView_Collectable ColView {
        get { return colView; }
        set { colView = value; }
    }
    private Collectable collect;
    public Collectable Collect { set { collect = value; } }
    private GameObject inspectTextOverlay;
    public GameObject InspectTextOverlay { set { inspectTextOverlay = value; } }
    private Animator gifAnimator;
    public Animator GIFAnimator { set { gifAnimator = value; } }
    public InspectButton[] inspectButtons;
    public GameObject buttonHolder;
    private InspectButton activeButton;
    private SceneController sC;

    private AppMaster aM;
    private AppSettings aS;
    private GameObject textOverlayObject;


    public void BuildInspectView()
    {
        aM = AppMaster.Instance;
        aS = aM.settings;
        sC = SceneController.Instance;

        foreach (InspectButton ib in inspectButtons)
        {
            ib.BuildInspectButton(this, gifAnimator);
        }
    }

    public void Inspect(InspectButton iB, string textID, InspectType iType)
    {
        GoogleDataSheetWithKeysHolder colTextDatabase = aS.collectableTextDatabase;
        var currentLanguage = aM.Language;

        // A click on any button other than the active one opens it; a second click on the active
        // one closes it.
        if (activeButton != iB)
        {
            // Regular spots count as inspected when they open; one-time spots count only when they
            // close, in the branch below.
            if (!aM.inspectButtonsInspected.Contains(textID) && !iB.removeAfterClick)
            {
                aM.inspectButtonsInspected.Add(textID);
            }
            if (activeButton != null) { activeButton.InActive(); }
            activeButton = iB;

            // One-time spots skip Active here because Active would hide them; they get it when
            // they close.
            if (!iB.removeAfterClick)
            {
                iB.Active();
            }

            if (inspectTextOverlay != null)
            {
                inspectTextOverlay.SetActive(true);
                Text t = inspectTextOverlay.GetComponentInChildren<Text>();
                t.fontSize = aS.laierFontSize;
                t.text = colTextDatabase.GetData(textID, currentLanguage);
            }

            // The overlay styling is skipped when no overlay is set.
            Image bgImage = inspectTextOverlay != null ? inspectTextOverlay.GetComponent<Image>() : null;
            if (bgImage != null)
            switch (iType)
            {
                case InspectType.DECRYPTION:

                    bgImage.color = aS.inspectDecryptColor;
                    break;
                case InspectType.NOTELINES:

                    bgImage.color = aS.inspectNoteColor;
                    break;
                case InspectType.NOTEBOX:

                    bgImage.color = aS.inspectNoteBoxColor;
                    break;
            }

            // The FSM event fires once and is then cleared; regular spots fire it on open, and
            // one-time spots fire it on close.
            if (colView.Fsm != null && !iB.removeAfterClick)
            {
                colView.Fsm.fsm.SendEvent(colView.Fsm.eventToSend);
                colView.Fsm = null;
            }
            // One-time text is queued behind any dialog already playing, while regular text starts
            // through PlayDialogOverride.
            if (iB.removeAfterClick)
            {
                colView.dialogPlayer.AddToQueueAndPlay(textID);
            }
            else
            {
                colView.dialogPlayer.PlayDialogOverride(textID, 0f);
            }
        }
        else
        {
            if (!aM.inspectButtonsInspected.Contains(textID) && iB.removeAfterClick)
            {
                aM.inspectButtonsInspected.Add(textID);
            }
            // Clearing the active button lets the next click on any button open a spot again.
            activeButton = null;
            if (iB.removeAfterClick)
            {
                iB.Active();
            }
            else
            {
                iB.InActive();
            }

            colView.dialogPlayer.StopDialog(textID);

            sC.AudioPlayerInstance.Play2DAudio(aS.descriptionContractSound);
            if (inspectTextOverlay != null)
            {
                inspectTextOverlay.SetActive(false);
            }
            if (colView.Fsm != null && iB.removeAfterClick)
            {
                colView.Fsm.fsm.SendEvent(colView.Fsm.eventToSend);
                colView.Fsm = null;
            }
        }
    }

    /// <summary>
    /// Shows the note-line text overlay in the note colour and makes clicks on it toggle the line's
    /// dialog through PlayDialog. The dialog is queued automatically only if the collectable was
    /// not opened before.
    /// </summary>
    public void InspectNoteLine(InspectButton iB, string textID)
    {
        GoogleDataSheetWithKeysHolder colTextDatabase = aS.collectableTextDatabase;
        var currentLanguage = aM.Language;
        
        if (inspectTextOverlay != null)
        {
            GameObject g = inspectTextOverlay;
            g.SetActive(true);
            textOverlayObject = g;
            RectTransform rt = g.GetComponent<RectTransform>();
            rt.SetParent(inspectTextOverlay.transform.parent);
            rt.localScale = Vector3.one;
            Image bgImage = g.GetComponent<Image>();
            bgImage.color = aS.inspectNoteColor;
            Text t = g.GetComponentInChildren<Text>();
            t.fontSize = aS.laierFontSize;
            t.text = colTextDatabase.GetData(textID, currentLanguage);

            Button b = g.GetComponent<Button>();
            // Earlier runtime listeners are cleared so one click triggers PlayDialog once.
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(() => { PlayDialog(textID); });

            g.SetActive(true);
        }
        if (!colView.ColOpenedBefore)
        {
            colView.dialogPlayer.AddToQueueAndPlay(textID);
        }
    }

    /// <summary>
    /// Works as a toggle: a click while the same ID is playing stops it, and otherwise this ID's
    /// dialog starts.
    /// </summary>
    private void PlayDialog(string textID)
    {
        if (colView != null)
        {
            if (colView.dialogPlayer.IsPlaying)
            {
                string playingID = colView.dialogPlayer.GetPlayingID();

                if (playingID != null && playingID == textID)
                {
                    // Close dialog
                    colView.dialogPlayer.StopDialog();
                }
                else
                {
                    // Play new dialog
                    colView.dialogPlayer.StopDialog();
                    colView.dialogPlayer.PlayDialogOverride(textID, -0.5f);
                }
            }
            else
            {
                colView.dialogPlayer.PlayDialogOverride(textID, -0.5f);
            }
        }
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is reset; here it
    /// only hides the overlay.
    /// </summary>
    public void Reset()
    {
        if (inspectTextOverlay != null)
        {
            inspectTextOverlay.SetActive(false);
        }
    }
}
