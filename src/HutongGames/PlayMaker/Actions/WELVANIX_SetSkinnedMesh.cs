/*
 * Replaces the shared mesh of the SkinnedMeshRenderer on the owner or the chosen target object,
 * then finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.Camera )]
    [Tooltip ( "Set a mesh on a skinnedmeshrenderer" )]
    public class WELVANIX_SetSkinnedMesh : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UnityEngine.SkinnedMeshRenderer))]
        public FsmOwnerDefault targetObject;

        [RequiredField]
        public UnityEngine.Mesh newMesh;

        public override void OnEnter ()
        {
            var go = Fsm.GetOwnerDefaultTarget ( targetObject );
            // If the target is missing or has no SkinnedMeshRenderer, nothing changes and the
            // action still finishes.
            if ( go != null && go.GetComponent <UnityEngine.SkinnedMeshRenderer> () )
            {
                go.GetComponent <UnityEngine.SkinnedMeshRenderer> ().sharedMesh = newMesh;
            }

            Finish ();
        }
    }
}
