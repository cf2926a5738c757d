using UnityEngine;

/// <summary>
/// Both methods are empty, so this component has no behaviour yet.
/// </summary>
public class WELVANIX_InteractiveObject_AttractorEffect : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
