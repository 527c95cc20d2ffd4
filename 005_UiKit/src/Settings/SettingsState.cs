/*
 * Immutable snapshot of the settings screen. LangTable maps language codes to display names, and
 * CurrentLanguage is one of its keys; SettingsView relies on this when it picks the dropdown
 * entry. TeleportDistance is kept as preformatted invariant-culture text for the input field.
 */
using System.Collections.Generic;
using Domain.Entities;
using UiKit;
using UiKit.Base;

namespace UiKit.Settings
{
    public class SettingsState : IState {
        public readonly IDictionary<string, string> LangTable;
        public readonly string CurrentLanguage;
        public readonly bool UseAzimuth;
        public readonly bool Teleport;
        public readonly string TeleportDistance;


        public SettingsState(
            IDictionary<string, string> langTable, 
            string currentLanguage, 
            bool useAzimuth,
            bool teleport,
            string teleportDistance) {
            LangTable = langTable;
            CurrentLanguage = currentLanguage;
            UseAzimuth = useAzimuth;
            Teleport = teleport;
            TeleportDistance = teleportDistance;
        }
    }
}
