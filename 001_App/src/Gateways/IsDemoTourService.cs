/*
 * Answers whether a tour is a demo; every tour id gets false.
 */
using Domain.Contracts;
using Domain.Entities;
using UniRx.Async;

namespace App.Gateways
{
    public class IsDemoTourService
    {
        public async UniTask<bool> Execute(int tourId)
        {
            return false;
        }
    }
}
