// Part of the Zenject stand-in: what one binding statement (Container.Bind...) says. The binder
// chain fills it in; the container reads it when resolving, so each call of the chain counts.
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindSource
    {
        /// <summary>Construct the concrete type, resolving its constructor and [Inject] members.</summary>
        New,
        /// <summary>Hand out the given instance (which is not injected by the binding).</summary>
        Instance,
        /// <summary>The first scene component of the concrete type.</summary>
        ComponentInHierarchy
    }

    internal enum BindScope
    {
        Transient,
        Cached,
        Single
    }

    public sealed class BindInfo
    {
        internal BindInfo(IEnumerable<Type> contracts)
        {
            ContractTypes = new List<Type>(contracts);
        }

        internal readonly List<Type> ContractTypes;

        /// <summary>Concrete types given by To&lt;T&gt;(); empty means each contract is its own concrete type.</summary>
        internal readonly List<Type> ToTypes = new List<Type>();

        internal object Identifier;
        internal BindSource Source = BindSource.New;
        internal object Instance;
        internal bool IncludeInactive = true;
        internal BindScope Scope = BindScope.Transient;
        internal BindingCondition Condition;
        internal bool NonLazy;
        internal bool RootResolved;

        /// <summary>AsCached: one object per binding statement and concrete type.</summary>
        internal readonly Dictionary<Type, object> Cache = new Dictionary<Type, object>();

        internal IEnumerable<Type> ConcreteTypes(Type contract)
        {
            if (Source == BindSource.Instance)
            {
                yield return Instance != null ? Instance.GetType() : contract;
            }
            else if (ToTypes.Count == 0)
            {
                yield return contract;
            }
            else
            {
                foreach (var t in ToTypes) yield return t;
            }
        }

        internal string Describe()
        {
            var names = new List<string>();
            foreach (var c in ContractTypes) names.Add(InjectContext.TypeName(c));
            return "Bind(" + string.Join(", ", names) + ")" + (Identifier != null ? ".WithId(" + Identifier + ")" : "");
        }
    }
}
