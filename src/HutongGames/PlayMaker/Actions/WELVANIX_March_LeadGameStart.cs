/*
 * Works the same way as WELVANIX_March_GameStart but calls StartLeadMarchGame instead. It
 * registers the completion FSM and event, picks a path, passes it along with the step length and
 * speed, and finishes in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Start the marching game, T leading")]
	public class WELVANIX_March_LeadGameStart : FsmStateAction
	{
		
		public MarchMove MarchGame;
		public Transform[] Path;

		[Tooltip ("The parent with a list of objects to use for the path, will use this over the path list, if set")]
		public FsmGameObject pathParent;
		
		[ActionSection ("Optional")]
		public FsmFloat speed;
		public FsmFloat stepLength;

		[ActionSection ("Playmaker event on complete")]
		public PlayMakerFSM playmakerObject;
		public string eventName;

		Transform[] newTransforms;
		
		
		
		public override void Reset ()
		{
			pathParent = new FsmGameObject () { UseVariable = true };
			newTransforms = new Transform[0];
		}
		
		public override void OnEnter ()
		{
			MarchGame.SetOnCompletePlaymaker (playmakerObject, eventName);

			// The children of pathParent are used in sibling order only when the variable is set
			// and has two or more children. Zero or one child falls back to the Path array, so a
			// one-child parent is ignored.
			if (!pathParent.IsNone && pathParent.Value != null && pathParent.Value.transform.childCount >= 2) {
				newTransforms = new Transform[pathParent.Value.transform.childCount];

				for (int i = 0; i < pathParent.Value.transform.childCount; i++) {

					newTransforms [i] = pathParent.Value.transform.GetChild (i);

				}

				MarchGame.StartLeadMarchGame (newTransforms, stepLength.Value, speed.Value);

			} else {

				MarchGame.StartLeadMarchGame (Path, stepLength.Value, speed.Value);

			}	
			Finish ();
		}
		
	}
}
