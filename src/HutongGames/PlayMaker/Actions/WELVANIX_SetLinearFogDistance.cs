/*
 * Sets the scene's linear fog start and end distances from two FSM floats on entry, then finishes;
 * the fog density and mode are not touched.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.Camera )]
    [Tooltip ( "Sets the distance of the linear Fog in the scene." )]
    public class WELVANIX_SetLinearFogDistance : FsmStateAction
    {
        [RequiredField]
        public FsmFloat linearFogStart;
        public FsmFloat linearFogEnd;

        public override void Reset ()
        {
            // Implicit float-to-FsmFloat conversions give constant defaults of 0 for the start and
            // 100 for the end.
            linearFogStart = 0f;
            linearFogEnd = 100f;
        }

        public override void OnEnter ()
        {
            DoSetFogDensity ();

            Finish ();
        }

        void DoSetFogDensity ()
        {
            RenderSettings.fogStartDistance = linearFogStart.Value;
            RenderSettings.fogEndDistance = linearFogEnd.Value;
        }
    }
}
