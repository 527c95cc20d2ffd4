/*
 * A ConnectedView with an empty ClickClose override, so a click to close adds nothing; the rest of
 * its behaviour comes from ConnectedView.
 */
using App.Ui.Main;
using Core.TourModules.ActionModule;
using Core.TourModules.VideoActionModule;
using Domain.Entities;
using Domain.UseCases;
using Gateways.Player.Video;
using UiKit.Action.Video;
using UiKit.Connected;
using UiKit.Games.Video.Connected;
using UiKit.Video;
using Zenject;

namespace UiKit.ActionVideoConnected
{
    public class ActionVideoConnectedView : ConnectedView
    {
        public override void ClickClose()
        {
        }
    }
}
