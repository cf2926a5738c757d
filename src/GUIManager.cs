/*
 * Keeps a duplicate-free list of GUI elements and passes each frame's draw and update calls on to
 * them. Drawing is wrapped between AppMaster's prepare and clean-up calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIManager {
    private List<WELVANIX_GUIElement> registeredElements = new List<WELVANIX_GUIElement>();

	public GUIManager () {
	}

    public void AddGUIElement(WELVANIX_GUIElement gE){
        if (!registeredElements.Contains(gE)){
            registeredElements.Add(gE);
        }
    }

    public void RemoveGUIElement(WELVANIX_GUIElement gE){
        if (registeredElements.Contains(gE)){
            registeredElements.Remove(gE);
        }
    }

    public void ForwardOnGUI(){
        AppMaster.Instance.PrepareOnGUI();
        // Looping over a copy lets an element add or remove elements during Draw without breaking
        // the loop.
        foreach (WELVANIX_GUIElement gE in registeredElements.ToArray()){
                gE.Draw();
        }
        AppMaster.Instance.CleanUpAfterGUI();


    }

    public void ForwardUpdate(){
        foreach (WELVANIX_GUIElement gE in registeredElements.ToArray()){
            gE.ForwardUpdate();
        }
    }

    public Vector3 GetScaledGUICoordForWorldPos(Vector3 worldPos){
        Vector3 guiPos = SceneController.Instance.ActiveCamera.WorldToScreenPoint(worldPos);
        // Screen y counts up from the bottom, so it is flipped for GUI space: on a 1080-high
        // screen, y 100 becomes 980.
        guiPos.y = Screen.height - guiPos.y;
        guiPos.Scale(AppMaster.Instance.GUIScaleReciproc);
        return guiPos;
    }
}
