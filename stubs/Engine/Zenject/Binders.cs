// Stand-in for Zenject's fluent binder classes. Each step of a chain such as
// Container.Bind<IFoo>().WithId("x").To<Foo>().FromComponentInHierarchy().AsSingle()
// .WhenInjectedInto<Bar>().NonLazy() records its part in the shared BindInfo. The class names and
// return types are Zenject's, so the chains the installers write (and the binder types they name as
// return types) compile and mean what they say.
using System;
using System.Linq;

namespace Zenject
{
    public class IfNotBoundBinder
    {
        internal IfNotBoundBinder(BindInfo bindInfo, DiContainer container)
        {
            BindInfo = bindInfo;
            Container = container;
        }

        protected internal BindInfo BindInfo { get; }

        internal DiContainer Container { get; }
    }

    public class NonLazyBinder : IfNotBoundBinder
    {
        internal NonLazyBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        /// <summary>The object is resolved as soon as installation finishes (SceneContext.Run / ResolveRoots).</summary>
        public IfNotBoundBinder NonLazy()
        {
            BindInfo.NonLazy = true;
            return this;
        }
    }

    public class CopyNonLazyBinder : NonLazyBinder
    {
        internal CopyNonLazyBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }
    }

    public class ConditionCopyNonLazyBinder : CopyNonLazyBinder
    {
        internal ConditionCopyNonLazyBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        public CopyNonLazyBinder When(BindingCondition condition)
        {
            BindInfo.Condition = condition;
            return this;
        }

        /// <summary>The binding only serves injections into T (or a type derived from T).</summary>
        public CopyNonLazyBinder WhenInjectedInto<T>() => WhenInjectedInto(typeof(T));

        public CopyNonLazyBinder WhenInjectedInto(params Type[] targets) =>
            When(c => c.ObjectType != null && targets.Any(t => t.IsAssignableFrom(c.ObjectType)));
    }

    public class ArgConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ArgConditionCopyNonLazyBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }
    }

    public class ConcreteIdArgConditionCopyNonLazyBinder : ArgConditionCopyNonLazyBinder
    {
        internal ConcreteIdArgConditionCopyNonLazyBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }
    }

    /// <summary>Without AsSingle or AsCached a binding is transient: a new object (or lookup) per resolution.</summary>
    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ConcreteIdArgConditionCopyNonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        /// <summary>One object per container for the concrete type, shared by every AsSingle binding of it.</summary>
        public ConcreteIdArgConditionCopyNonLazyBinder AsSingle()
        {
            BindInfo.Scope = BindScope.Single;
            return this;
        }

        /// <summary>One object for this binding statement, shared by its contract types.</summary>
        public ConcreteIdArgConditionCopyNonLazyBinder AsCached()
        {
            BindInfo.Scope = BindScope.Cached;
            return this;
        }
    }

    public class IdScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal IdScopeConcreteIdArgConditionCopyNonLazyBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }
    }

    public class FromBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinder(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        /// <summary>
        /// The first component of the concrete type found in the scene, parents before children and
        /// inactive objects included unless told otherwise. The component is not injected by this
        /// (scene objects are injected by the SceneContext).
        /// </summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInHierarchy(bool includeInactive = true)
        {
            BindInfo.Source = BindSource.ComponentInHierarchy;
            BindInfo.IncludeInactive = includeInactive;
            return this;
        }

        protected ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstanceBase(object instance)
        {
            foreach (var contract in BindInfo.ContractTypes.Concat(BindInfo.ToTypes))
            {
                if (instance != null && !contract.IsInstanceOfType(instance))
                {
                    throw new ZenjectException($"Invalid binding {BindInfo.Describe()}: the instance of type '{InjectContext.TypeName(instance.GetType())}' is not a '{InjectContext.TypeName(contract)}'.");
                }
            }
            BindInfo.Source = BindSource.Instance;
            BindInfo.Instance = instance;
            return this;
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        /// <summary>Hands out this very object (not injected by the binding).</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(TContract instance) => FromInstanceBase(instance);
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        /// <summary>Hands out this very object (not injected by the binding).</summary>
        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance<TConcrete>(TConcrete instance) => FromInstanceBase(instance);
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        /// <summary>The contract is served by objects of TConcrete.</summary>
        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            BindInfo.ToTypes.Clear();
            BindInfo.ToTypes.Add(typeof(TConcrete));
            return new FromBinderGeneric<TConcrete>(BindInfo, Container);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }

        /// <summary>The binding is found only by resolutions asking for this id ([Inject(Id = ...)]).</summary>
        public ConcreteBinderGeneric<TContract> WithId(object identifier)
        {
            BindInfo.Identifier = identifier;
            return this;
        }
    }

    public class ConcreteBinderNonGeneric : FromBinderNonGeneric
    {
        internal ConcreteBinderNonGeneric(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }
    }

    public class ConcreteIdBinderNonGeneric : ConcreteBinderNonGeneric
    {
        internal ConcreteIdBinderNonGeneric(BindInfo bindInfo, DiContainer container) : base(bindInfo, container)
        {
        }
    }
}
