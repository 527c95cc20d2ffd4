/*
 * Opens the demo database at the path computed by the demo path evaluator. Both are injected under
 * the "Demo" id, and no per-user base path is set here.
 */
using Domain.Contracts;
using Domain.Templates;
using UnityEngine;
using Zenject;

namespace Domain.UseCases.Browsing
{
    public class StartDemoSessionUseCase : IUseCase
    {
        [Inject(Id = "Demo")] private IDatabaseDependencyRuleViolation dbdemo;
        [Inject(Id = "Demo")] private IPersistencePathsEvaluator evaluator;

        public void Execute()
        {
            Debug.Log($"StartDemoSession");
            dbdemo.Open(evaluator.EvalForDatabase());
        }
    }
}
