// The start: builds the scene, runs the program's installers through the scene context, then the
// frame loop at about 60 frames a second. Commands are read from standard input, one a line and one a
// frame (see Commands.cs); `wait <seconds>` lets the program run before the next one, `quit` (or the
// end of the input) asks the program to quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.XR;

namespace Host
{
    public static class Program
    {
        public static int Main()
        {
            // Unity's player makes the user's data folder; the program's paths are under it.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create));
            Screen.Changed += () => Console.WriteLine($"Screen: {(Screen.fullScreen ? "fullscreen" : "windowed")}");
            XRSettings.DeviceChanged += () => Console.WriteLine($"Headset: {(XRSettings.isDeviceActive ? "on" : "off")}");

            // Input is read from the start, so that a first `headset on` is there before the first
            // frame, as a headset plugged in when the program starts.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true }.Start();

            PlayerLoop.Init();
            Scene.Load();

            var clock = Stopwatch.StartNew();
            var last = 0.0;
            var waitUntil = 0.0;
            while (!PlayerLoop.QuitRequested)
            {
                if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out var line) && line.Trim().Length > 0)
                {
                    var word = line.Trim().Split(' ')[0];
                    if (word == "quit") Application.Quit();
                    else if (word == "wait") waitUntil = clock.Elapsed.TotalSeconds + double.Parse(line.Trim().Substring(4), CultureInfo.InvariantCulture);
                    else Console.Write(Commands.Run(line));
                }

                var now = clock.Elapsed.TotalSeconds;
                PlayerLoop.Frame((float)(now - last));
                last = now;
                Thread.Sleep(Math.Max(0, 16 - (int)((clock.Elapsed.TotalSeconds - now) * 1000)));
            }
            return PlayerLoop.QuitCode;
        }
    }
}
