using UnityEngine;

/// <summary>
/// Higher values mean higher priority; NONE is the highest value.
/// </summary>
public enum AudioPriority {
    // Aduio of lower value is of lower priority. Should stop audio with a lower value when enabled.
    LOW = 0,
    MID = 1,
    HIGH = 2,
    NONE = 3
}
