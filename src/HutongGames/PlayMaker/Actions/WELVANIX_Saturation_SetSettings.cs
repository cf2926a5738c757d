/*
 * Pushes seven FSM float settings onto the SaturationImageEffect found under the main camera when
 * the state is entered, then finishes in the same frame. With a positive fade time, all values go
 * to FadeToNewValues, and any field left as None is passed as -1. Otherwise each field that is not
 * None is written straight onto the effect, and the rest keep their current values. Reset marks
 * every field as a variable reference, so a field the designer leaves unset reads as None.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip("Set the settings of the saturation effect")]
    public class WELVANIX_Saturation_SetSettings : FsmStateAction
    {
        [Tooltip("the range where the effects of dad will start, effect will grow stronger the closer T is to dad")]
        public FsmFloat rangeDad;

        [Tooltip("saturation close to dad")]
        public FsmFloat saturationDad;

        [Tooltip("brightness close to dad, below 1 will make the screen darker")]
        public FsmFloat brightnessDad;

        [Tooltip("the range where the effects of the light will start, effect will grow stronger the closer T is to the light")]
        public FsmFloat rangeLight;

        [Tooltip("saturation close to light")]
        public FsmFloat saturationLight;

        [Tooltip("brightness close to light")]
        public FsmFloat brightnessLight;

        [Tooltip("If greater than 0, it will fade to the given values (realtive to how close T is) over time instead of instant")]
        public FsmFloat fadeTime;

        public override void Reset ()
        {
            rangeDad = new FsmFloat ();
            rangeDad.UseVariable = true;

            saturationDad = new FsmFloat ();
            saturationDad.UseVariable = true;

            brightnessDad = new FsmFloat ();
            brightnessDad.UseVariable = true;

            rangeLight = new FsmFloat ();
            rangeLight.UseVariable = true;

            saturationLight = new FsmFloat ();
            saturationLight.UseVariable = true;

            brightnessLight = new FsmFloat ();
            brightnessLight.UseVariable = true;

            fadeTime = new FsmFloat ();
            fadeTime.UseVariable = true;
        }

        public override void OnEnter ()
        {
            // GetComponentInChildren also checks the camera object itself, so the effect may sit
            // on the camera or on any child of it.
            SaturationImageEffect sat = Camera.main.GetComponentInChildren <SaturationImageEffect> ();
            if ( sat != null )
            {
                // A fade time of 0 or below takes the instant branch. For example, fadeTime 0.5
                // fades the values over time, while 0 sets them at once.
                if ( fadeTime.Value > 0.0f )
                {
                    // FadeToNewValues takes the seven values positionally, so this argument order
                    // must match its parameter list; -1 marks a value left as None.
                    sat.FadeToNewValues (
                        rangeDad.IsNone ? -1f : rangeDad.Value,
                        saturationDad.IsNone ? -1f : saturationDad.Value,
                        brightnessDad.IsNone ? -1f : brightnessDad.Value,
                        rangeLight.IsNone ? -1f : rangeLight.Value,
                        saturationLight.IsNone ? -1f : saturationLight.Value,
                        brightnessLight.IsNone ? -1f : brightnessLight.Value,
                        fadeTime.IsNone ? -1f : fadeTime.Value );
                }
                else
                {
                    // instant change
                    if ( !rangeDad.IsNone )
                        sat.rangeDad = rangeDad.Value;

                    if ( !saturationDad.IsNone )
                        sat.saturationDad = saturationDad.Value;

                    if ( !brightnessDad.IsNone )
                        sat.brightnessDad = brightnessDad.Value;

                    if ( !rangeLight.IsNone )
                        sat.rangeLight = rangeLight.Value;

                    if ( !saturationLight.IsNone )
                        sat.saturationLight = saturationLight.Value;

                    if ( !brightnessLight.IsNone )
                        sat.brightnessLight = brightnessLight.Value;
                }
            }
            else
            {
                // With no effect found the action only logs and still finishes, so the FSM moves
                // on either way.
                Debug.Log ( "Could not find a SaturationImageEffect on the main camera!" );
            }

            Finish ();
        }
    }
}
