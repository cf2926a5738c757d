/*
 * Shows or hides a character GameObject from a PlayMaker state, either instantly or by tweening
 * its world X rotation with iTween. It can first move the character to targetPosition and, when
 * popping up with lookAt, set its yaw from a target object, the targetPosition's yaw or the fixed
 * rotation value. In the animated path a pop-up starts tilted to popDownAngle and rotates to 0,
 * while a pop-down rotates to popDownAngle. A sound plays, and a PopUpCharsComplete component on
 * the character spawns an effect. When delayEvent is set, that component is given the owner FSM
 * and the event name instead of the event being sent now.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Pop-up/down a character")]
	public class WELVANIX_PopUpChars : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The character to pop-up")]
		public FsmGameObject character;

		[Tooltip("If popUp is true and a transform is set it will move the character to the transforms position, if left empty it will not move the character")]
		public Transform targetPosition;

		[Tooltip("Will look at target object")]
		public FsmGameObject target;

		[ActionSection("Optional Sounds - use to override")]
		[Tooltip("Use to override pop-up sound")]
		public AppSettings.AudioClipSetting popUpSound;
		[Tooltip("Use to override pop-down sound")]
		public AppSettings.AudioClipSetting popDownSound;

		[Tooltip("If true the character will pop-up, if false it will pop-down")]
		public FsmBool popUp = true;

		[Tooltip("If false the character will keep it's rotation, if true it will look at a target, use a transform or use the rotation value")]
		public FsmBool lookAt = false;

		[Tooltip("Will use the y rotation of the targetPosition to set the rotation")]
		public FsmBool useTargetPosition = false;		

		public FsmFloat rotation = 0f;

		[Tooltip("Pop-up/down the character instant without animation or effect")]
		public FsmBool instant = false;

		[Tooltip("If true it will send the event when finished animating else it will send it when entering")]
		public FsmBool delayEvent = true;

		[Tooltip("Event to send when animation has finished")]
		public FsmEvent sendEvent = FsmEvent.Finished;

		/// <summary>
		/// X tilt used as the lowered pose: animated pop-ups start from it and pop-downs rotate to
		/// it.
		/// </summary>
		private float popDownAngle = -89.0f;

		public override void OnEnter()
		{
			PopChar();
		}

		void PopChar()
		{
			// The character field is required, since it is dereferenced here without a check.
			Transform charTransform = character.Value.GetComponent<Transform>();
			AppSettings appSettings = AppMaster.Instance.settings;
			SceneController sController = SceneController.Instance;

			// The move happens before any rotation and applies to pop-down as well as pop-up.
			if(targetPosition != null)
			{
				charTransform.position = targetPosition.position;
			}

			if(instant.Value)
			{
				if(popUp.Value)
				{
					if(lookAt.Value)
					{
						if(target.Value)
						{
							charTransform.LookAt(target.Value.GetComponent<Transform>());
							// LookAt can pitch the character toward the target, so X is zeroed to
							// keep it upright while keeping the yaw it gained.
							charTransform.rotation = Quaternion.Euler(0f, charTransform.eulerAngles.y, charTransform.eulerAngles.z);
						}
						else if(useTargetPosition.Value && targetPosition != null)
						{
							charTransform.rotation = Quaternion.Euler(0f, targetPosition.eulerAngles.y, charTransform.eulerAngles.z);
						}
						else
						{
							charTransform.rotation = Quaternion.Euler(0f, rotation.Value, charTransform.eulerAngles.z);
						}
					}
					else
					{
						// Without lookAt only the tilt is cleared, so the existing Y and Z
						// rotation are kept.
						charTransform.rotation = Quaternion.Euler(0f, charTransform.eulerAngles.y, charTransform.eulerAngles.z);
					}
				}

				// An instant pop-down only deactivates the object, with no rotation, sound or
				// effect.
				character.Value.SetActive(popUp.Value);

				// Instant mode sends the event at once whatever delayEvent says.
				Fsm.Event(sendEvent);
				Finish();
			}
			else
			{
				if(popUp.Value)
				{
					if(lookAt.Value)
					{
						if(target.Value)
						{
							charTransform.LookAt(target.Value.GetComponent<Transform>());
							// The pop-up starts lying at popDownAngle so that the tween to X = 0
							// below animates it rising.
							charTransform.rotation = Quaternion.Euler(popDownAngle, charTransform.eulerAngles.y, charTransform.eulerAngles.z);
						}
						else if(useTargetPosition.Value && targetPosition != null)
						{
							charTransform.rotation = Quaternion.Euler(popDownAngle, targetPosition.eulerAngles.y, charTransform.eulerAngles.z);
						}
						else
						{
							charTransform.rotation = Quaternion.Euler(popDownAngle, rotation.Value, charTransform.eulerAngles.z);
						}
					}
					else
					{
						charTransform.rotation = Quaternion.Euler(popDownAngle, charTransform.eulerAngles.y, charTransform.eulerAngles.z);
					}

					// Activating here makes the activeSelf check below always pass for a pop-up.
					character.Value.SetActive(true);
				}
				else
				{
					//! Try to unregister its bubbles:
					SpeechBubbleProducer prod =character.Value.GetComponentInChildren<SpeechBubbleProducer>();
					// Pop-down removes the character's speech bubble producer, if one exists in
					// its children, before it is animated away.
					if (prod != null){
						prod.UnregisterBubbleProducer();
					}
					
				}
							
				// Only a pop-down of an already inactive character lands in the else branch, which
				// skips animation and sends the event immediately.
				if(character.Value.activeSelf)
				{
					Hashtable options = new Hashtable();
					
					options.Add("x", popUp.Value ? 0f : popDownAngle);
					options.Add("islocal", false);
					// The tween duration and easing come from the shared AppSettings, with elastic
					// easing for up and bounce for down.
					options.Add("time", popUp.Value ? appSettings.popUpTime : appSettings.popDownTime);
					options.Add("easetype", popUp.Value ? iTween.EaseType.easeOutElastic : iTween.EaseType.easeOutBounce);
					// When the tween ends, iTween calls CompletePop on the character's GameObject.
					options.Add("oncomplete", "CompletePop");
					options.Add("oncompletetarget", character.Value.gameObject);
					
					iTween.RotateTo(character.Value, options);

					if(popUp.Value)
					{
						// Random.Range with int bounds excludes the maximum, so four sounds give
						// an index from 0 to 3.
						int rand = Random.Range(0, appSettings.popUpSounds.Length);

						// An override clip set on this action takes precedence over the random
						// pick from the settings.
						if(popUpSound.clip != null)
						{
							sController.AudioPlayerInstance.PlayAudio(popUpSound.clip, popUpSound.volume, character.Value, 1f, AudioRolloffMode.Logarithmic, 3f, 15f, AudioPriority.NONE, false);
						}
						else if(appSettings.popUpSounds[rand].clip != null)
						{
							sController.AudioPlayerInstance.PlayAudio(
								appSettings.popUpSounds[rand].clip, 
								appSettings.popUpSounds[rand].volume, 
								character.Value, 
								1f, AudioRolloffMode.Logarithmic, 3f, 15f, AudioPriority.NONE, false
							);
						}
					}
					else
					{
						int rand = Random.Range(0, appSettings.popDownSounds.Length);

						if(popDownSound.clip != null)
						{
							sController.AudioPlayerInstance.PlayAudio(popDownSound.clip, popDownSound.volume, character.Value, 1f, AudioRolloffMode.Logarithmic, 3f, 15f, AudioPriority.NONE, false);
						}
						else if(appSettings.popDownSounds[rand].clip != null)
						{
							sController.AudioPlayerInstance.PlayAudio(
								appSettings.popDownSounds[rand].clip, 
								appSettings.popDownSounds[rand].volume, 
								character.Value, 
								1f, AudioRolloffMode.Logarithmic, 3f, 15f, AudioPriority.NONE, false
							);
						}
					}

					// The component is reused if it is present, so repeated pops do not stack
					// copies.
					PopUpCharsComplete comScript = character.Value.GetComponent<PopUpCharsComplete>();

					if(comScript == null)
					{
						comScript = character.Value.AddComponent<PopUpCharsComplete>();
					}

					if(popUp.Value)
					{
						comScript.SpawnEffect(0f);
					}
					else
					{
						// The delay is half the pop-down time, so with 0.8 s the effect spawns at
						// 0.4 s, midway through the fall.
						comScript.SpawnEffect(appSettings.popDownTime - (appSettings.popDownTime/2.0f));
					}
										
					// Here Finish is not called, so the state stays on this action until the
					// completion component acts on the stored FSM and event.
					if(delayEvent.Value)
					{
						comScript.fsm = Owner.GetComponent<PlayMakerFSM>();
						// A null sendEvent falls back to the name of the Finished event.
						comScript.eventToSend = sendEvent == null ? FsmEvent.Finished.Name : sendEvent.Name;
						comScript.popUp = popUp.Value;
					}
					else
					{
						comScript.popUp = popUp.Value;

						Fsm.Event(sendEvent);
						Finish();
					}
				}
				else
				{
					Fsm.Event(sendEvent);
					Finish();
				}
			}
		}
	}
}
