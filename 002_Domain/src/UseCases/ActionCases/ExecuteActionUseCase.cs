/*
 * Turns action ids into emitted actions. It keeps the latest id-to-action dictionary published by
 * the action controller. Execute looks up each requested id in it and pushes every match, paired
 * with the given position, to subscribers of ExecuteAsObservable.
 */
using System;
using System.Collections.Generic;
using Core.TourModules.ActionModule;
using Domain.Entities;
using UniRx;
using UnityEngine;
using Action = Core.TourModules.ActionModule.Action;

namespace Domain.UseCases.ActionCases
{
    public class ExecuteActionUseCase
    {
        public IObservable<(Action action, Vector3 position)> ExecuteAsObservable() => executeSubject;

        readonly Subject<(Action action, Vector3 position)> executeSubject =
            new Subject<(Action action, Vector3 position)>();

        /// <summary>
        /// Null until the controller first publishes, and until then Execute does nothing; each
        /// later publication replaces it wholesale.
        /// </summary>
        private Dictionary<string, Action> actions;

        public ExecuteActionUseCase(IActionController actionController)
        {
            actionController.ActionsAsObservable().Subscribe(actions => { this.actions = actions; });
        }


        public void Execute(string[] actionIds, Vector3 position)
        {
            if (actions is null || actionIds is null) return;

            // Ids are handled in order; unknown ids are skipped silently and repeated ids emit
            // again, so ["a","x","a"] with only "a" known gives two emissions.
            foreach (var id in actionIds)
            {
                if (actions.ContainsKey(id))
                {
                    executeSubject.OnNext((actions[id], position));
                }
            }
        }
    }
}
