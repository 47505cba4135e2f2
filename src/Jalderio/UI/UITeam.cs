using UnityEngine;
using UnityEngine.UI;

namespace Jalderio.UI
{
    /// <summary>
    /// Team Information
    /// </summary>
    public class UITeam : GameBasic.UI.Menu
    {
        public Button btnBack;
        /// <summary>
        /// btnBack must be assigned in the Inspector, since there is no lookup by name.
        /// </summary>
        private void Start()
        {
            btnBack.onClick.AddListener(BackOff);
        }
        /// <summary>
        /// Return to the previous menu
        /// </summary>
        void BackOff()
        {
            Close();
        }
    }
}
