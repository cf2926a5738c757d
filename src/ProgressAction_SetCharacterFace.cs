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
		// Builds the copy with new rather than CreateInstance, so actionName and ProgressEnabled
		// are not carried over.
		return new ProgressAction_SetCharacterFace {
			face = face,
			expression = expression,
			preventBlinking = preventBlinking
		};
	}
}
