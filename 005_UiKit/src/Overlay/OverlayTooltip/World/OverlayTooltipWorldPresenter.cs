/*
 * Defines the intents and state for the tooltip placed in the 3D scene, and a presenter linking
 * them to the interactor. A show intent packs text, hit position and surface normal into a
 * WorldStatus when it is built, and Bind unpacks them again for ShowWorldTooltip. A hide carries
 * only the text. The interactor's stream of WorldStatus values becomes the presenter's state, so
 * views render what the interactor last produced rather than the intent itself.
 */
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public abstract class OverlayTooltipWorldIntent : IIntent
    {
        public class ShowWorldTooltip : OverlayTooltipWorldIntent
        {
            public readonly WorldStatus Status;
            /// <summary>
            /// The WorldStatus here only carries the show request's arguments; the presenter's
            /// state comes from the interactor instead.
            /// </summary>
            public ShowWorldTooltip(string tooltip, Vector3 position, Vector3 normal) => Status = new WorldStatus(tooltip, position, normal);
        }

        public class HideWorldTooltip : OverlayTooltipWorldIntent
        {
            public readonly string Tooltip;
            public HideWorldTooltip(string tooltip) => Tooltip = tooltip;
        }
    }

    /// <summary>The tooltip in the scene: its text (null: none), at the pointer's hit, facing out of the surface.</summary>
    public class WorldStatus : IState
    {
        public readonly string Text;
        public readonly Vector3 Position;
        public readonly Vector3 Normal;

        /// <summary>
        /// Tuple assignment sets all three readonly fields in one statement.
        /// </summary>
        public WorldStatus(string text, Vector3 position, Vector3 normal) => (Text, Position, Normal) = (text, position, normal);
    }

    /// <summary>
    /// The tooltip in the scene, for the overlay the VR pointer is on.
    /// </summary>
    public class OverlayTooltipWorldPresenter : Presenter<WorldStatus, OverlayTooltipWorldIntent, IOverlayTooltipWorldInteractor>
    {
        public OverlayTooltipWorldPresenter(IOverlayTooltipWorldInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Every WorldStatus from the interactor replaces the state, so a null Text from it
            // hides the tooltip in the scene.
            interactor.TooltipWorldAsObservable().Subscribe(SetState);
            intents.OfType<OverlayTooltipWorldIntent, OverlayTooltipWorldIntent.ShowWorldTooltip>()
                .Subscribe(intent => interactor.ShowWorldTooltip(intent.Status.Text, intent.Status.Position, intent.Status.Normal));
            intents.OfType<OverlayTooltipWorldIntent, OverlayTooltipWorldIntent.HideWorldTooltip>().Subscribe(intent => interactor.HideWorldTooltip(intent.Tooltip));
        }
    }
}
