/*
 * Holds the new-item marker that InspectButton hides on a note line.
 */
using UnityEngine;

public class InspectLineGFX : MonoBehaviour {

    public GameObject newEffect;

}
