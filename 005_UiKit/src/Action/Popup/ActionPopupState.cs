/*
 * Immutable snapshot that the popup view renders. A visible state carries position, colour, size,
 * localized text and buttons. A hidden state carries only the VR flag. The constructors are
 * private, so callers must use the factories, and the action-based factory copies IsVR from the
 * previous state so the mode survives popup changes.
 */
using System.Collections.Generic;
using Core.TourModules.ActionModule;
using Domain.Entities;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public class ActionPopupState : IState
    {
        public readonly bool IsVR;
        public readonly bool isShow;
        public readonly Vector3 position;
        /// <summary>
        /// Field initializers run before either constructor, so a hidden state keeps a black bg and
        /// a non-null, empty button list, while its title and body stay null.
        /// </summary>
        public readonly Color bg = Color.black;
        public readonly PopupSize size;
        public readonly string title;
        public readonly string body;
        public readonly List<IButtonActionPopup> buttons = new List<IButtonActionPopup>();

        private ActionPopupState(
            bool isVR,
            Vector3 position,
            Color bg,
            PopupSize size,
            string title,
            string body,
            List<IButtonActionPopup> buttons)
        {
            IsVR = isVR;
            isShow = true;
            this.position = position;
            this.bg = bg;
            this.size = size;
            this.title = title;
            this.body = body;
            this.buttons = buttons;
        }

        private ActionPopupState(bool isVR)
        {
            IsVR = isVR;
            isShow = false;
        }

        public static ActionPopupState CreateEmptyState()
            => new ActionPopupState(false);

        public static ActionPopupState CreateState(bool isVR)
            => new ActionPopupState(isVR);

        /// <summary>
        /// A null action means hide. Title and body become empty strings when absent or when no
        /// language is configured. For example, a title with no language setting renders empty, and
        /// Popup then hides the title row.
        /// </summary>
        public static ActionPopupState CreateState(ActionPopup action, Vector3 position, ActionPopupState state)
        {
            if (action == null)
                return new ActionPopupState(state.IsVR);

            string lang = Configuration.Value<string>(Cfg.Lang);
            return new ActionPopupState(state.IsVR,
                position,
                action.bg,
                action.size,
                action.title.HasValue && !string.IsNullOrEmpty(lang)
                    ? action.title.Value.GetForLocaleOrDefault(lang)
                    : string.Empty,
                action.body.HasValue && !string.IsNullOrEmpty(lang)
                    ? action.body.Value.GetForLocaleOrDefault(lang)
                    : string.Empty,
                action.buttons);
        }
    }
}
