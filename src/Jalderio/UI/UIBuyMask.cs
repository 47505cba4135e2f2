/*
 * Shows and hides a popup mask menu made from the _PF_UIBuyMask prefab and keeps the opened copy
 * so CloseMask can close it later.
 */
using UnityEngine;
using GameBasic.UI;
using GameBasic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Jalderio.UI
{
    public class UIBuyMask : Menu
    {
        public static UIBuyMask instance;

        public UIBuyMask _PF_UIBuyMask;
        public UIBuyMask _UIBuyMask;

        /// <summary>
        /// Only the first caller becomes the static instance; later calls leave it unchanged.
        /// </summary>
        public void StartMask()
        {
            if (instance == null)
                instance = this;
        }

        public void ShowMask()
        {
            _UIBuyMask = MenuManager.Root.Popup<UIBuyMask>(_PF_UIBuyMask, true);
        }

        /// <summary>
        /// Requires ShowMask to have run first, since it closes the menu stored there.
        /// </summary>
        public void CloseMask()
        {
            _UIBuyMask.Close();
        }

        /// <summary>
        /// Closes the menu this component belongs to, not the stored popup.
        /// </summary>
        public void ClickDispatch()
        {
            Close();
        }

    }
}
