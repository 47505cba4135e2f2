using UnityEngine;
using UnityEngine.UI;

namespace GameBasic.UI
{
	/// <summary>
	/// Debug overlay: the frame rate, the platform and a free debug line.
	/// </summary>
	public class SimpleSystemStat : MonoBehaviour
	{
		public Text text;

		public string platfromText;
		public string debugText;

		FPSCounter fpsCounter;

		void Awake()
		{
			if (text == null)
				text = GetComponentInChildren<Text> ();
		}

		void Update()
		{
			if (fpsCounter == null)
				fpsCounter = new FPSCounter ();
			fpsCounter.Update ();
			if (text != null)
				text.text = string.Format ("FPS: {0}\n{1}\n{2}", fpsCounter.fps, platfromText, debugText);
		}
	}
}
