using System.Collections.Generic;
using UnityEngine;

namespace App.Presentation.PageView
{
    /// <summary>
    /// Lays out the pages its data source makes under its content, in order.
    /// </summary>
    public class PageViewExtended : MonoBehaviour
    {
        [SerializeField] private RectTransform content;

        public IPageViewDataSource dataSource;

        private readonly List<RectTransform> pages = new List<RectTransform>();

        /// <summary>
        /// Hands every page back to the data source.
        /// </summary>
        public void Clear()
        {
            foreach (var page in pages) dataSource.Free(page);
            pages.Clear();
        }

        public void Refresh()
        {
            Clear();
            for (var i = 0; i < dataSource.PagesCount; i++)
            {
                var page = dataSource.MakePage(i);
                page.SetParent(content, false);
                page.gameObject.SetActive(true);
                pages.Add(page);
            }
        }
    }
}
