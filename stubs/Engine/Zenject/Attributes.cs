// Stand-in for Zenject's [Inject] attribute family, ZenjectException and IInitializable.
using System;

namespace Zenject
{
    /// <summary>Marks a field, property, method, constructor or parameter for injection.</summary>
    public abstract class InjectAttributeBase : Attribute
    {
        /// <summary>The binding identifier to resolve (a binding made WithId(id)); null for none.</summary>
        public object Id { get; set; }

        /// <summary>When nothing is bound, the member keeps its value instead of failing.</summary>
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter
                    | AttributeTargets.Property | AttributeTargets.Field)]
    public class InjectAttribute : InjectAttributeBase
    {
    }

    /// <summary>Thrown when a binding is malformed or a resolution cannot be satisfied.</summary>
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }

        public ZenjectException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Bound objects implementing this get Initialize() once the scene context has been set up.</summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
