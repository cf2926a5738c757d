// Stand-in for Unity (UnityEngine.UI): Slider, InputField and Dropdown; setting a value fires its event as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float m_MinValue;
		private float m_MaxValue = 1f;
		private float m_Value;

		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue
		{
			get { return m_MinValue; }
			set
			{
				m_MinValue = value;
				// A new bound that moves the value fires no onValueChanged here, unlike Unity's
				// Slider, which sends the event.
				Set(m_Value, false);
			}
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set
			{
				m_MaxValue = value;
				Set(m_Value, false);
			}
		}

		public float value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		private void Set(float input, bool sendCallback)
		{
			// There is no wholeNumbers rounding here, as Unity's Slider has.
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			if (sendCallback)
				onValueChanged.Invoke(newValue);
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string m_Text = "";

		public Text textComponent;

		public OnChangeEvent onValueChanged = new OnChangeEvent();

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value == null ? "" : value;
				if (m_Text == v)
					return;
				m_Text = v;
				if (textComponent != null)
					textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		[Serializable]
		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		private List<OptionData> m_Options = new List<OptionData>();
		private int m_Value;

		public Text captionText;

		public DropdownEvent onValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return m_Options; }
			set
			{
				m_Options = value;
				RefreshShownValue();
			}
		}

		public int value
		{
			get { return m_Value; }
			set
			{
				if (m_Options.Count == 0)
					return;
				int v = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (v == m_Value)
					return;
				m_Value = v;
				RefreshShownValue();
				onValueChanged.Invoke(m_Value);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = m_Options.Count > 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
		}

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
			RefreshShownValue();
		}
	}
}
