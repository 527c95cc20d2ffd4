/*
 * Empty abstract intent type for block-related IIntent messages.
 */
using UiKit.Base;

namespace App.Intent
{
    public abstract class BlockIntent : IIntent
    {
    }
}
