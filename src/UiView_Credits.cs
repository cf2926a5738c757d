/*
 * Shows a credits panel whose buttons open external web pages or close the panel through the
 * scene's menu bar. The listeners are attached when the view is built, and the panel's game object
 * is destroyed when the view closes.
 */
using UnityEngine;

using UnityEngine.UI;

public class UiView_Credits : UiView
{
	public string FacebookURL = "http://www.facebook.com/example-game";
	public string WebsiteURL = "http://www.game.example";
	public string TwitterURL = "http://twitter.com/example_studio";

	public Button FacebookButton;
	public Button TwitterButton;
	public Button WebButton;
	public Button CloseButton;

	void Update()
	{
		// Input.GetButton is true on every frame the Cancel button is held, so CloseCredits can be
		// requested on more than one frame.
		if (Input.GetButton("Cancel"))
		{
			SceneController.Instance.uiMenu.CloseCredits();
		}
	}

	protected override void OnBuildView()
	{
		if (FacebookButton != null)
		{
			FacebookButton.onClick.AddListener(delegate {
				Application.OpenURL(FacebookURL);
			});
		}

		if(WebButton != null)
		{
			WebButton.onClick.AddListener(delegate {
				Application.OpenURL(WebsiteURL);
			});
		}

		if (TwitterButton != null)
		{
			TwitterButton.onClick.AddListener(delegate {
				Application.OpenURL(TwitterURL);
			});
		}

		if (CloseButton != null) {
			// The menu bar is read once at build time, and the close listener then uses that same
			// instance.
			MenuBar mBar = SceneController.Instance.uiMenu;
			CloseButton.onClick.AddListener(delegate {
				mBar.CloseCredits();
			});
		}
	}

	protected override void OnCloseView()
	{
		Destroy(gameObject);
	}
}
