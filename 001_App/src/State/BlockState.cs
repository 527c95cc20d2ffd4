/*
 * Immutable state holding one flag, Show, set at construction.
 */
using Domain.Entities;
using UiKit.Base;

namespace App.State
{
    public class BlockState : IState
    {
        public readonly bool Show;
        
        public BlockState(bool show) : base() { Show = show; }
    }
}
