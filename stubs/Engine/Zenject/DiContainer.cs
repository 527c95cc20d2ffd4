// Stand-in for Zenject's DiContainer: a small reflection container. Bindings are recorded by the
// binder chains (see Binders.cs) and read when something is resolved. A resolution finds the
// bindings of the contract type and id whose condition holds (a conditional one wins over plain
// ones), then hands out an instance, finds a scene component or constructs the concrete type
// (the [Inject] constructor, else the public one with most parameters, its parameters resolved),
// then fills its [Inject] fields, properties and methods. AsSingle objects are shared per
// container across all AsSingle bindings of the same concrete type; AsCached per binding
// statement; the rest are made anew each time. Failures throw ZenjectException with the chain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 200;

        private readonly List<BindInfo> bindings = new List<BindInfo>();
        private readonly Dictionary<(Type, BindSource), object> singletons = new Dictionary<(Type, BindSource), object>();
        private readonly HashSet<object> injected = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private readonly List<Type> underConstruction = new List<Type>();
        private int depth;

        private static readonly Dictionary<Type, TypeInjectables> injectables = new Dictionary<Type, TypeInjectables>();

        /// <summary>A new, empty container; it is bound to itself, so [Inject] DiContainer works.</summary>
        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
        }

        // ----- Binding -------------------------------------------------------------------------

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>() =>
            new ConcreteIdBinderGeneric<TContract>(NewBinding(new[] { typeof(TContract) }), this);

        public ConcreteIdBinderNonGeneric Bind(params Type[] contractTypes)
        {
            if (contractTypes == null || contractTypes.Length == 0) throw new ZenjectException("Bind() needs at least one contract type.");
            return new ConcreteIdBinderNonGeneric(NewBinding(contractTypes), this);
        }

        /// <summary>Binds T and every interface T implements, all served by T.</summary>
        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            var info = NewBinding(typeof(T).GetInterfaces().Append(typeof(T)));
            info.ToTypes.Add(typeof(T));
            return new FromBinderNonGeneric(info, this);
        }

        /// <summary>Binds the instance under its declared type.</summary>
        public IdScopeConcreteIdArgConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance)
        {
            var info = NewBinding(new[] { typeof(TContract) });
            info.Source = BindSource.Instance;
            info.Instance = instance;
            return new IdScopeConcreteIdArgConditionCopyNonLazyBinder(info, this);
        }

        private BindInfo NewBinding(IEnumerable<Type> contracts)
        {
            var info = new BindInfo(contracts);
            bindings.Add(info);
            return info;
        }

        // ----- Resolving -----------------------------------------------------------------------

        public TContract Resolve<TContract>() => (TContract)Resolve(typeof(TContract));

        public object Resolve(Type contractType)
        {
            var context = new InjectContext(this, contractType, null, false, null, null, null, "resolve", null);
            TryResolve(context, out var value);
            return value;
        }

        /// <summary>Every object bound to the contract (no id), conditions applied for a direct resolve.</summary>
        internal List<T> ResolveAll<T>()
        {
            var context = new InjectContext(this, typeof(T), null, true, null, null, null, "resolve", null);
            return Matches(context).Select(m => (T)Provide(m.info, m.concrete, context)).ToList();
        }

        /// <summary>Resolves the NonLazy bindings not yet resolved (Zenject does it after installing).</summary>
        public void ResolveRoots()
        {
            foreach (var info in bindings.ToList())
            {
                if (!info.NonLazy || info.RootResolved) continue;
                info.RootResolved = true;
                foreach (var contract in info.ContractTypes.ToList())
                {
                    var context = new InjectContext(this, contract, info.Identifier, false, null, null, null, "resolve", null);
                    foreach (var concrete in info.ConcreteTypes(contract)) Provide(info, concrete, context);
                }
            }
        }

        /// <summary>
        /// Resolves a context: false when nothing is bound and the context is optional; throws when
        /// nothing is bound otherwise, or when several bindings match.
        /// </summary>
        internal bool TryResolve(InjectContext context, out object value)
        {
            value = null;
            var matches = Matches(context);
            if (matches.Count == 0)
            {
                if (context.Optional) return false;
                throw new ZenjectException($"Unable to resolve {context.Describe()}: nothing is bound to it.\n{context.Chain()}");
            }
            if (matches.Count > 1)
            {
                var conditional = matches.Where(m => m.info.Condition != null).ToList();
                if (conditional.Count != 1)
                {
                    throw new ZenjectException($"Found multiple matches when resolving {context.Describe()}: " +
                        string.Join(", ", matches.Select(m => InjectContext.TypeName(m.concrete))) + $"\n{context.Chain()}");
                }
                matches = conditional;
            }
            value = Provide(matches[0].info, matches[0].concrete, context);
            return true;
        }

        private List<(BindInfo info, Type concrete)> Matches(InjectContext context)
        {
            var result = new List<(BindInfo, Type)>();
            foreach (var info in bindings)
            {
                if (!info.ContractTypes.Contains(context.MemberType) || !Equals(info.Identifier, context.Identifier)) continue;
                if (info.Condition != null && !info.Condition(context)) continue;
                foreach (var concrete in info.ConcreteTypes(context.MemberType)) result.Add((info, concrete));
            }
            return result;
        }

        /// <summary>Hands out the object of one binding for one concrete type, honouring the scope.</summary>
        private object Provide(BindInfo info, Type concrete, InjectContext context)
        {
            if (info.Source == BindSource.Instance) return info.Instance;
            depth++;
            try
            {
                if (depth > MaxDepth)
                {
                    throw new ZenjectException($"Resolution nested more than {MaxDepth} deep (a circular dependency?) at {context.Describe()}.\n{context.Chain()}");
                }
                switch (info.Scope)
                {
                    case BindScope.Single:
                        if (singletons.TryGetValue((concrete, info.Source), out var single)) return single;
                        return Create(info, concrete, context, o => singletons[(concrete, info.Source)] = o);
                    case BindScope.Cached:
                        if (info.Cache.TryGetValue(concrete, out var cached)) return cached;
                        return Create(info, concrete, context, o => info.Cache[concrete] = o);
                    default:
                        return Create(info, concrete, context, null);
                }
            }
            finally
            {
                depth--;
            }
        }

        private object Create(BindInfo info, Type concrete, InjectContext context, Action<object> store)
        {
            if (info.Source == BindSource.ComponentInHierarchy)
            {
                var found = FindInHierarchy(concrete, info.IncludeInactive);
                if (found == null)
                {
                    throw new ZenjectException($"Unable to resolve {context.Describe()}: no component of type '{InjectContext.TypeName(concrete)}' in the scene hierarchy (FromComponentInHierarchy).\n{context.Chain()}");
                }
                store?.Invoke(found);
                return found;
            }
            return Construct(concrete, context, store);
        }

        /// <summary>The first scene component of the type: root objects in scene order, each depth first.</summary>
        private static object FindInHierarchy(Type type, bool includeInactive)
        {
            // This stub searches every loaded scene for the component, while Zenject's
            // FromComponentInHierarchy looks only in the scene hierarchy of the current context
            // and its parent contexts, so the two can return different components when several
            // scenes are loaded.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>(true).Where(t => t.parent == null))
            {
                foreach (var c in root.GetComponentsInChildren<UnityEngine.Component>(true))
                {
                    if (!type.IsInstanceOfType(c)) continue;
                    if (!includeInactive && !c.gameObject.activeInHierarchy) continue;
                    return c;
                }
            }
            return null;
        }

        // ----- Constructing and injecting ------------------------------------------------------

        private object Construct(Type concrete, InjectContext context, Action<object> store)
        {
            if (concrete.IsAbstract || concrete.IsInterface)
            {
                throw new ZenjectException($"Unable to resolve {context.Describe()}: '{InjectContext.TypeName(concrete)}' is abstract and nothing concrete is bound to it (use To<T>() or a From... method).\n{context.Chain()}");
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(concrete))
            {
                throw new ZenjectException($"Unable to resolve {context.Describe()}: '{InjectContext.TypeName(concrete)}' is a Unity object and cannot be made with new; bind it FromInstance or FromComponentInHierarchy.\n{context.Chain()}");
            }
            if (underConstruction.Contains(concrete))
            {
                throw new ZenjectException($"Circular dependency through the constructor of '{InjectContext.TypeName(concrete)}'.\n{context.Chain()}");
            }
            var ctor = PickConstructor(concrete, context);
            object instance;
            underConstruction.Add(concrete);
            try
            {
                var args = ctor == null
                    ? Array.Empty<object>()
                    : ctor.GetParameters().Select(p => ResolveParameter(p, concrete, null, "constructor parameter", context)).ToArray();
                try
                {
                    instance = ctor == null ? Activator.CreateInstance(concrete) : ctor.Invoke(args);
                }
                catch (TargetInvocationException e)
                {
                    throw new ZenjectException($"Error while constructing '{InjectContext.TypeName(concrete)}' for {context.Describe()}: {e.InnerException?.Message}\n{context.Chain()}", e.InnerException ?? e);
                }
            }
            finally
            {
                underConstruction.Remove(concrete);
            }
            // Stored before its members are filled, so members may refer back to it (as Zenject allows).
            store?.Invoke(instance);
            InjectMembers(instance, context);
            return instance;
        }

        private static ConstructorInfo PickConstructor(Type type, InjectContext context)
        {
            var all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var marked = all.Where(c => c.IsDefined(typeof(InjectAttributeBase), true)).ToList();
            if (marked.Count > 1)
            {
                throw new ZenjectException($"'{InjectContext.TypeName(type)}' has more than one [Inject] constructor.\n{context.Chain()}");
            }
            if (marked.Count == 1) return marked[0];
            var pool = all.Where(c => c.IsPublic).ToList();
            if (pool.Count == 0) pool = all.ToList();
            return pool.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
        }

        private object ResolveParameter(ParameterInfo p, Type objectType, object instance, string kind, InjectContext parent)
        {
            var attr = p.GetCustomAttribute<InjectAttributeBase>(true);
            var optional = (attr?.Optional ?? false) || p.HasDefaultValue;
            var context = new InjectContext(this, p.ParameterType, attr?.Id, optional, objectType, instance, p.Name, kind, parent);
            if (TryResolve(context, out var value)) return value;
            if (p.HasDefaultValue) return p.DefaultValue;
            return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
        }

        /// <summary>
        /// Fills the object's [Inject] fields and properties (base classes first, any visibility),
        /// then calls its [Inject] methods with resolved arguments. Honours Id, Optional and the
        /// WhenInjectedInto conditions (the object's own type is what it is injected into).
        /// </summary>
        public void Inject(object injectable)
        {
            if (injectable == null) throw new ZenjectException("Inject: the object to inject is null.");
            InjectMembers(injectable, null);
        }

        /// <summary>Whether this container has injected the object (Inject or construction).</summary>
        internal bool HasInjected(object o) => injected.Contains(o);

        private void InjectMembers(object instance, InjectContext parent)
        {
            var type = instance.GetType();
            var info = Injectables(type);
            foreach (var field in info.Fields)
            {
                var attr = field.GetCustomAttribute<InjectAttributeBase>(true);
                var context = new InjectContext(this, field.FieldType, attr.Id, attr.Optional, type, instance, field.Name, "field", parent);
                if (TryResolve(context, out var value)) field.SetValue(instance, value);
            }
            foreach (var property in info.Properties)
            {
                var attr = property.GetCustomAttribute<InjectAttributeBase>(true);
                var context = new InjectContext(this, property.PropertyType, attr.Id, attr.Optional, type, instance, property.Name, "property", parent);
                if (!TryResolve(context, out var value)) continue;
                if (property.SetMethod != null)
                {
                    property.SetValue(instance, value);
                }
                else
                {
                    var backing = property.DeclaringType.GetField($"<{property.Name}>k__BackingField", Members);
                    if (backing == null) throw new ZenjectException($"[Inject] property '{property.Name}' of '{InjectContext.TypeName(type)}' cannot be set.");
                    backing.SetValue(instance, value);
                }
            }
            foreach (var method in info.Methods)
            {
                var args = method.GetParameters().Select(p => ResolveParameter(p, type, instance, "method parameter", parent)).ToArray();
                try
                {
                    method.Invoke(instance, args);
                }
                catch (TargetInvocationException e)
                {
                    throw new ZenjectException($"Error in [Inject] method '{method.Name}' of '{InjectContext.TypeName(type)}': {e.InnerException?.Message}", e.InnerException ?? e);
                }
            }
            injected.Add(instance);
        }

        private sealed class TypeInjectables
        {
            public readonly List<FieldInfo> Fields = new List<FieldInfo>();
            public readonly List<PropertyInfo> Properties = new List<PropertyInfo>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();
        }

        private static TypeInjectables Injectables(Type type)
        {
            lock (injectables)
            {
                if (injectables.TryGetValue(type, out var found)) return found;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                var info = new TypeInjectables();
                foreach (var t in chain)
                {
                    info.Fields.AddRange(t.GetFields(Members).Where(f => !f.IsStatic && f.IsDefined(typeof(InjectAttributeBase), true)));
                    info.Properties.AddRange(t.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttributeBase), true)));
                    foreach (var m in t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttributeBase), true)))
                    {
                        // An override of a base [Inject] method is called once, at the base's place.
                        if (info.Methods.Any(b => b.GetBaseDefinition() == m.GetBaseDefinition())) continue;
                        info.Methods.Add(m);
                    }
                }
                injectables[type] = info;
                return info;
            }
        }
    }
}
