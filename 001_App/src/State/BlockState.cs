using Domain.Entities;

namespace App.State
{
    public class BlockState : IState
    {
        public readonly bool Show;
        
        public BlockState(bool show) : base() { Show = show; }
    }
}
