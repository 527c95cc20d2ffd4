using System;
using Domain.Entities;
using Domain.UseCases.CheckBlock;
using UniRx;

namespace App.Interactor
{
    public interface IBlockInteractor
    {
        /// <summary>
        /// Emits whether the blocking screen should currently be shown.
        /// </summary>
        IObservable<bool> ObserveShowBlock();
    }
}
