/*
 * Base for components that run OnClick when any button in a list is clicked. Awake builds one
 * shared action, adds this object's own Button to the list if it has one and isn't already listed,
 * and subscribes that action to each listed button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace GameBasic.UI
{
	public abstract class ButtonEventHandler : MonoBehaviour 
	{
		public List<Button> targetButtons;
		UnityAction clickAction;

		protected virtual void Awake()
		{
			// Clicks are ignored while the component is disabled. Keeping one stored delegate lets
			// RemoveListener detach the same instance.
			clickAction = () =>
			{
				if(enabled)
					OnClick();
			};

			var button = GetComponent<Button>();
			if (button != null && !targetButtons.Contains (button))
				targetButtons.Add (button);

			targetButtons.ForEach(AddListener);
		}

		public void AddListener(Button btn)
		{
			btn.onClick.AddListener(clickAction);
		}

		public void RemoveListener(Button btn)
		{
			btn.onClick.RemoveListener(clickAction);
		}

		protected abstract void OnClick();
	}

}// namespace GameBasic.UI
