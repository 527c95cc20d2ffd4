// Stand-in for Zenject's InjectContext: what is being resolved, for whom, and on behalf of which
// outer resolution (the chain shown in errors). Binding conditions are evaluated against it.
using System;
using System.Collections.Generic;
using System.Text;

namespace Zenject
{
    public delegate bool BindingCondition(InjectContext context);

    public class InjectContext
    {
        internal InjectContext(DiContainer container, Type memberType, object identifier, bool optional,
            Type objectType, object objectInstance, string memberName, string memberKind, InjectContext parentContext)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
            ObjectType = objectType;
            ObjectInstance = objectInstance;
            MemberName = memberName;
            MemberKind = memberKind;
            ParentContext = parentContext;
        }

        public DiContainer Container { get; }

        /// <summary>The contract type asked for.</summary>
        public Type MemberType { get; }

        /// <summary>The binding identifier asked for (WithId / [Inject(Id = ...)]).</summary>
        public object Identifier { get; }

        public bool Optional { get; }

        /// <summary>The type of the object being injected into; null for a direct Resolve.</summary>
        public Type ObjectType { get; }

        /// <summary>The object being injected into, once it exists (null while its constructor runs).</summary>
        public object ObjectInstance { get; }

        public string MemberName { get; }

        /// <summary>The resolution that caused this one, or null.</summary>
        public InjectContext ParentContext { get; }

        /// <summary>"field", "property", "method parameter", "constructor parameter" or "resolve".</summary>
        internal string MemberKind { get; }

        /// <summary>Describes this resolution: the contract, its id and where it is injected.</summary>
        internal string Describe()
        {
            var sb = new StringBuilder();
            sb.Append('\'').Append(TypeName(MemberType)).Append('\'');
            if (Identifier != null) sb.Append(" with Id '").Append(Identifier).Append('\'');
            if (ObjectType != null)
            {
                sb.Append(" for ").Append(MemberKind).Append(" '").Append(MemberName).Append("' of '")
                  .Append(TypeName(ObjectType)).Append('\'');
            }
            return sb.ToString();
        }

        /// <summary>The chain of resolutions, outermost first.</summary>
        internal string Chain()
        {
            var list = new List<string>();
            for (var c = this; c != null; c = c.ParentContext) list.Add(c.Describe());
            list.Reverse();
            var sb = new StringBuilder("Object graph:");
            for (var i = 0; i < list.Count; i++)
            {
                sb.AppendLine().Append(new string(' ', 2 + 2 * i)).Append(list[i]);
            }
            return sb.ToString();
        }

        internal static string TypeName(Type type)
        {
            if (type == null) return "?";
            if (!type.IsGenericType) return type.FullName ?? type.Name;
            var name = type.GetGenericTypeDefinition().FullName ?? type.Name;
            var tick = name.IndexOf('`');
            if (tick >= 0) name = name.Substring(0, tick);
            var args = new List<string>();
            foreach (var a in type.GetGenericArguments()) args.Add(TypeName(a));
            return name + "<" + string.Join(", ", args) + ">";
        }
    }
}
