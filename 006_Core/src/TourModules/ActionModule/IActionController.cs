using System;
using System.Collections.Generic;

namespace Core.TourModules.ActionModule
{
    /// <summary>
    /// Hands the actions of the running tour, by id, to those who run them.
    /// </summary>
    public interface IActionController
    {
        /// <summary>
        /// Null: no tour, no actions.
        /// </summary>
        void ChangeAction(Dictionary<string, Action> actions);

        IObservable<Dictionary<string, Action>> ActionsAsObservable();
    }
}
