using UnityEngine;

namespace Core
{
    /// <summary>
    /// Where a tour puts its objects in the scene.
    /// </summary>
    public interface ITourEnvironment
    {
        /// <summary>A new object of the tour, destroyed with everything else it created.</summary>
        GameObject Create(string name);

        void DestroyEverythingCreated();
    }
}
