using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// The program keeps its state in the user's data folder, the engine's scene and static
    /// settings; every test starts from an empty data folder and an empty scene.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string DataHome = Path.Combine(Path.GetTempPath(), "app-tests-" + Guid.NewGuid().ToString("N"));

        [ModuleInitializer]
        internal static void Init()
        {
            Directory.CreateDirectory(DataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(DataHome, "config"));
            Directory.CreateDirectory(Path.Combine(DataHome, "config"));
        }

        public static string AppFolder => Path.Combine(DataHome, Application.companyName, Application.productName);

        /// <summary>Runs frames until the task ends and gives its result (or throws its error).</summary>
        public static T Await<T>(UniRx.Async.UniTask<T> task, float timeoutSeconds = 10)
        {
            var t = AsTask(task);
            Assert.True(PlayerLoop.RunUntil(() => t.IsCompleted, timeoutSeconds), "timed out");
            return t.GetAwaiter().GetResult();
        }

        private static async Task<T> AsTask<T>(UniRx.Async.UniTask<T> task) => await task;

        public static void Fresh()
        {
            PlayerLoop.Reset();
            if (Directory.Exists(AppFolder)) Directory.Delete(AppFolder, true);
            PlayerPrefs.ReloadFromDisk();
        }
    }
}
