// Stands in for Unity UI Extensions' UIVerticalScroller, with the game's own GetResultsIndex(): the
// children of _scrollingPanel are the elements, one of which is focused (nothing scrolls).

namespace UnityEngine.UI.Extensions
{
    public class UIVerticalScroller : MonoBehaviour
    {
        public RectTransform _scrollingPanel;

        GameObject[] _arrayOfElements = new GameObject[0];
        int _focusedIndex;

        void Awake()
        {
            _arrayOfElements = new GameObject[_scrollingPanel.childCount];
            for (int i = 0; i < _arrayOfElements.Length; i++)
            {
                _arrayOfElements[i] = _scrollingPanel.GetChild(i).gameObject;
            }
        }

        /// <summary>Focuses the element; an index outside the elements is ignored.</summary>
        public void SnapToElement(int element)
        {
            if (element >= 0 && element < _arrayOfElements.Length)
            {
                _focusedIndex = element;
            }
        }

        /// <summary>The index of the focused element.</summary>
        public int GetResultsIndex()
        {
            return _focusedIndex;
        }
    }
}
