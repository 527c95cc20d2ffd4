using UiKit.Base;

namespace UiKit.Action
{
    /// <summary>
    /// Opens the links of href actions; it works through its subscription alone.
    /// </summary>
    public interface IActionHrefInteractor : IInteractor
    {
    }

    /// <summary>
    /// Moves the running tour to the points of goto actions; it works through its subscription alone.
    /// </summary>
    public interface IActionGotoInteractor : IInteractor
    {
    }
}
