// Stands in for Unity UI Extensions' HorizontalScrollSnap: the pages of ScrollSnapBase side by side,
// one container width apart.

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : ScrollSnapBase
    {
        void Start()
        {
            InitialiseChildObjectsFromScene();
            UpdateLayout();
        }

        /// <summary>Places page i at x = i × the container's width and keeps the current page among the pages.</summary>
        public void UpdateLayout()
        {
            float width = _screensContainer.rect.width;
            for (int i = 0; i < ChildObjects.Length; i++)
            {
                ChildObjects[i].transform.localPosition = new Vector3(i * width, 0, 0);
            }
            if (_currentPage >= ChildObjects.Length)
            {
                _currentPage = ChildObjects.Length > 0 ? ChildObjects.Length - 1 : 0;
            }
        }

        /// <summary>Takes every page out of the container (unparented, not destroyed) and hands them back.</summary>
        public void RemoveAllChildren(out GameObject[] ChildrenRemoved)
        {
            ChildrenRemoved = new GameObject[_screensContainer.childCount];
            for (int i = 0; i < ChildrenRemoved.Length; i++)
            {
                ChildrenRemoved[i] = _screensContainer.GetChild(i).gameObject;
            }
            foreach (var child in ChildrenRemoved)
            {
                child.transform.SetParent(null);
            }
            ChildObjects = new GameObject[0];
            _currentPage = 0;
        }
    }
}
