/*
 * Turns the interactor's show/hide signal into BlockState. It starts hidden and sets a new state
 * only when the value actually changes.
 */
using App.Interactor;
using App.Intent;
using App.State;

using UniRx;
using UiKit.Base;

namespace App.Presentation
{
    public class BlockPresenter : Presenter<BlockState, BlockIntent, IBlockInteractor>
    {
        public BlockPresenter(IBlockInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(new BlockState(false));

            interactor.ObserveShowBlock().Subscribe(ShowBlock);
        }

        private void ShowBlock(bool show)
        {
            // Repeated values are dropped, so subscribers never see a duplicate state.
            if (show == State.Value.Show)
            {
                return;
            }
            SetState(new BlockState(show));
        }
    }
}
