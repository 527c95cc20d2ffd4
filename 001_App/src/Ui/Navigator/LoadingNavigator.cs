/*
 * Implements ILoadingNavigator as a view whose Show, Hide and ClickClose are empty, so loading
 * requests change nothing on screen.
 */
using Cysharp.Threading.Tasks;
using UiKit.Base;
using UiKit.Navigator;
using UnityEngine;

namespace App.Ui.Navigator {
    public class LoadingNavigator : BaseView, ILoadingNavigator{
        public override void Show() {
        }

        public override void Hide() {
        }

        public override void ClickClose() {
        }
    }
}
