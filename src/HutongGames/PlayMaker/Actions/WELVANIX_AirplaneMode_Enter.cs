/*
 * Puts the tController into airplane mode with a starting velocity when the state is entered, then
 * finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Go to airplane mode.")]
    public class WELVANIX_AirplaneMode_Enter : FsmStateAction
    {
        [RequiredFieldAttribute]
        public FsmVector3 startSpeed;
        [TooltipAttribute("Ignore startSpeed and use T's direction instead")]
        public bool useTsSpeed;
        [TooltipAttribute("number to multiply with T's direction")]
        public float magnitude = 20f;
        public WELVANIX_AirplaneMode_Enter()
            : base()
        {
        }
        
        public override void Reset()
        {
        }
        
        public override void OnEnter()
        {
            // With useTsSpeed on, startSpeed is ignored. T's mean velocity is clamped to length at
            // most 1 and then scaled, so the result is never longer than magnitude.
            if (this.useTsSpeed)
            {
                UnityEngine.Vector3 force = SceneController.Instance.tController.GetMeanVelocity();
                // Example with magnitude 20: a mean velocity of (0, 0, 5) clamps to (0, 0, 1) and
                // becomes (0, 0, 20). A mean of (0, 0, 0.5) is already short, so it only scales,
                // giving (0, 0, 10).
                force = UnityEngine.Vector3.ClampMagnitude(force, 1f) * this.magnitude;
                SceneController.Instance.tController.GotoAirplaneMode(force);
            }
            else
            {
                SceneController.Instance.tController.GotoAirplaneMode(this.startSpeed.Value);
            }
            this.Finish();
        }
    }
}
