/*
 * Base for objects that show speech bubbles through a queue of avatar actions, with subclasses
 * supplying the bubble and tail screen positions. RequestAvatarAction adds an action a frame
 * later, registering the producer with the GUI manager when the queue was empty and with the
 * puppet master on each add. Update forwards to each action and Draw draws them. Removing an
 * action disables it, and disabled actions are pruned the next time one is added. Destroying the
 * object unregisters it from both managers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public abstract class SpeechBubbleProducer : MonoBehaviour, WELVANIX_GUIElement
{
	public CharacterFace face;
    public TAnimator characterAnimator;
	
	protected Rect lastDrawnRect;
	public Rect LastDrawnRect
	{
		get
		{
			return lastDrawnRect;
		}
	}
	
    public abstract Vector2 GetBubbleScreenPos(Vector2 bubbleSize, float xOffSet);
	public abstract Vector2 GetTailTargetScreenPos(bool followAnimation);
	
	public List<AvatarAction> avatarActionsForPuppetStates = new List<AvatarAction>();
	
	public int notificationXOffset = 100;
	public float notificationHeight = 2f;
	
	public Vector3 NotificationPos
	{
		get
		{
			return transform.position + new Vector3(0,notificationHeight,0);
		}
	}
	
	void Update()
	{
		if(avatarActionsForPuppetStates.Count > 0)
		{
			// Iterates over a copy so actions can change the list during their update.
			foreach(AvatarAction aA in avatarActionsForPuppetStates.ToArray())
			{
				aA.ForwardUpdate();
			}
		}
	}
	
    public void Draw()
    {
        if (avatarActionsForPuppetStates.Count > 0)
        {
			// The newest action's rect is kept as the producer's drawn area, and an empty list
			// resets it to a zero rect.
			lastDrawnRect = avatarActionsForPuppetStates[avatarActionsForPuppetStates.Count - 1].Draw();
			foreach(AvatarAction aA in avatarActionsForPuppetStates.ToArray())
			{
				aA.Draw();
			}
        }
		else
		{   
			lastDrawnRect = new Rect(0,0,0,0);
		}
    }

    public void RequestAvatarAction(AvatarAction aA)
    {
		SceneController.Instance.PuppetMasterInstance.ClearAllIfInactive();
		StartCoroutine(AddActionNextFrame (aA));
    }

	IEnumerator AddActionNextFrame(AvatarAction aA)
	{
		// The action gets one update before the one-frame wait, and is enabled and listed only
		// after it.
		aA.ForwardUpdate();
        yield return null;
		SceneController.Instance.PuppetMasterInstance.ClearAllIfInactive();
		
		SceneController sC = SceneController.Instance;
		aA.enabled = true;
		
		// Registering only when the list was empty adds the producer to the GUI manager once.
		if (avatarActionsForPuppetStates.Count == 0)
		{
			sC.GUIMan.AddGUIElement(this);
		}
		avatarActionsForPuppetStates.Add(aA);
		
		// Prunes actions disabled since the last add, such as those removed by RemoveAvatarAction.
		foreach(AvatarAction aA2 in avatarActionsForPuppetStates.ToArray())
		{
			if(!aA2.enabled)
			{
				avatarActionsForPuppetStates.Remove(aA2);
			}
		}
		
		sC.PuppetMasterInstance.RegisterPuppetControllerShowing(this);
	}
	
	public void Deactivate(AvatarAction avAcToDeactivate = null)
	{
		// A null argument removes every action in the list.
		if(avAcToDeactivate == null)
		{
			foreach(AvatarAction aA in avatarActionsForPuppetStates.ToArray())
			{
				RemoveAvatarAction(aA);
			}
		}
		else
		{
			RemoveAvatarAction(avAcToDeactivate);
		}
	}
	
	private void RemoveAvatarAction(AvatarAction aA)
	{
		// Actions not in the list are ignored; listed ones are disabled but stay in the list until
		// the next add prunes them.
		if(avatarActionsForPuppetStates.Contains(aA))
		{
			aA.OnRemove();
			aA.enabled = false;
			SceneController.Instance.PuppetMasterInstance.ClearAllIfInactive();
			AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(aA);
		}
	}
	
	public void UnregisterBubbleProducer()
	{
		SceneController sC = SceneController.Instance;
		avatarActionsForPuppetStates.Clear();
		// Each manager is checked before use, so the call does nothing for a missing
		// SceneController or manager.
		if(sC != null && sC.GUIMan != null)
			sC.GUIMan.RemoveGUIElement(this);
		if(sC != null && sC.PuppetMasterInstance != null)
			sC.PuppetMasterInstance.RemovePuppetControllerShowing(this);
	}
	
	public bool AllActionsDisabled()
	{
		foreach(AvatarAction aA in avatarActionsForPuppetStates)
		{
			if(aA.enabled)
				return false;
		}
		// An empty list counts as all disabled.
		return true;
	}
	
	public void ForwardUpdate()
	{
	}
	
	public virtual void LookAtT()
	{
	}

    void OnDestroy()
    {
        UnregisterBubbleProducer();
    }
}
