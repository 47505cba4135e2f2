// Stands in for Unity UI Extensions' ScrollSnapBase: pages are the children of _screensContainer;
// one is current; going to a page reports the change and the end of the snap at once (nothing slides).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour
    {
        [Serializable]
        public class SelectionPageChangedEvent : UnityEvent<int> { }
        [Serializable]
        public class SelectionChangeEndEvent : UnityEvent<int> { }

        [SerializeField]
        internal RectTransform _screensContainer;
        internal GameObject[] ChildObjects = new GameObject[0];
        internal int _currentPage;

        [SerializeField]
        SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        [SerializeField]
        SelectionChangeEndEvent m_OnSelectionChangeEndEvent = new SelectionChangeEndEvent();

        public SelectionPageChangedEvent OnSelectionPageChangedEvent { get { return m_OnSelectionPageChangedEvent; } set { m_OnSelectionPageChangedEvent = value; } }
        public SelectionChangeEndEvent OnSelectionChangeEndEvent { get { return m_OnSelectionChangeEndEvent; } set { m_OnSelectionChangeEndEvent = value; } }

        public int CurrentPage { get { return _currentPage; } }

        /// <summary>Takes the container's children, in order, as the pages.</summary>
        internal void InitialiseChildObjectsFromScene()
        {
            ChildObjects = new GameObject[_screensContainer.childCount];
            for (int i = 0; i < ChildObjects.Length; i++)
            {
                ChildObjects[i] = _screensContainer.GetChild(i).gameObject;
            }
        }

        /// <summary>Makes the page current; an index outside the pages is ignored.</summary>
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= ChildObjects.Length) return;
            if (screenIndex != _currentPage)
            {
                _currentPage = screenIndex;
                OnSelectionPageChangedEvent.Invoke(_currentPage);
            }
            OnSelectionChangeEndEvent.Invoke(_currentPage);
        }
    }
}
