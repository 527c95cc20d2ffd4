// Stand-in for SQLite4Unity3d (namespace SQLite4Unity3d): a thin adapter over sqlite-net-pcl's
// SQLite.SQLiteConnection. It keeps SQLite4Unity3d's constructor (storeDateTimeAsTicks defaults to
// false there), its open flags, its TraceEvent (sqlite-net-pcl's Tracer) and its mapping
// attributes. sqlite-net-pcl finds PrimaryKey, AutoIncrement and NotNull by their exact type, so
// this connection applies SQLite4Unity3d's ones to a type's table mapping before InsertOrReplace
// (the ORM call the code makes) uses it; Unique works as is.
// Query maps the rows of a struct by reflection, as SQLite4Unity3d does (sqlite-net-pcl's fast
// setters cannot set a struct's properties).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using SQLite;

namespace SQLite4Unity3d
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadWrite = 2,
        Create = 4
    }

    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
            : base(databasePath, (SQLite.SQLiteOpenFlags)openFlags, storeDateTimeAsTicks)
        {
        }

        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = false)
            : this(databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks)
        {
        }

        /// <summary>Receives each traced statement while Trace is true.</summary>
        public event Action<string> TraceEvent
        {
            add => Tracer += value;
            remove => Tracer -= value;
        }

        public new int InsertOrReplace(object obj)
        {
            if (obj != null) Mapping(obj.GetType());
            return base.InsertOrReplace(obj);
        }

        public new List<T> Query<T>(string query, params object[] args) where T : new()
        {
            if (!typeof(T).IsValueType) return base.Query<T>(query, args);
            var map = Mapping(typeof(T));
            var stmt = SQLite3.Prepare2(Handle, query);
            try
            {
                for (var i = 0; i < args.Length; i++)
                {
                    // For struct rows this stub binds string arguments as text and every other
                    // argument through Convert.ToInt64. A null argument therefore binds 0, and a
                    // double is rounded to an integer. SQLite4Unity3d binds null as NULL and a
                    // double as a real.
                    if (args[i] is string text) SQLite3.BindText(stmt, i + 1, text, -1, new IntPtr(-1));
                    else SQLite3.BindInt64(stmt, i + 1, Convert.ToInt64(args[i]));
                }
                var rows = new List<T>();
                while (SQLite3.Step(stmt) == SQLite3.Result.Row)
                {
                    object row = new T();
                    for (var c = 0; c < SQLite3.ColumnCount(stmt); c++)
                    {
                        var column = map.FindColumn(SQLite3.ColumnName16(stmt, c));
                        if (column == null || SQLite3.ColumnType(stmt, c) == SQLite3.ColType.Null) continue;
                        var type = column.ColumnType;
                        // This stub reads a column only as text, as a DateTime parsed from text,
                        // or as an integer converted to the property type. A real column therefore
                        // loses its fraction here, whereas SQLite4Unity3d reads it as a double.
                        column.SetValue(row, type == typeof(string) ? SQLite3.ColumnString(stmt, c)
                            : type == typeof(DateTime) ? DateTime.Parse(SQLite3.ColumnString(stmt, c), CultureInfo.InvariantCulture)
                            : Convert.ChangeType(SQLite3.ColumnInt64(stmt, c), type));
                    }
                    rows.Add((T)row);
                }
                return rows;
            }
            finally
            {
                SQLite3.Finalize(stmt);
            }
        }

        // ----- Mapping SQLite4Unity3d's attributes onto sqlite-net-pcl's table mapping ----------

        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic;
        private static readonly ConditionalWeakTable<TableMapping, object> adjusted = new ConditionalWeakTable<TableMapping, object>();

        private TableMapping Mapping(Type type, CreateFlags createFlags = CreateFlags.None)
        {
            var map = base.GetMapping(type, createFlags);
            lock (adjusted)
            {
                if (adjusted.TryGetValue(map, out _)) return map;
                Adjust(map);
                adjusted.Add(map, null);
            }
            return map;
        }

        private static void Adjust(TableMapping map)
        {
            var changed = false;
            foreach (var column in map.Columns)
            {
                var member = (MemberInfo)column.PropertyInfo ?? typeof(TableMapping.Column).GetField("_member", Fields)?.GetValue(column) as MemberInfo;
                if (member == null) continue;
                var pk = member.IsDefined(typeof(PrimaryKeyAttribute), true);
                var autoInc = member.IsDefined(typeof(AutoIncrementAttribute), true);
                var notNull = member.IsDefined(typeof(NotNullAttribute), true);
                if (!pk && !autoInc && !notNull) continue;
                changed = true;
                if (pk) Set(column, nameof(TableMapping.Column.IsPK), true);
                if (autoInc)
                {
                    var isGuid = column.ColumnType == typeof(Guid);
                    Set(column, nameof(TableMapping.Column.IsAutoGuid), isGuid);
                    Set(column, nameof(TableMapping.Column.IsAutoInc), !isGuid);
                }
                if (pk || notNull) Set(column, nameof(TableMapping.Column.IsNullable), false);
            }
            if (!changed) return;

            var pkColumn = map.Columns.FirstOrDefault(c => c.IsPK);
            var autoPk = map.Columns.FirstOrDefault(c => c.IsPK && c.IsAutoInc);
            Set(map, nameof(TableMapping.PK), pkColumn);
            Set(map, nameof(TableMapping.HasAutoIncPK), autoPk != null);
            typeof(TableMapping).GetField("_autoPk", Fields)?.SetValue(map, autoPk);
            typeof(TableMapping).GetField("_insertColumns", Fields)?.SetValue(map, map.Columns.Where(c => !c.IsAutoInc).ToArray());
            typeof(TableMapping).GetField("_insertOrReplaceColumns", Fields)?.SetValue(map, map.Columns.ToArray());
            Set(map, nameof(TableMapping.GetByPrimaryKeySql), pkColumn != null
                ? $"select * from \"{map.TableName}\" where \"{pkColumn.Name}\" = ?"
                : $"select * from \"{map.TableName}\" limit 1");
        }

        private static void Set(object target, string property, object value)
        {
            var field = target.GetType().GetField($"<{property}>k__BackingField", Fields);
            if (field == null) throw new InvalidOperationException($"sqlite-net-pcl's {target.GetType().Name}.{property} cannot be set; its layout changed.");
            field.SetValue(target, value);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : SQLite.PrimaryKeyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : SQLite.AutoIncrementAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class NotNullAttribute : SQLite.NotNullAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class UniqueAttribute : SQLite.UniqueAttribute
    {
    }
}
