using System.Collections.Generic;
using UnityEngine;

namespace GameBasic.UI
{
	/// <summary>
	/// A stack of menus opened under container. The manager that no other manager holds is the
	/// Root, the application-level one; it passes the back key (Escape) to its top menu.
	/// </summary>
	public class MenuManager : MonoBehaviour
	{
		public static MenuManager Root{ get; private set; }

		/// <summary>
		/// Opened menus go under this; without one, under the manager itself.
		/// </summary>
		public RectTransform container;

		public List<Menu> menuPrefabs = new List<Menu>();

		List<Menu> menus = new List<Menu>();

		void Awake()
		{
			if (transform.parent == null || transform.parent.GetComponentInParent<MenuManager>() == null)
				Root = this;
		}

		void OnDestroy()
		{
			if (Root == this)
				Root = null;
		}

		void Update()
		{
			if (Root == this && Input.GetKeyDown(KeyCode.Escape))
			{
				Menu top = Top();
				if (top != null)
					top.OnBackEvent();
			}
		}

		/// <summary>
		/// Open menus; ones destroyed without the manager (closed while not on top) drop out.
		/// </summary>
		public int Count
		{
			get {
				menus.RemoveAll (m => m == null);
				return menus.Count;
			}
		}

		public Menu Top()
		{
			return Count > 0 ? menus [menus.Count - 1] : null;
		}

		public Menu Open(int index)
		{
			return Open (menuPrefabs [index]);
		}

		public Menu Open(string prefabName)
		{
			Menu prefab = menuPrefabs.Find (p => p.name == prefabName);
			if (prefab == null)
			{
				Debug.LogError ("MenuManager: no menu prefab named " + prefabName);
				return null;
			}
			return Open (prefab);
		}

		/// <summary>
		/// Opens the prefab listed after the top menu's one (the first when nothing is open).
		/// </summary>
		public Menu OpenNext()
		{
			Menu top = Top ();
			int index = top == null ? -1 : menuPrefabs.FindIndex (p => p.name == top.name);
			return Open (index + 1);
		}

		public T Open<T>(T prefab) where T : Menu
		{
			return Push (prefab, false, false);
		}

		/// <summary>
		/// Opens the prefab over the stack, leaving the menus under it shown. With blocking, an
		/// empty panel is put behind it to catch presses meant for the menus underneath.
		/// </summary>
		public T Popup<T>(T prefab, bool blocking = true) where T : Menu
		{
			return Push (prefab, true, blocking);
		}

		T Push<T>(T prefab, bool popUp, bool blocking) where T : Menu
		{
			Transform parent = container != null ? container : transform;
			UIEmptyPanel panel = null;
			if (blocking)
			{
				GameObject panelObject = new GameObject ("PopPanel");
				panelObject.AddComponent<RectTransform> ();
				panel = panelObject.AddComponent<UIEmptyPanel> ();
				panel.transform.SetParent (parent, false);
			}

			T menu = Instantiate (prefab, parent);
			menu.name = prefab.name;
			menu.manager = this;
			menu.isPopUp = popUp;
			menu.popPanel = panel;

			if (!popUp && menu.disableMenusUnderneath)
			{
				foreach (Menu under in menus)
				{
					if (under != null && under.gameObject.activeSelf)
						under.SetVisible (false);
				}
			}
			menus.Add (menu);
			menu.DoOpen ();
			return menu;
		}

		public void CloseTopMenu()
		{
			Menu top = Top ();
			if (top != null)
				CloseMenu (top);
		}

		public void CloseMenu(Menu menu)
		{
			if (!menus.Remove (menu))
				return;
			menu.DoClose ();

			// The menus under the closed one show again, down to the first that hides its own
			// underneath.
			for (int i = menus.Count - 1; i >= 0; i--)
			{
				Menu under = menus [i];
				if (under == null)
					continue;
				if (!under.gameObject.activeSelf || under.closeEffect.IsRunning ())
					under.SetVisible (true);
				if (!under.isPopUp && under.disableMenusUnderneath)
					break;
			}
		}

		public void CloseAll()
		{
			for (int i = menus.Count - 1; i >= 0; i--)
			{
				if (menus [i] != null)
					menus [i].DoClose ();
			}
			menus.Clear ();
		}

		/// <summary>
		/// Registers a menu already placed under the container as the bottom of the stack.
		/// </summary>
		public void AddFirstChild()
		{
			Menu menu = container.GetChild (0).GetComponent<Menu> ();
			if (menu == null || menus.Contains (menu))
				return;
			menu.manager = this;
			menus.Insert (0, menu);
		}
	}
}
