/*
 * Sets the push flag on the linked PushPlayerManager when Push is called.
 */
using UnityEngine;

public class PushPlayerMusvaage : MonoBehaviour
{
    public PushPlayerManager pushObject;
    
    public void Push()
    {
        pushObject.push = true;
    }
}
