/*
 * Registers the Puppet's transform with MarchGame as a marching puppet and finishes, so both
 * references must be set before entry.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUILayout)]
	[Tooltip("Add a puppet to the marching minigame")]
	public class WELVANIX_March_AddPuppet : FsmStateAction
	{
		public MarchMove MarchGame;

		public PuppetController Puppet;

		public WELVANIX_March_AddPuppet()
		{
		}

		public override void OnEnter()
		{
			MarchGame.AttachMarchingPuppet(Puppet.transform);
			Finish();
		}
	}
}
