/*
 * A ConnectedView whose only member of its own is an empty ClickClose override, so a click to
 * close does nothing extra; everything else comes from ConnectedView.
 */
using Ralnevan.UI.Utilities;
using ConnectionStatus;
using Core.Ar;
using Core.TourModules.ArModule;
using Core.TourModules.ToastModule;
using Cysharp.Threading.Tasks;
using Domain.Entities;
using Domain.UseCases;
using Gateways;
using Gateways.Player.Toast;
using Newtonsoft.Json;
using UiKit.Connected;
using UiKit.Games.Shared.Core;
using UiKit.Games.Toast.Connected;
using UiKit.Utils.Serializer;
using UnityEngine;
using Zenject;

namespace App.Ui.Toast
{
    public class ToastConnectedView : ConnectedView
    {
        public override void ClickClose()
        {
        }
    }
}
