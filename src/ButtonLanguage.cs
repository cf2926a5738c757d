using UnityEngine;
using UnityEngine.UI;

namespace UI.Menu
{
	/// <summary>
	/// A language choice in the settings menu; language is the code ("DK", "EN", "IT"). Pressed, it
	/// asks the settings view to change to its language; the view marks it active and the others
	/// inactive.
	/// </summary>
	public class ButtonLanguage : MonoBehaviour
	{
		public string language;
		public Button button;
		// Shown on the language in use.
		public GameObject activeGFX;

		void Awake()
		{
			button.onClick.AddListener(() => GetComponentInParent<UiView_Menu_Settings>().ChangeLanguage(language, this));
		}

		public void Active()
		{
			activeGFX.SetActive(true);
		}

		public void InActive()
		{
			activeGFX.SetActive(false);
		}
	}
}
