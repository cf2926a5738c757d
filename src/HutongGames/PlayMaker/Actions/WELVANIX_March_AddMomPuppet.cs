/*
 * Hands the transform of the assigned MomPuppet to the MarchGame minigame as its mom puppet, then
 * finishes, so both fields must be set before entry.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUILayout)]
	[Tooltip("Add a puppet to the marching minigame")]
	public class WELVANIX_March_AddMomPuppet : FsmStateAction
	{
		public MarchMove MarchGame;

		public PuppetController MomPuppet;

		public WELVANIX_March_AddMomPuppet()
		{
		}

		public override void OnEnter()
		{
			MarchGame.AttachMomPuppet(MomPuppet.transform);
			Finish();
		}
	}
}
