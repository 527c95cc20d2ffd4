/*
 * Starts ProjectDependencyMonoInstaller through a Zenject SceneContext and inspects the config
 * file it leaves at AppPath.ConfigPath and the language it loads. Each test resets with
 * TestEnvironment.Fresh, seeds the config file as absent, partial, unreadable or naming a
 * language, runs the installer and reads the file back as JSON. The last test skips the installer
 * and loads a temporary lang file straight through Localization, deleting it afterwards.
 */
using System.IO;
using App.Di;
using Domain.Entities;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Zenject;

namespace App.Tests
{
    /// <summary>
    /// The configuration and the language as ProjectDependencyMonoInstaller loads them at start-up.
    /// </summary>
    public class StartupSettingsTests
    {
        private static string ConfigPath => AppPath.ConfigPath;

        private static void RunProjectInstaller()
        {
            // On an inactive GameObject AddComponent does not call Awake, so the context's
            // installer list is set before the explicit Run installs it.
            var go = new GameObject("context");
            go.SetActive(false);
            var installer = go.AddComponent<ProjectDependencyMonoInstaller>();
            var context = go.AddComponent<SceneContext>();
            context.Installers = new MonoInstaller[] { installer };
            context.Run();
        }

        [Fact]
        public void MissingConfigIsWrittenWithDefaults()
        {
            TestEnvironment.Fresh();

            RunProjectInstaller();

            var saved = JObject.Parse(File.ReadAllText(ConfigPath));
            // One saved key per Cfg name: the written defaults hold every setting and nothing
            // more.
            Assert.Equal(System.Enum.GetNames(typeof(Cfg)).Length, saved.Count);
            Assert.Equal("https://tours.example/api/", (string) saved[nameof(Cfg.ApiDomain)]);
        }

        [Fact]
        public void MissingKeysAreFilledAndSavedAndKeptValuesStay()
        {
            TestEnvironment.Fresh();
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            // The seed gives only ApiDomain and Lang, leaving every other key to be filled.
            File.WriteAllText(ConfigPath, "{\"ApiDomain\": \"http://127.0.0.1:1/api/\", \"Lang\": \"ru\"}");

            RunProjectInstaller();

            var saved = JObject.Parse(File.ReadAllText(ConfigPath));
            Assert.Equal("http://127.0.0.1:1/api/", (string) saved[nameof(Cfg.ApiDomain)]);
            // TeleportDistance is absent from the seed and must come back as its default 8,
            // written to the file.
            Assert.Equal(8f, (float) saved[nameof(Cfg.TeleportDistance)]);
            // The kept value must reach Cfg at run time too, not only the file.
            Assert.Equal("http://127.0.0.1:1/api/", Cfg.ApiDomain.Value<string>());
        }

        [Fact]
        public void UnreadableConfigIsReplacedByDefaults()
        {
            TestEnvironment.Fresh();
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            // Text that does not parse as JSON is overwritten by a full defaults file.
            File.WriteAllText(ConfigPath, "not json {");

            RunProjectInstaller();

            Assert.Equal("https://tours.example/", (string) JObject.Parse(File.ReadAllText(ConfigPath))[nameof(Cfg.AppDomain)]);
        }

        [Fact]
        public void LanguageFromConfigIsLoadedAndAnUnknownOneFallsBackToEnglish()
        {
            TestEnvironment.Fresh();
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllText(ConfigPath, "{\"Lang\": \"ru\"}");
            RunProjectInstaller();
            Assert.Equal("ru", Localization.LangCode);
            Assert.Equal("Выход", R.Exit.Localized());

            // The same file is rewritten and the installer run again; "xx" is unknown, so English
            // must be chosen.
            File.WriteAllText(ConfigPath, "{\"Lang\": \"xx\"}");
            RunProjectInstaller();
            Assert.Equal("en", Localization.LangCode);
            // Floor_f formats its argument into the English text: 2 gives "Floor 2".
            Assert.Equal("Floor 2", R.Floor_f.Localized(2));
        }

        [Fact]
        public void KeyMissingFromTheLanguageFileGivesItsPlaceholder()
        {
            TestEnvironment.Fresh();
            Localization.Init();
            var file = Path.Combine(Application.streamingAssetsPath, "lang", "xx.lang");
            // The file defines only Exit, so Settings has no entry in it.
            File.WriteAllText(file, "Exit:Quit\n");
            try
            {
                // "xx" is added to LangTable before Load is asked for that code.
                Localization.LangTable["xx"] = "Test";
                Localization.Load("xx");

                Assert.Equal("Quit", R.Exit.Localized());
                // A key missing from the loaded file yields its name between percent signs.
                Assert.Equal("%Settings%", R.Settings.Localized());
            }
            finally
            {
                // Deleting in finally removes the temporary language even when an assertion fails.
                File.Delete(file);
            }
        }
    }
}
