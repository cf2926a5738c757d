/*
 * Applies a facial expression to a character face through SetExpressionExternally, optionally
 * preventing blinking. The third argument is always false, and a missing face skips the call.
 */
using UnityEngine;

public class ProgressAction_SetCharacterFace : ProgressAction {
	public CharacterFace face;
	public FacialExpression expression;
	public bool preventBlinking;

	public override void Perform ()
	{
		if (face != null) {
			face.SetExpressionExternally(expression, preventBlinking, false);
		}
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetCharacterFace paface = base.GetCopy() as ProgressAction_SetCharacterFace;

		paface.face = face;
		paface.expression = expression;
		paface.preventBlinking = preventBlinking;

		return paface;
	}
}
