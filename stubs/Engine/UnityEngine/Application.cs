// Stand-in for UnityEngine.Application: this build's player settings, its folders, the frame rate
// wish, network reachability, OpenURL and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        // The player settings of this build.
        private const string CompanyName = "DefaultCompany";
        private const string ProductName = "Tours";
        private const string Version = "3.2.1";

        private static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string companyName => CompanyName;

        public static string productName => ProductName;

        public static string version => Version;

        /// <summary>The folder of the program and its data (StreamingAssets, Resources).</summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>&lt;local application data&gt;/company/product ($XDG_DATA_HOME or ~/.local/share on Linux), made if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), CompanyName, ProductName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The frame rate the program asks for; -1 is the platform default. The host may read it.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Reachable over the local network.</summary>
        public static NetworkReachability internetReachability => reachability;

        /// <summary>The last URL given to OpenURL (stand-in only: there is no browser, so tests read it here).</summary>
        public static string LastOpenedUrl { get; private set; }

        public static event Action<string> UrlOpened;

        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Console.Out.WriteLine("OpenURL: " + url);
            UrlOpened?.Invoke(url);
        }

        public static event Action quitting;

        public static void Quit() => Quit(0);

        /// <summary>
        /// Calls OnApplicationQuit on the running behaviours, saves PlayerPrefs and asks the loop to end
        /// (PlayerLoop.QuitRequested/QuitCode, which the host reads). A second call does nothing.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (PlayerLoop.QuitRequested) return;
            PlayerLoop.QuitCode = exitCode;
            PlayerLoop.QuitRequested = true;
            foreach (var b in Lifecycle.Running())
            {
                if (Lifecycle.Has(b, "OnApplicationQuit")) Lifecycle.Send(b, "OnApplicationQuit");
            }
            quitting?.Invoke();
            PlayerPrefs.Save();
        }
    }
}
