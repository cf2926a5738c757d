using UnityEngine;

/// <summary>
/// Marks the progress indicator objects of a challenge's fill, so FillGradually can find and
/// remove them.
/// </summary>
public class ProgressIndicator : MonoBehaviour
{
}
