using UnityEngine;
using UnityEngine.UI;
using TeamUtility.IO;

namespace GameBasic.IO
{
	/// <summary>
	/// An on-screen button: a tap on it presses the named button of the input manager's Mobile
	/// configuration for one frame. Without a name it is only a UI button.
	/// </summary>
	public class VirtualButton : MonoBehaviour
	{
		public Button button;
		public string buttonName;

		void Awake()
		{
			if (button == null)
				button = GetComponent<Button> ();
			if (button != null)
				button.onClick.AddListener (Press);
		}

		public void Press()
		{
			if (string.IsNullOrEmpty (buttonName))
				return;
			InputManager.SetRemoteButtonValue (buttonName, true);
			InputManager.SetRemoteButtonValue (buttonName, false);
		}
	}
}
