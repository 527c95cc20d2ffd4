using System;
using System.IO;
using Domain.Entities;
using Host;
using Stubs.Server;
using UnityEngine;
using Xunit;
using Zenject;

namespace App.Tests
{
    /// <summary>
    /// The program as a new user starts it with README's commands: the server stand-in on a copy of
    /// its data, config.json pointing at it, and the scene as the host loads it.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "tours-" + Guid.NewGuid().ToString("N"));
        public readonly TourServer Server;

        public SceneContext Context { get; private set; }

        public AppSession(bool start = true)
        {
            TestEnvironment.Fresh();
            foreach (var file in Directory.GetFiles(TourServer.DefaultDataDir, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(Data, Path.GetRelativePath(TourServer.DefaultDataDir, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Server = new TourServer(0, Data) { Log = null };
            Server.Start();
            Directory.CreateDirectory(TestEnvironment.AppFolder);
            File.WriteAllText(AppPath.ConfigPath, $"{{\"ApiDomain\": \"{Server.ApiUrl}\", \"AppDomain\": \"{Server.BaseUrl}\", \"Lang\": \"en\"}}");
            if (start) Start();
        }

        public void Start() => Context = Scene.Load();

        /// <summary>Quits and starts the program again on the same data folder.</summary>
        public void Restart()
        {
            Application.Quit();
            PlayerLoop.Reset();
            PlayerPrefs.ReloadFromDisk();
            Start();
        }

        public T Resolve<T>() => Context.Container.Resolve<T>();

        /// <summary>Runs frames until the screen (as `show` prints it) satisfies the condition.</summary>
        public void Until(Func<string, bool> screen) =>
            Assert.True(PlayerLoop.RunUntil(() => screen(Commands.Show()), 20), Commands.Show());

        public void UntilShown(string text) => Until(screen => screen.Contains(text));

        /// <summary>
        /// Runs a command between two frames: the user acts on a screen already drawn, and the
        /// host runs a frame after each command.
        /// </summary>
        public void Run(string command)
        {
            PlayerLoop.Frame();
            Assert.Equal("", Commands.Run(command));
            PlayerLoop.Frame();
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(Data, true);
        }
    }
}
