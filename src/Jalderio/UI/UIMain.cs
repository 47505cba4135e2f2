/*
 * Keeps one UI root alive across scene loads and builds the main canvas from a Resources prefab on
 * the first Awake. Start opens the first menu when the start scene is active, and ShowFPS and
 * Restart drive that canvas afterwards. All three rely on Awake having run on the surviving
 * instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using GameBasic;
using GameBasic.UI;

namespace Jalderio.UI
{
	public class UIMain : MonoBehaviour
	{
		public static UIMain instance;

		public static string PF_MAIN_CANVAS = "UI_MainCanvas";
		public static string PF_FPS 		= "UI_FPS";
		public static string PF_WELCOM_MENU = "UI_WelcomeMenu";
		public static string PF_MAIN_MENU   = "UI_MainMenu";
		
		[HideInInspector]
		public SimpleSystemStat uiFPS;
		[HideInInspector]
		public UIMainCanvas mainCanvas;
		
		/// <summary>
		/// Forwards to the canvas, so it can only be read after Awake has created mainCanvas.
		/// </summary>
		public UILoadingMenu loadingMenu
		{
			get
			{
				return mainCanvas.loadingMenu;
			}
		}
		
		/// <summary>
		/// The first instance becomes the persistent singleton and creates the main canvas. Later
		/// instances destroy themselves.
		/// </summary>
		void Awake() 
		{
			if (UIMain.instance == null) {
				UIMain.instance	= this;
				DontDestroyOnLoad (gameObject);
				
				this.mainCanvas	= Instantiate(Resources.Load<UIMainCanvas>(PF_MAIN_CANVAS), transform);
				this.mainCanvas.name = PF_MAIN_CANVAS;
			} else {
				Destroy (gameObject);
			}
		}
		
		void Start() 
		{
			this.Init();
		}
		
		private void Init()
		{
			Debug.Log("Init UI");
			
			// Menu index 0 is opened automatically only in the start scene; in other scenes the
			// canvas starts with no menu opened here.
			if (GameMain.IsStartScene())
			{
				this.mainCanvas.menuManager.Open(0);
			}
		}
		
		public void ShowFPS(bool show)
		{
			if(this.uiFPS == null)
			{
				// The FPS display is created on the first call under the canvas's debug container;
				// later calls reuse it and only toggle it and refresh its platform text.
				this.uiFPS = Instantiate(Resources.Load<SimpleSystemStat>(PF_FPS), this.mainCanvas.debugContainer);
			}
			
			if(this.uiFPS != null)
			{
				this.uiFPS.gameObject.SetActive(show);
				this.uiFPS.platfromText = GameMain.platform.ToString() ;
			}
		}
		
		/// <summary>
		/// Empties the menu stack and then reopens menu index 0, returning the UI to its first
		/// menu.
		/// </summary>
		public void Restart()
		{
			this.mainCanvas.menuManager.CloseAll();
			this.mainCanvas.menuManager.Open(0);
		}
	}
}
