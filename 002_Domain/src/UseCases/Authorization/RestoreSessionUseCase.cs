/*
 * Reads the stored current user and, if there is one, passes it to StartSessionUseCase to open
 * that user's session. If no user is stored, it only logs a message and returns, so no session is
 * started.
 */
using Domain.Contracts;
using Domain.Entities;
using Domain.Templates;
using Domain.UseCases.Browsing;
using UnityEngine;
using Zenject;

namespace Domain.UseCases.Authorization
{
    public class RestoreSessionUseCase : IUseCase
    {
        [Inject] private ICurrentUserStorage currentUserStorage;
        [Inject] private StartSessionUseCase startSessionUseCase;

        public void Execute()
        {
            User user = currentUserStorage.Get();

            if (user == null)
            {
                Debug.Log("Нет данных для восстановления пользователя");
                return;
            }

            startSessionUseCase.Execute(user);
        }
    }
}
