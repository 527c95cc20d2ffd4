/*
 * Badge binding data (title, preview sprite, creator), and a paging source that builds pages by
 * index and frees them.
 */
using App.Presentation.BadgesComponents;
using UnityEngine;

namespace UiKit.BadgesComponents
{
    public interface IBindPayload
    {
        string Title { get; }
        Sprite Preview { get; }
        BadgesCreator Creator { get; }
    }

    public interface IPageViewDataSource
    {
        int PagesCount { get; }

        RectTransform MakePage(int index);

        void Free(RectTransform page);
    }
}
