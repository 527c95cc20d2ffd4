/*
 * Exposes the block flag as DeleteTour's ObserveDeleting stream, so blocking depends on tour
 * deletion only.
 */
using System;
using Domain.UseCases.CachingCases;

namespace App.Interactor
{
    public interface IBlockInteractor
    {
        IObservable<bool> ObserveShowBlock();
    }

    public class BlockInteractor : IBlockInteractor
    {
        private readonly DeleteTour deleteTour;

        public BlockInteractor(
            DeleteTour deleteTour)
        {
            this.deleteTour = deleteTour;
        }

        public IObservable<bool> ObserveShowBlock()
        {
            return deleteTour.ObserveDeleting;
        }
    }
}
