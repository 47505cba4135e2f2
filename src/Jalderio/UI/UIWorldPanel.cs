/*
 * A menu that hosts one world map in its scroll view. ShowMap instantiates the chosen map prefab
 * and links it back to the panel, and a pointer-down on the panel closes that map's open level
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameBasic.UI;
using GameBasic;

namespace Jalderio.UI
{
	public class UIWorldPanel : Menu
	{
		public int id;

		#region Object Reference
		private UIEmptyPanel panel;

		[Header("Object Reference")]
		/** 拖拽滚动UI的关联对象 
		*/
		public ScrollRect scrollView;

		[Header("Prefabs")]
		public List<UIWorldMap> pfWorldMaps;
		#endregion

		UIWorldMap currentMap;
		protected override void Awake()
		{
			base.Awake();
			this.panel = GetComponent<UIEmptyPanel>();
		}

		private void Start()
		{
			this.panel.onPointerDown.Add(this.ClosePop);
		}

		/// <summary>
		/// An out-of-range index adds nothing; each valid call adds another map without removing
		/// earlier ones, and currentMap tracks only the newest.
		/// </summary>
		public void ShowMap(int index)
		{
			if (this.pfWorldMaps.IsLegalIndex(index))
			{
				currentMap = Instantiate(this.pfWorldMaps[index], this.scrollView.content);
				this.currentMap.worldPanel = this;
			}
		}

		public void ClosePop()
		{
			if (this.currentMap != null)
			{
				this.currentMap.ClosePop();
			}
		}
	}
}
