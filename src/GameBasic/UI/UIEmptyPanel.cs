using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameBasic.UI
{
	/// <summary>
	/// An empty panel that catches presses, such as the one behind a popup. A press on it runs
	/// onPointerDown; a Button on the same object makes a press on the panel.
	/// </summary>
	public class UIEmptyPanel : MonoBehaviour
	{
		public List<Action> onPointerDown = new List<Action>();

		void Awake()
		{
			Button button = GetComponent<Button> ();
			if (button != null)
				button.onClick.AddListener (OnPointerDown);
		}

		public void OnPointerDown()
		{
			foreach (Action action in onPointerDown.ToArray ())
				action ();
		}
	}
}
