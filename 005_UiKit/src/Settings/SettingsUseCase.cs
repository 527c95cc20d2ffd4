/*
 * Saves one setting and then notifies listeners. The steps run in order: Configuration.Set, then
 * Save with a JSON converter over the Cfg-to-string dictionary, then an emission on the shared
 * change stream.
 */
using Domain.Entities;
using App.Di;
using UniRx;

namespace UiKit.Settings
{
    public class SettingsUseCase
    {
        private Subject<Unit> subjectSettings = new Subject<Unit>();
        
        public void SettingsSave<T>(Cfg cfg, T value)
        {
            Configuration.Set(cfg, value);
            Configuration.Save(new ProjectDependencyMonoInstaller.JsonConverter<System.Collections.Generic.Dictionary<Cfg, string>>());
            subjectSettings.OnNext(Unit.Default);
        }
        public void UpdateSettings()
        {
            // Emits without saving, so listeners re-read the configuration as it currently is.
            subjectSettings.OnNext(Unit.Default);
        }
        public System.IObservable<Unit> ChangedSettingsAsObservable() {
            return subjectSettings;
        }

    }
}
