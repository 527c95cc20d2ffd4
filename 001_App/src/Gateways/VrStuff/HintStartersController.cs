/*
 * Turns the hint starters on when the UI enters Play and off when it heads to the lobby, limited
 * by the configured hint mode. In Once mode hints show a single time overall, tracked by a
 * PlayerPrefs flag. In OncePerLaunch mode they show once per instance of this component. Other
 * modes enable hints on every Play.
 */
using System;
using Domain.Entities;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Gateways.VrStuff
{
    public class HintStartersController : MonoBehaviour
    {
        [Inject]
        private App.Presentation.UltimateUiController ultimateUiController;

        [SerializeField]
        private HintStarter[] starters;

        private bool oncePerLaunch;

        private global::Domain.Entities.HintMode hintMode;
        private const string HintOnceKey = "hintOnce";


        private void Awake()
        {
            hintMode = Configuration.Value<HintMode>(Cfg.HintMode);

            // Outside Once mode the stored flag is cleared, so a later switch to that mode
            // shows hints again.
            if (hintMode != HintMode.Once) PlayerPrefs.DeleteKey(HintOnceKey);
            // When the flag is already stored in Once mode, nothing is subscribed, so ToLobby does
            // not disable the starters either.
            if (hintMode == HintMode.Once && PlayerPrefs.HasKey(HintOnceKey)) return;
            
            
            
            // Skip(1) drops the first emitted state, so only later state changes act.
            ultimateUiController.state.Skip(1).Subscribe(state =>
            {
                switch (state)
                {
                    case App.Presentation.UltimateUiController.State.Play:
                        if (hintMode == HintMode.Once)
                        {
                            if (PlayerPrefs.HasKey(HintOnceKey)) return;
                            // The flag is saved before the starters are enabled, so only the first
                            // Play shows hints. The stored number itself is never read, only
                            // whether the key exists.
                            PlayerPrefs.SetInt(HintOnceKey, 123);
                        }
                        if (hintMode == HintMode.OncePerLaunch)
                            if (oncePerLaunch)
                                return;
                        foreach (var p in starters)
                        {
                            p.EnableHints();
                        }

                        // Set in every mode, but read only in OncePerLaunch mode.
                        oncePerLaunch = true;
                        break;
                    case App.Presentation.UltimateUiController.State.ToLobby:
                        foreach (var p in starters)
                        {
                            p.DisableHints();
                        }
                        break;
                    case App.Presentation.UltimateUiController.State.ToPlay:
                        break;
                    case App.Presentation.UltimateUiController.State.Lobby:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(state), state, null);
                }
            });
        }
    }
}
