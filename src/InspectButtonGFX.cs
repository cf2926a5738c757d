/*
 * Holds references to the button and its effect objects, which InspectButton toggles on and off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InspectButtonGFX : MonoBehaviour {
    public Button button;
    public GameObject activeEffect;
    public GameObject newEffect;
    public GameObject boxEffect;
}
