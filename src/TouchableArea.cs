using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Touchable area.
/// Use it if you want a nearby button to close the menus as well as do it's normal task.
/// </summary>
public class TouchableArea : Text
{
    protected override void Awake()
	{
        base.Awake();
    }
}
