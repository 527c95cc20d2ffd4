using System;
using System.Collections.Generic;
using Core.Utils.TourMetaDataDeserializing;
using UnityEngine;

namespace Core.TourModules.ActionModule
{
    /// <summary>
    /// What a click on an overlay does; the subclasses below are the kinds of action.
    /// </summary>
    public abstract class Action
    {
    }

    /// <summary>
    /// Moves to the point skybox, or to the current point's id plus skybox_offset, looking along
    /// q, in duration milliseconds.
    /// </summary>
    public class ActionGoto : Action
    {
        public int? skybox;
        public int? skybox_offset;
        public Quaternion? q;
        public int duration;
    }

    /// <summary>
    /// Opens the tour id, at the spectator's place when keep_position, else at the point skybox.
    /// </summary>
    public class ActionTour : Action
    {
        public int id;
        public bool keep_position;
        public int? skybox;
        public Quaternion? q;
    }

    public class ActionHref : Action
    {
        public Uri url;
    }

    public class ActionSound : Action
    {
        public Uri url;
    }

    /// <summary>One video in several formats, keyed by format (mp4, webm, ...).</summary>
    public class ActionVideo : Action
    {
        public Dictionary<string, Uri> urls;
    }

    /// <summary>Shows or hides the tour's overlays.</summary>
    public class ActionToggleOverlay : Action
    {
    }

    public class ActionPopup : Action
    {
        public Color bg;
        public PopupSize size;
        public StringI18n? title;
        public StringI18n? body;
        public List<IButtonActionPopup> buttons;
    }

    public enum PopupSize
    {
        medium,
        small,
        large
    }

    public interface IButtonActionPopup
    {
    }

    /// <summary>Opens url; without a text it shows the url's host.</summary>
    public class ButtonActionPopup : IButtonActionPopup
    {
        public StringI18n? text;
        public Uri url;
        public Color color;
    }

    /// <summary>Opens the tour's page on the site.</summary>
    public class ButtonActionPopupTour : IButtonActionPopup
    {
        public int tourId;
    }
}
