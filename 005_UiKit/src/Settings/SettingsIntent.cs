/*
 * Settings commands that SettingsView dispatches to SettingsPresenter. The ChangeSettings
 * subclasses carry a value to save, while UpdateState carries nothing and only asks for the state
 * to be rebuilt from the current configuration.
 */
using UiKit.Base;
using Cfg = Domain.Entities.Cfg;

namespace UiKit.Settings
{
    /// <summary>
    /// Each subclass fixes which Cfg key its value is written under, so views pass only the value.
    /// </summary>
    public abstract class SettingsIntent : IIntent
    {
        /// <summary>
        /// Generic base that pairs a Cfg key with its typed value; the presenter subscribes to each
        /// concrete subclass separately, since each one fixes T.
        /// </summary>
        public abstract class ChangeSettings<T>: SettingsIntent
        {
            public readonly Cfg Cfg;
            public readonly T Value;
            public ChangeSettings(Cfg cfg, T value)
            {
                Cfg = cfg;
                Value = value;
            }
        }

        public class ChangeLanguage : ChangeSettings<string>
        {
            public ChangeLanguage(string value) : base(Cfg.Lang, value) { }
        }

        public class ChangeUseAzimuth : ChangeSettings<bool>
        {
            public ChangeUseAzimuth(bool value) : base(Cfg.UseAzimuth, value) { }
        }
        
        public class ChangeTeleport : ChangeSettings<bool> {
            public ChangeTeleport(bool value) : base(Cfg.Teleport, value) { }
        }

        public class ChangeTeleportDistance : ChangeSettings<float> {
            public ChangeTeleportDistance(float value) : base(Cfg.TeleportDistance, value) { }
        }
        
        public class UpdateState : SettingsIntent { }
    }
}
