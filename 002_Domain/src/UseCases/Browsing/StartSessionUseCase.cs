/*
 * Opens the database of a specific user, logging the user id first.
 */
using Domain.Contracts;
using Domain.Entities;
using Domain.Templates;
using UnityEngine;
using Zenject;

namespace Domain.UseCases.Browsing
{
    public class StartSessionUseCase : IUseCase<User>
    {
        [Inject] private IDatabaseDependencyRuleViolation db;
        [Inject] private IPersistencePathsEvaluator evaluator;

        public void Execute(User user)
        {
            Debug.Log($"StartSession : {user.Id}");
            // The base path must be set before EvalForDatabase so that the database path falls
            // under the user's folder; for example, user id 42 gives the configured files domain
            // followed by "/42".
            evaluator.SetBase($"{Configuration.Value<string>(Cfg.FilesDomain)}/{user.Id}");
            db.Open(evaluator.EvalForDatabase());
        }
    }
}
