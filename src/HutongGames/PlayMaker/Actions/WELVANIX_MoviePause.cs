/*
 * Waits pauseTime seconds, counting only frames in which the given puppet's SpeechBubbleProducer
 * is enabled. It then finishes and sends finishEvent if one is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{							
	public class WELVANIX_MoviePause : FsmStateAction
	{
		
		public override void Reset ()
		{
			pauseTime = null;
			finishEvent = null;
		}
		
		[RequiredFieldAttribute ()]
		public FsmFloat pauseTime;
		
		[RequiredFieldAttribute ()]
		[Tooltip ("Any puppet in the conversation")]
		[CheckForComponent (typeof(SpeechBubbleProducer))]
		public FsmGameObject anyPuppetInMovie;
		
		public FsmEvent finishEvent;

		float timer;

		SpeechBubbleProducer speechBubbleProducer;
		
		public override void OnEnter ()
		{
			speechBubbleProducer = anyPuppetInMovie.Value.GetComponent <SpeechBubbleProducer> ();
			
			// A zero or negative pause sends finishEvent and finishes at once, without starting
			// the timer.
			if (pauseTime.Value <= 0.0f) {
				Fsm.Event (finishEvent);
				
				Finish ();
				return;
			}
			
			timer = 0.0f;

		}
		
		public override void OnUpdate ()
		{		

				// The timer is held while the producer is disabled. With a 2 second pause, the
				// action ends after 2 seconds of enabled frames in total, however long the gaps
				// between them.
				if (speechBubbleProducer.enabled) {
				timer += Time.deltaTime;
				
				if (timer >= pauseTime.Value) {
					Finish ();
					
					if (finishEvent != null) {
						Fsm.Event (finishEvent);
					}
				}
			}
		}

	}
}
