/*
 * Abstract base for menu views. BuildView runs the subclass's OnBuildView, then collects the child
 * Selectables and copies the menu's interactable state. Setting Interactable pushes the value to
 * each collected Selectable and then calls OnInteractableChanged. CloseView only forwards to the
 * subclass.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class UiView : MonoBehaviour
{
	[HideInInspector]
	public bool closeEventLog;
	[HideInInspector]
	public bool closeSettings;
	[HideInInspector]
	public bool closeMatrix;
	[HideInInspector]
	public bool closeESection;
	[HideInInspector]
	public bool closeMap;
	[HideInInspector]
	public bool closeStorySet;
	[HideInInspector]
	public bool closeCollectable;
	[HideInInspector]
	public bool closeWorldMap;

	[Tooltip("Use to override sound when view opens")]
	public AppSettings.AudioClipSetting viewRollsDownSound;
	[Tooltip("Use to override sound when view closes")]
	public AppSettings.AudioClipSetting viewRollsUpSound;

	public GameObject AttachedObject;

	private bool interactable = true;
	public bool Interactable {
		get {
			return interactable;
		}
		set {
			interactable = value;
			UpdateInteractable(value);
		}
	}

	protected List<Selectable> selectables = new List<Selectable>();

	public void BuildView(bool useSelectables = true)
	{
		OnBuildView ();
		if (useSelectables) {
			// Selectables are gathered after OnBuildView, so children it creates are included.
			selectables = new List<Selectable> (GetComponentsInChildren<Selectable> ());
			// With useSelectables false, the list stays as it was and Interactable is not synced.
			Interactable = SceneController.Instance.uiMenu.Interactable;
		}
	}

	public void CloseView()
	{
		OnCloseView ();
	}

	private void UpdateInteractable(bool interactable)
	{
		foreach (Selectable s in selectables)
		{
			s.interactable = interactable;
		}
		OnInteractableChanged ();
	}

	protected virtual void OnInteractableChanged()
	{
	}

	protected abstract void OnBuildView();
	protected abstract void OnCloseView();

	public virtual void OnViewOpened()
	{
	}

	/// <summary>
	/// Beginning a drag hides the attached object; nothing here shows it again.
	/// </summary>
	public virtual void OnViewDragBegun()
	{
		if (AttachedObject != null)
			AttachedObject.SetActive (false);
	}
}
