/*
 * Gives a page count, builds pages by index and frees them.
 */
using UnityEngine;

namespace App.Presentation.PageView
{
    public interface IPageViewDataSource
    {
        int PagesCount { get; }
        RectTransform MakePage(int index);
        void Free(RectTransform page);
    }
}
