namespace UiKit.Zenject
{
    /// <summary>
    /// Marks a component of a prefab that needs the container's [Inject] fields before use: whoever
    /// instantiates the prefab injects these (the scene's own are injected with the scene).
    /// </summary>
    public interface INeedInjectBeforeUse
    {
    }
}
