/*
 * Settings screen that renders SettingsState into its controls and turns user edits into
 * SettingsIntent dispatches. Show and Hide must alternate: Show adds one state subscription and
 * one dropdown handler, and Hide clears the subscriptions and removes the handler. While the
 * screen is shown, each dispatched change comes back as a new state and a new Render, so the
 * controls end up showing what was saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Settings
{

    public class SettingsView : BaseView
    {
        [SerializeField] private UiKit.Utils.Dropdown dropdown;
        [SerializeField] private Toggle useAzimuth;
        [SerializeField] private Toggle teleportToggle;
        [SerializeField] private TMP_InputField teleportDistance;
        [SerializeField] private Button teleportDistancePlus;
        [SerializeField] private Button teleportDistanceMinus;

        [Inject] private SettingsPresenter settingsPresenter;
        
        private CompositeDisposable disposable = new CompositeDisposable();

        /// <summary>
        /// True only during Render; the value-changed handlers return early while it is set, so
        /// writing the toggles and the dropdown there dispatches nothing back.
        /// </summary>
        private bool render = false;
        
        public override void Hide()
        {
            Unsubscribe();
            dropdown.OnValueChanged -= LanguageValueChanged;
        }

        public override void Show()
        {
            Subscribe(settingsPresenter.State);
            dropdown.OnValueChanged += LanguageValueChanged;
        }

        public override void ClickClose() { }

        private void Subscribe(IObservable<SettingsState> obs)
        {
            obs.Subscribe(Render).AddTo(disposable);
        }

        private void Unsubscribe()
        {
            // Clear disposes the current subscriptions but keeps the container usable for the next
            // Show.
            disposable.Clear();
        }

        private void Render(SettingsState state)
        {
            render = true;

            // Without a language table nothing can be shown, so the view asks the presenter to
            // rebuild the state from configuration and waits for the next Render.
            if (state == null || state.LangTable == null)
            {
                settingsPresenter.Dispatch(new SettingsIntent.UpdateState());
                render = false;
                return;
            }
            
            dropdown.Options = state.LangTable.Select(s => new TMP_Dropdown.OptionData(s.Value)).ToList();
            // Picks the option whose name maps back to CurrentLanguage: with LangTable {en:
            // English, de: Deutsch} and CurrentLanguage de, the options are [English, Deutsch] and
            // Value becomes 1. This throws if CurrentLanguage is not a key of the table.
            dropdown.Value = dropdown.Options.IndexOf(dropdown.Options.First(opt => GetLangIsoFromName(state.LangTable, opt.text) == state.CurrentLanguage));
            useAzimuth.isOn = state.UseAzimuth;
            teleportToggle.isOn = state.Teleport;
            
            teleportDistancePlus.interactable = state.Teleport;
            teleportDistanceMinus.interactable = state.Teleport;
            teleportDistance.interactable = state.Teleport;
            
            teleportDistance.text = state.TeleportDistance;
            
            render = false;
        }
        
        public void LanguageValueChanged(int index)
        {
            if (render)
                return;
            
            var langName = dropdown.Options[index].text;
            
            // Reverse lookup from the shown name to its language code; choosing the current
            // language again is not dispatched, so nothing is saved and no toast appears.
            var newLang = GetLangIsoFromName(settingsPresenter.State.Value.LangTable, langName);
            
            if (settingsPresenter.State.HasValue && settingsPresenter.State.Value.CurrentLanguage == newLang)
                return;

            settingsPresenter.Dispatch(new SettingsIntent.ChangeLanguage(newLang));
            ShowToast();
        }

        public void UseAzimuthOnValueChanged(bool value)
        {
            if (render)
                return;
            
            settingsPresenter.Dispatch(new SettingsIntent.ChangeUseAzimuth(value));
        }
        
        public void TeleportToggleOnValueChanged(bool value)
        {
            if (render)
                return;
            
            teleportDistance.interactable = value;
            teleportDistancePlus.interactable = value;
            teleportDistanceMinus.interactable = value;
            
            settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleport(value));
        }

        public void TeleportDistanceOnEndEdit(string value)
        {
            // Text that does not parse with the invariant culture is ignored, for example "1,5",
            // because NumberStyles.Float allows no group separators.
            if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float distance))
                return;
            
            // Negative input is clamped: "-3" is rewritten to "0" and 0 is saved.
            if (distance < 0)
            {
                teleportDistance.text = "0";
                settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleportDistance(0));
                return;
            }

            settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleportDistance(distance));
        }

        public void TeleportDistanceChanged(bool plus)
        {
            if (!float.TryParse(teleportDistance.text, NumberStyles.Float, CultureInfo.InvariantCulture, out float distance))
                return;
            
            if (plus)
            {
                distance++;
            }
            else
            {
                // Steps by 1 and floors at 0: 0.4 with minus becomes 0, and 2.5 with plus becomes
                // 3.5.
                distance--;
                if (distance < 0) distance = 0;
            }
            
            teleportDistance.text = distance.ToString(CultureInfo.InvariantCulture);
            settingsPresenter.Dispatch(new SettingsIntent.ChangeTeleportDistance(distance));
        }


        private string GetLangIsoFromName(IDictionary<string,string> langTable, string langName)
        {
            // Returns the first key whose value equals the name, and throws if no entry has that
            // name.
            return langTable.First(pair => pair.Value == langName).Key;
        }

        private void ShowToast()
        {
            new App.Presentation.ToastComponent.Toast
            {
                text = Domain.Entities.Localization.Localized(Domain.Entities.R.hint_language_change),
                type = App.Presentation.ToastComponent.Toast.Type.INFO,
                durationInSeconds = App.Presentation.ToastComponent.Toast.Long
            }.Show();
        }
    }
}
