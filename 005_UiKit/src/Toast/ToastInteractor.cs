/*
 * Passes on the toast stream from ToastTourUseCase and adds no state of its own.
 */
using System;

namespace UiKit.Toast
{
    public class ToastInteractor : IToastInteractor
    {
        private readonly ToastTourUseCase toastTourUseCase;
        
        public ToastInteractor(ToastTourUseCase toastTourUseCase)
        {
            this.toastTourUseCase = toastTourUseCase;
        }
        
        public IObservable<Toast> Observe() => toastTourUseCase.Observe();
    }
}
