/*
 * Declares Show and Hide, with events marking where each begins and ends.
 */
using System;

namespace App.Presentation
{
    public interface IAnimatedUiEntity
    {
        event Action OnBeginShow;
        event Action OnEndShow;
        event Action OnBeginHide;
        event Action OnEndHide;

        void Show();
        void Hide();
    }
}
