// Stand-in for Unity namespaces that the code imports but uses nothing from (UnityEngine.Assertions,
// Rendering, Networking.Match): each holds one internal placeholder so that its `using` compiles.
namespace UnityEngine.Assertions
{
    internal static class AssertionsPlaceholder
    {
    }
}

namespace UnityEngine.Rendering
{
    internal static class RenderingPlaceholder
    {
    }
}

namespace UnityEngine.Networking.Match
{
    internal static class MatchPlaceholder
    {
    }
}
