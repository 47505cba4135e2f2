/*
 * Keeps one persistent object that chooses the TeamUtility input configuration for player one. The
 * first instance claims the static slot and initializes; later instances do nothing. On mobile
 * platforms the Mobile configuration is chosen at startup; otherwise the configuration is left as
 * InputManager has it.
 */
using UnityEngine;
using TeamUtility.IO;

namespace Jalderio
{
	public class InputMain : MonoBehaviour 
	{
		public static InputMain instance;

		public static string configPC = "KeyboardAndMouse";
		public static string configXBOX = "Xbox";
		public static string configMobile = "Mobile";
		public static string[] configs = new string[]{configPC, configXBOX, configMobile};

		//full path of the config files save folder
		public const string FULL_PATH ="Assets/Resources/Config";
		//resource path of the config file
		public const string RESOURCES_PATH ="Config";
		public const string CONFIG_FILENAME = "InputProfile.xml";

		public static string jump = "Jump";
        public static string grab = "Grab";

		/// <summary>
		/// These values index configs, so their order must stay PC, Xbox, Mobile to match it.
		/// </summary>
		public enum Type
		{
			PC = 0, Xbox = 1, Mobile = 2,
		}
		
		void Awake()
		{
			if(instance == null)
			{
				instance = this;
				// DontDestroyOnLoad only works on root objects, so an instance nested under a
				// parent is not kept across scenes.
				if(transform.parent == null)
				{
					DontDestroyOnLoad(gameObject);
				}
				Init();
			}
		}


		void Init()
		{
			Log("Init InputManager");
			var inputManager = GetComponent<TeamUtility.IO.InputManager>();
			inputManager.dontDestroyOnLoad = true;
			AutoChooseInputType();
		}

		void AutoChooseInputType()
		{
			if(GameMain.platform == PlatformType.MOBILE)
			{
				SetInputType(Type.Mobile);
			}
		}
	
		public void SetInputType(Type type)
		{
			InputManager.SetInputConfiguration (configs [(int)type], PlayerID.One);
		}
	
		public static bool IsMobile()
		{
			return InputManager.GetInputConfiguration (PlayerID.One).name == configMobile;
		}
		
		//input profile
		public static string GetInputSaveFile()
		{
			// For example, an AppConfigPath of A gives A/InputProfile.xml.
			return string.Format("{0}/{1}", GameConfig.AppConfigPath, CONFIG_FILENAME);
		}
	
		public static void Log(string msg)
		{
			Debug.Log("InputMain: " + msg);
		}
	}
}
