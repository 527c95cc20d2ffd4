/*
 * Keeps SettingsState in step with the configuration, and every state it sets is rebuilt from
 * Configuration values rather than from intents. Change intents go to the interactor, which saves
 * and then emits on its change stream; UpdateState intents make the stream emit without saving.
 * Each emission calls SetStateAsInConfig, so the state shows what was stored, not what the view
 * sent.
 */
using System.Globalization;
using UiKit.Base;
using UniRx;

namespace UiKit.Settings
{
    public class SettingsPresenter : Presenter<SettingsState, SettingsIntent, ISettingsInteractor>
    {
        public SettingsPresenter(ISettingsInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetStateAsInConfig();
            
            // Each concrete ChangeSettings type needs its own subscription so that the generic
            // ChangeSettings handler is bound with that type's T.
            intents.Where(intent => intent is SettingsIntent.ChangeUseAzimuth).Select(intent => (SettingsIntent.ChangeUseAzimuth)intent).Subscribe(ChangeSettings);
            intents.Where(intent => intent is SettingsIntent.ChangeLanguage).Select(intent => (SettingsIntent.ChangeLanguage)intent).Subscribe(ChangeSettings);
            intents.Where(intent => intent is SettingsIntent.ChangeTeleport).Select(intent => (SettingsIntent.ChangeTeleport)intent).Subscribe(ChangeSettings);
            intents.Where(intent => intent is SettingsIntent.ChangeTeleportDistance).Select(intent => (SettingsIntent.ChangeTeleportDistance)intent).Subscribe(ChangeSettings);
            intents.Where(intent => intent is SettingsIntent.UpdateState).Select(intent => (SettingsIntent.UpdateState)intent).Subscribe(UpdateState);
            interactor.ChangedSettingsAsObservable().Subscribe(SetStateAsInConfig);
        }

        private void SetStateAsInConfig(Unit obj)
        {
            SetStateAsInConfig();
        }

        private void UpdateState(SettingsIntent.UpdateState obj)
        {
            interactor.UpdateSettings();
        }
        
        private void ChangeSettings<T>(SettingsIntent.ChangeSettings<T> changeSettings)
        {
            interactor.SetSettings(changeSettings.Cfg, changeSettings.Value);
        }

        private void SetStateAsInConfig()
        {
            // TeleportDistance is turned into text with the invariant culture, so 2.5 becomes
            // "2.5" under any locale, which matches how SettingsView parses it back.
            SetState(new SettingsState(Domain.Entities.Localization.LangTable
                , Domain.Entities.Configuration.Value<string>(Domain.Entities.Cfg.Lang)
                , Domain.Entities.Configuration.Value<bool>(Domain.Entities.Cfg.UseAzimuth)
                , Domain.Entities.Configuration.Value<bool>(Domain.Entities.Cfg.Teleport)
                , Domain.Entities.Configuration.Value<float>(Domain.Entities.Cfg.TeleportDistance).ToString(CultureInfo.InvariantCulture)));
        }

    }
}
