// Stand-in for PlayMaker (HutongGames.PlayMaker): the action attributes and their enums, read by the editor only.
using System;

namespace HutongGames.PlayMaker
{
	// The values the game names. Its 33 `(ActionCategory)27` casts need no named value.
	public enum ActionCategory
	{
		Application,
		Camera,
		Controllers,
		GameLogic,
		GameObject,
		GUILayout,
		Level,
		Logic,
		Ui
	}

	public enum UIHint
	{
		None,
		Variable
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(ActionCategory category)
		{
			Category = category;
		}

		public ActionCategory Category { get; private set; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint)
		{
			Hint = hint;
		}

		public UIHint Hint { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type0)
		{
			Type0 = type0;
		}

		public Type Type0 { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class NoteAttribute : Attribute
	{
		public NoteAttribute(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	// Named without the Attribute suffix, as in PlayMaker.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ActionSection : Attribute
	{
		public ActionSection(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public float MinValue { get; private set; }
		public float MaxValue { get; private set; }
	}
}
