/*
 * ActionController keeps the current name-to-action dictionary in a reactive property and exposes
 * it as an observable. ActionModule passes its dictionary and that controller's ChangeAction to
 * ControllerModule.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Core.TourModules.ActionModule
{
    public class ActionController : IActionController
    {
        private readonly ReactiveProperty<Dictionary<string, Action>> actions = new ReactiveProperty<Dictionary<string, Action>>();

        public void ChangeAction(Dictionary<string, Action> value) => actions.Value = value;

        public IObservable<Dictionary<string, Action>> ActionsAsObservable() => actions;
    }

    public class ActionModule : ControllerModule<Dictionary<string, Action>>
    {
        public ActionModule(Dictionary<string, Action> actions, IActionController controller)
            : base(actions, controller.ChangeAction)
        {
        }
    }
}
