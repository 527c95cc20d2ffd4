/*
 * Defines the messages the buttons bar sends to its presenter, one nested subclass per action. The
 * presenter filters the intent stream by subclass type and runs the matching handler. Most carry
 * no data because the handler reads what it needs elsewhere, while ToToursPlayer carries the tour
 * and which controls to show, and VolumeValue carries the new volume.
 */
using Core;
using Core.TourBuilder;
using Core.TourModules.DollhouseModule;
using UiKit.Base;

namespace App.Ui.ButtonsBar
{
    public abstract class ButtonsBarIntent : IIntent
    {
        public class UpdateHasHeadset : ButtonsBarIntent
        {
        }

        public class ToLobby : ButtonsBarIntent
        {
        }

        public class ToToursPlayer : ButtonsBarIntent
        {
            public readonly ITourObject TourObject;
            public readonly bool HasAudio;
            public readonly bool HasDollhouse;
            public readonly string Title;

            public ToToursPlayer(
                ITourObject tourObject,
                bool hasAudio,
                bool hasDollhouse,
                string title)
            {
                TourObject = tourObject;
                HasAudio = hasAudio;
                HasDollhouse = hasDollhouse;
                Title = title;
            }
        }

        public class TVVRValue : ButtonsBarIntent
        {
        }

        public class FullscreenValue : ButtonsBarIntent
        {
        }

        public class DollhouseValue : ButtonsBarIntent
        {
        }

        public class VolumeValue : ButtonsBarIntent
        {
            /// <summary>
            /// Passed unchanged to the interactor, which reads it as a percentage.
            /// </summary>
            public readonly int Value;

            public VolumeValue(int value)
            {
                Value = value;
            }
        }
    }
}
