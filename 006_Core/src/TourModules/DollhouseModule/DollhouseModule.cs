using System;
using UniRx;

namespace Core.TourModules.DollhouseModule
{
    /// <summary>
    /// The dollhouse view of a tour: the spectator leaves the panoramas to look at the whole
    /// model, and comes back.
    /// </summary>
    public class DollhouseModule
    {
        public enum DollhouseModuleTransactionState
        {
            IsRegular,
            ToDollhouse,
            IsDollhouse,
            ToRegular
        }

        public ReactiveProperty<DollhouseModuleTransactionState> TransactionState { get; } =
            new ReactiveProperty<DollhouseModuleTransactionState>(DollhouseModuleTransactionState.IsRegular);

        public void ToDollhouse() => TransactionState.Value = DollhouseModuleTransactionState.IsDollhouse;

        public void ToRegular() => TransactionState.Value = DollhouseModuleTransactionState.IsRegular;

        /// <summary>
        /// Only the regular view shows the panoramas; the way out and back counts as dollhouse.
        /// </summary>
        public IObservable<bool> IsInDollhouseAsObservable => TransactionState
            .Select(state => state != DollhouseModuleTransactionState.IsRegular)
            .DistinctUntilChanged();
    }
}
