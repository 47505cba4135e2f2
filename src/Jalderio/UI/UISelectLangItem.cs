/*
 * Holds one language list entry's button, id and label text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalderio.UI
{
    public class UISelectLangItem : MonoBehaviour
    {

        public Button itemBtn;
        public int itemID;
        public Text itemText;
    }
}
