/*
 * Restarts a standalone player. It launches the executable derived from the data folder path, e.g.
 * "App_Data" becomes "App.exe", and then quits.
 */
namespace Domain.UseCases
{
    using System;
    using System.Diagnostics;

    using UnityEngine;

    [Obsolete]
    public class ReloadApplicationUseCase
    {
        public static void Execute()
        {
            Process.Start(
                    Application.dataPath.Replace("_Data", ".exe"));
            Application.Quit();
        }
    }
}
