/*
 * Loading panel opened with the tour player, and its close click does nothing.
 */
using Gateways.Modules.Loading;
using Cysharp.Threading.Tasks;
using Gateways.Entities;
using UiKit.Connected;
using UnityEngine;
using UniRx;

namespace App.Ui.Loading
{
    public class LoadingConnectedView : ConnectedView
    {
        public override void ClickClose() { }
    }
}
