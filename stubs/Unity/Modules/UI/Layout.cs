// Stand-in for Unity (UnityEngine.UI): LayoutElement and the layout groups, holding their settings (no layout pass runs).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public virtual bool ignoreLayout { get; set; }
		public virtual float preferredWidth { get; set; } = -1f;
		public virtual float preferredHeight { get; set; } = -1f;
	}

	public class HorizontalLayoutGroup : UIBehaviour
	{
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public enum Constraint
		{
			FixedColumnCount = 1
		}

		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
	}
}
