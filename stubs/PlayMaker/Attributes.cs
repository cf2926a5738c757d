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
		Variable
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(ActionCategory category)
		{
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text)
		{
		}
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
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type0)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class NoteAttribute : Attribute
	{
		public NoteAttribute(string text)
		{
		}
	}

	// Named without the Attribute suffix, as in PlayMaker.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ActionSection : Attribute
	{
		public ActionSection(string text)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue)
		{
		}
	}
}
