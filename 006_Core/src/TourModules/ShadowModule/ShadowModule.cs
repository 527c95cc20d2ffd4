using Core.Utils.TourMetaDataDeserializing;
using UniRx;

namespace Core.TourModules.ShadowModule
{
    /// <summary>
    /// Hands the look variants of the running tour to those who offer them.
    /// </summary>
    public interface IShadowController
    {
        /// <summary>Null: no tour, no variants.</summary>
        void ChangeShadow(ShadowInfo shadow);
    }

    public class ShadowController : IShadowController
    {
        /// <summary>The running tour's variants; null without one.</summary>
        public readonly ReactiveProperty<ShadowInfo> Shadow = new ReactiveProperty<ShadowInfo>();

        public void ChangeShadow(ShadowInfo shadow) => Shadow.Value = shadow;
    }

    public class ShadowModule : ControllerModule<ShadowInfo>
    {
        public ShadowModule(ShadowInfo shadow, IShadowController controller) : base(shadow, controller.ChangeShadow)
        {
        }
    }
}
