/*
 * Sets up the main canvas: it finds the menu manager and container children, builds the loading
 * menu outside the menu stack, and points the manager at the menu container. Awake does this setup
 * before Start, which hands any child already present in the menu container to the manager.
 * ShowGamePlayMenu later opens or closes the gameplay menu depending on what is on top of the
 * stack.
 */
using UnityEngine;
using UnityEngine.UI;
using GameBasic.UI;
using GameBasic;

namespace Jalderio.UI
{
	public class UIMainCanvas : MonoBehaviour
	{
		public const string NAME_MENU_CONTAINER 	= "MenuContainer";
		public const string NAME_DEBUG_CONTAINER	= "DebugContainer";


		/// <summary>
		/// Index into menuManager.menuPrefabs of the loading menu; that prefab must be a
		/// UILoadingMenu, or the cast yields null and the next line throws.
		/// </summary>
		public const int	LoadingMenuPrefabIndex  = 3;

		public MenuManager menuManager;
		public UIGamePlayMenu gamePlayMenu{get; private set;}
		public UILoadingMenu loadingMenu{get; private set;}

		#region Object Reference
		[Header("Object Reference")]
		/// <summary>
		/// 菜单层
		/// </summary>
		public RectTransform menuContainer;

		public RectTransform loadingMenuContainer;

		/// <summary>
		/// 调试层
		/// </summary>
		public RectTransform debugContainer;
		#endregion
		#region define function
		void Awake()
		{
			FindComponent();
			//加载MenuManager的预制体到loadingContainer里面
			loadingMenu = Instantiate(menuManager.menuPrefabs[LoadingMenuPrefabIndex], loadingMenuContainer) as UILoadingMenu;
			loadingMenu.gameObject.SetActive(false);
			menuManager.container = this.menuContainer;
		}

		/// <summary>
		/// 查询组件
		/// </summary>
		private void FindComponent()
		{
			if (this.menuManager == null)
			{
				this.menuManager = GetComponent<MenuManager>();
			}
			
			// Inspector references are kept; the child scan runs only when one is missing and
			// matches direct children by exact name.
			if (this.menuContainer == null || this.debugContainer == null)
			{
				for (int i = 0; i < this.transform.childCount; i++)
				{
					RectTransform child = this.transform.GetChild(i) as RectTransform;
					if (child != null)
					{
						string childName = child.name;
						if (childName == UIMainCanvas.NAME_MENU_CONTAINER)
						{
							this.menuContainer = child;
						}
						else if (childName == UIMainCanvas.NAME_DEBUG_CONTAINER)
						{
							this.debugContainer = child;
						}
					}
				}
			}
		}

		void Start() 
		{
			if (this.menuContainer.childCount > 0)
			{
				menuManager.AddFirstChild();
			}
		}

		public UIGamePlayMenu ShowGamePlayMenu(bool visible)
		{
			// The current gameplay menu is read from the top of the stack; when another menu is on
			// top this is null, so showing opens a new one by PF_NAME and hiding does nothing.
			this.gamePlayMenu = this.menuManager.Top() as UIGamePlayMenu;
			if (visible && this.gamePlayMenu == null)
			{
				this.gamePlayMenu = this.menuManager.Open(UIGamePlayMenu.PF_NAME) as UIGamePlayMenu;
			}
			else if (!visible && this.gamePlayMenu != null)
			{
				this.gamePlayMenu.Close();
				this.gamePlayMenu = null;
			}
			return this.gamePlayMenu;
		}
		#endregion
	}
}
