// Stand-in for Zenject's ModestTree.Assert helper (only IsNotNull is called).
namespace ModestTree
{
    public static class Assert
    {
        /// <summary>Throws a ZenjectException when the value is null.</summary>
        public static void IsNotNull(object val)
        {
            if (val == null) throw new Zenject.ZenjectException("Assert hit! Found null pointer when value was expected");
        }
    }
}
