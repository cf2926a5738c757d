/*
 * Toggles the debug menu once the button has been held for timeToHold seconds (5 by default). Time
 * is counted unscaled, so the hold still counts while the game is paused, and OnDown and OnUp
 * track the press.
 */
using UnityEngine;

public class SecretDebugButton : MonoBehaviour
{
	public float timeToHold = 5f;

	public float currentTimeHeld;

	private bool isDown;

	public void OnDown()
	{
		isDown = true;
	}

	public void OnUp()
	{
		currentTimeHeld = 0f;
		isDown = false;
	}

	private void Update()
	{
		if (isDown)
		{
			currentTimeHeld += Time.unscaledDeltaTime;
			if (currentTimeHeld >= timeToHold)
			{
				// The press is cleared after firing, so holding longer doesn't toggle again; a new
				// press is needed.
				currentTimeHeld = 0f;
				isDown = false;
				ShowDebugMenu();
			}
		}
	}

	private void ShowDebugMenu()
	{
		SceneController.Instance.DebugMenuInstance.ToggleDrawDebug();
	}
}
