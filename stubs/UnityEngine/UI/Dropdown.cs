// Stand-in for the Unity engine's UI Dropdown: setting value to a new option fires onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
		}

		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField]
		Text m_CaptionText;
		[SerializeField]
		List<OptionData> m_Options = new List<OptionData>();
		[SerializeField]
		int m_Value;

		DropdownEvent m_OnValueChanged = new DropdownEvent();

		public Text captionText
		{
			get { return m_CaptionText; }
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
		}

		// As in the engine: ignored without options or when unchanged, clamped to the options,
		// then the caption shows the chosen option.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
					return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				if (m_CaptionText != null)
					m_CaptionText.text = m_Options[m_Value].text;
				m_OnValueChanged.Invoke(m_Value);
			}
		}
	}
}
