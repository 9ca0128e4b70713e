// Stand-in for the app framework's data layer (Ifs.Uma.Data, .Data.Transitions, .Database),
// written from the project's calls: rows, tables and contexts over one local SQLite file, with the
// sync transitions that a submit queues.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Xml.Linq;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Database;
using Ifs.Uma.Framework.Data;
using Microsoft.Data.Sqlite;

namespace Ifs.Uma.Data
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public string Name { get; set; }
        public bool System { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public string Storage { get; set; }
        public bool Mandatory { get; set; }
        public int MaxLength { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IndexAttribute : Attribute
    {
        public string Name { get; set; }
        public string Columns { get; set; }
        public bool Unique { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ServerValueAttribute : Attribute
    {
        public ServerValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public abstract class RowBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [Column]
        public long RowId { get; internal set; }

        [Column]
        public string ObjId { get; internal set; }

        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The database-info row written when the database is initialised.</summary>
    public class DatabaseInfo : RowBase
    {
        [Column]
        public string SchemaVersion { get; set; }

        [Column]
        public string AppVersion { get; set; }

        [Column]
        public DateTime InitializedAt { get; set; }
    }

    public class UserInfo : RowBase
    {
        [Column(Mandatory = true)]
        public string DirectoryId { get; set; }
    }

    public interface IMetaTable
    {
        Type RowType { get; }
    }

    public interface IMetaModel
    {
        IMetaTable GetTableFromServerName(string serverName);
    }

    internal class MetaColumn
    {
        public PropertyInfo Property;
        public FieldInfo Storage;
        public string Name;
        public bool Mandatory;

        public Type Type => Property.PropertyType;

        public object GetValue(object row) => Storage != null ? Storage.GetValue(row) : Property.GetValue(row);

        public void SetValue(object row, object value)
        {
            if (Storage != null) Storage.SetValue(row, value);
            else Property.SetValue(row, value);
        }
    }

    internal class MetaTable : IMetaTable
    {
        public MetaTable(Type rowType)
        {
            RowType = rowType;
            TableName = ServerName(rowType);
            foreach (var p in rowType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var c = p.GetCustomAttribute<ColumnAttribute>();
                if (c == null) continue;
                Columns.Add(new MetaColumn
                {
                    Property = p,
                    Storage = c.Storage == null ? null : FindField(rowType, c.Storage),
                    Name = MetaModel.ToServerName(p.Name),
                    Mandatory = c.Mandatory
                });
            }
            Indexes = rowType.GetCustomAttributes<IndexAttribute>(true).ToList();
            var key = Indexes.FirstOrDefault(i => i.Unique);
            KeyColumns = key == null ? new List<MetaColumn>() : key.Columns.Split(',').Select(i => Column(i.Trim())).ToList();
        }

        public Type RowType { get; }
        public string TableName { get; }

        /// <summary>The table's server name: its [Table] name, else the class name without "Row".</summary>
        internal static string ServerName(Type rowType) =>
            rowType.GetCustomAttribute<TableAttribute>()?.Name ?? MetaModel.ToServerName(rowType.Name.EndsWith("Row") ? rowType.Name.Substring(0, rowType.Name.Length - 3) : rowType.Name);
        public List<MetaColumn> Columns { get; } = new List<MetaColumn>();
        public List<IndexAttribute> Indexes { get; }
        public List<MetaColumn> KeyColumns { get; }

        public IEnumerable<MetaColumn> DataColumns => Columns.Where(i => i.Property.Name != nameof(RowBase.RowId));

        public MetaColumn Column(string propertyName) => Columns.First(i => i.Property.Name == propertyName);

        private static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }
    }

    internal class MetaModel : IMetaModel
    {
        private readonly Dictionary<Type, MetaTable> _tables = new Dictionary<Type, MetaTable>();

        public MetaModel(IEnumerable<Type> rowTypes)
        {
            foreach (var t in rowTypes.Distinct()) _tables[t] = new MetaTable(t);
        }

        public IEnumerable<MetaTable> Tables => _tables.Values;

        public MetaTable Get(Type rowType) => _tables[rowType];

        public IMetaTable GetTableFromServerName(string serverName) => _tables.Values.FirstOrDefault(i => i.TableName == serverName);

        /// <summary>The one naming rule for tables and columns: AccountDate -> account_date.</summary>
        public static string ToServerName(string name)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                var c = name[i];
                if (char.IsUpper(c) && i > 0 && (char.IsLower(name[i - 1]) || char.IsDigit(name[i - 1]))) sb.Append('_');
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }
    }

    /// <summary>The database work that runs inside one initialisation.</summary>
    public class DbCommand
    {
        internal DbCommand(SqliteConnection connection, SqliteTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        internal SqliteConnection Connection { get; }
        internal SqliteTransaction Transaction { get; }
    }

    public class ChangeSet
    {
        internal ChangeSet(IEnumerable<Type> types)
        {
            Types = new HashSet<Type>(types);
        }

        internal HashSet<Type> Types { get; }

        public bool HasChanges<T>() => Types.Any(i => typeof(T).IsAssignableFrom(i));
    }

    public class ObjPrimaryKey
    {
        public static string KeySeparator => "^";

        internal ObjPrimaryKey(Type rowType, IDictionary<string, object> values)
        {
            RowType = rowType;
            Values = values;
        }

        internal Type RowType { get; }
        internal IDictionary<string, object> Values { get; }

        public static ObjPrimaryKey FromKeySeparatedValues(IMetaTable entity, string keyValues)
        {
            var table = (MetaTable)entity;
            var parts = keyValues.Split(new[] { KeySeparator }, StringSplitOptions.None);
            var values = new Dictionary<string, object>();
            for (int i = 0; i < table.KeyColumns.Count && i < parts.Length; i++)
            {
                values[table.KeyColumns[i].Property.Name] = DbInternal.FromText(parts[i], table.KeyColumns[i].Type, null);
            }
            return new ObjPrimaryKey(table.RowType, values);
        }

        internal bool Matches(MetaTable table, object row) =>
            Values.All(v => Equals(table.Column(v.Key).GetValue(row), v.Value));
    }

    public class Table<T> : IEnumerable<T> where T : RowBase, new()
    {
        private readonly DataContext _context;

        internal Table(DataContext context)
        {
            _context = context;
        }

        public IMetaTable Entity => _context.Db.Model.Get(typeof(T));

        public void Attach(T row) => _context.Track(row);

        public IEnumerable<T> FindAll(IEnumerable<ObjPrimaryKey> keys)
        {
            var table = (MetaTable)Entity;
            var keyList = keys.ToList();
            return this.Where(r => keyList.Any(k => k.Matches(table, r))).ToList();
        }

        public IEnumerator<T> GetEnumerator() => _context.Db.Select(typeof(T)).Cast<T>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DataContext : IDisposable
    {
        private readonly Dictionary<Type, object> _tables = new Dictionary<Type, object>();
        private readonly List<TrackedRow> _tracked = new List<TrackedRow>();
        private readonly List<KeyValuePair<string, Dictionary<string, object>>> _methods = new List<KeyValuePair<string, Dictionary<string, object>>>();

        public DataContext(DbInternal db)
        {
            Db = db;
        }

        internal DbInternal Db { get; }

        public Table<TransitionRow> TransitionRows => GetTable<TransitionRow>();

        public Table<DatabaseInfo> DatabaseInfos => GetTable<DatabaseInfo>();

        protected Table<T> GetTable<T>() where T : RowBase, new()
        {
            if (!_tables.TryGetValue(typeof(T), out var t))
            {
                t = new Table<T>(this);
                _tables[typeof(T)] = t;
            }
            return (Table<T>)t;
        }

        protected void ClearTable<T>(DbCommand command) where T : RowBase, new()
        {
            Db.Clear(command, Db.Model.Get(typeof(T)));
        }

        protected virtual void OnInitializeStarted(DbCommand command)
        {
        }

        internal void InitializeStarted(DbCommand command) => OnInitializeStarted(command);

        public void PerformOnSubmit(string method, Dictionary<string, object> args)
        {
            _methods.Add(new KeyValuePair<string, Dictionary<string, object>>(method, args));
        }

        internal void Track(RowBase row, Dictionary<string, object> snapshot = null, bool delete = false)
        {
            var t = _tracked.FirstOrDefault(i => ReferenceEquals(i.Row, row));
            if (t == null)
            {
                t = new TrackedRow { Row = row, Snapshot = snapshot ?? (row.RowId != 0 ? Db.Snapshot(row) : null) };
                _tracked.Add(t);
            }
            t.Delete |= delete;
        }

        public void SubmitChanges() => SubmitChanges(false);

        /// <summary>
        /// Saves the tracked rows; with sendToServer a sync transition is queued for each change
        /// and for each method queued by PerformOnSubmit.
        /// </summary>
        public void SubmitChanges(bool sendToServer)
        {
            var methods = sendToServer ? _methods.ToList() : null;
            var changed = Db.Submit(_tracked, methods, sendToServer);
            if (sendToServer) _methods.Clear();
            _tracked.RemoveAll(i => i.Delete);
            Db.Controller.RaiseDataChanged(changed, null);
        }

        public void Dispose()
        {
        }
    }

    internal class TrackedRow
    {
        public RowBase Row;
        public Dictionary<string, object> Snapshot;
        public bool Delete;
    }
}

namespace Ifs.Uma.Data.Transitions
{
    public enum TransitionSyncState
    {
        Pending,
        Failed
    }

    public class TransitionRow : RowBase
    {
        [Column]
        public string TableName { get; set; }

        [Column]
        public long ModifiedRowId { get; set; }

        /// <summary>Insert, Update, Delete, or Method for a server method.</summary>
        [Column]
        public string Operation { get; set; }

        [Column]
        public TransitionSyncState SyncState { get; set; }

        [Column]
        public string ErrorMessage { get; set; }

        /// <summary>The changed values (or a method's arguments) as JSON, column name to text.</summary>
        [Column]
        public string Data { get; set; }

        internal Dictionary<string, string> GetValues() =>
            string.IsNullOrEmpty(Data) ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(Data);

        internal void SetValues(Dictionary<string, string> values) => Data = JsonSerializer.Serialize(values);
    }
}

namespace Ifs.Uma.Database
{
    using Ifs.Uma.Data;
    using Ifs.Uma.Framework;
    using Ifs.Uma.Utility;

    public interface IModelDisplayNameProvider
    {
    }

    /// <summary>The open database: the file, its model and the reads and writes of rows.</summary>
    public class DbInternal
    {
        private readonly object _writeLock = new object();

        internal DbInternal(DatabaseController controller, string path, MetaModel model, Type enumOverrides)
        {
            Controller = controller;
            Path = path;
            Model = model;
            EnumOverrides = enumOverrides;
        }

        internal DatabaseController Controller { get; }
        internal string Path { get; }
        internal MetaModel Model { get; }
        internal Type EnumOverrides { get; }

        internal SqliteConnection Open()
        {
            var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path, Pooling = false }.ToString());
            c.Open();
            return c;
        }

        internal void CreateTables()
        {
            using (var c = Open())
            {
                foreach (var t in Model.Tables)
                {
                    var cols = string.Join(", ", t.DataColumns.Select(i => "\"" + i.Name + "\"" + (i.Mandatory ? " NOT NULL" : "")));
                    Execute(c, null, $"CREATE TABLE IF NOT EXISTS \"{t.TableName}\" (row_id INTEGER PRIMARY KEY AUTOINCREMENT, {cols})");
                    foreach (var ix in t.Indexes.Where(i => i.Unique))
                    {
                        var ixCols = string.Join(", ", ix.Columns.Split(',').Select(i => "\"" + MetaModel.ToServerName(i.Trim()) + "\""));
                        Execute(c, null, $"CREATE UNIQUE INDEX IF NOT EXISTS \"{ix.Name}\" ON \"{t.TableName}\" ({ixCols})");
                    }
                }
            }
        }

        private static void Execute(SqliteConnection c, SqliteTransaction tx, string sql, IDictionary<string, object> parameters = null)
        {
            using (var cmd = c.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = sql;
                if (parameters != null)
                    foreach (var p in parameters) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        internal List<RowBase> Select(Type rowType)
        {
            var table = Model.Get(rowType);
            var rows = new List<RowBase>();
            using (var c = Open())
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = $"SELECT * FROM \"{table.TableName}\" ORDER BY row_id";
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        var row = (RowBase)Activator.CreateInstance(rowType);
                        foreach (var col in table.Columns)
                        {
                            var raw = r[col.Property.Name == nameof(RowBase.RowId) ? "row_id" : col.Name];
                            col.SetValue(row, FromText(raw is DBNull ? null : raw, col.Type, EnumOverrides));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        internal void Clear(DbCommand command, MetaTable table)
        {
            Execute(command.Connection, command.Transaction, $"DELETE FROM \"{table.TableName}\"");
        }

        internal Dictionary<string, object> Snapshot(RowBase row) =>
            Model.Get(row.GetType()).DataColumns.ToDictionary(i => i.Name, i => ToDb(i.GetValue(row)));

        internal long Insert(SqliteConnection c, SqliteTransaction tx, MetaTable table, Dictionary<string, object> values)
        {
            var names = values.Keys.ToList();
            var sql = $"INSERT INTO \"{table.TableName}\" ({string.Join(", ", names.Select(i => "\"" + i + "\""))}) VALUES ({string.Join(", ", names.Select((n, i) => "$p" + i))})";
            Execute(c, tx, sql, names.Select((n, i) => new KeyValuePair<string, object>("$p" + i, values[n])).ToDictionary(i => i.Key, i => i.Value));
            using (var cmd = c.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = "SELECT last_insert_rowid()";
                return (long)cmd.ExecuteScalar();
            }
        }

        private void Update(SqliteConnection c, SqliteTransaction tx, MetaTable table, long rowId, Dictionary<string, object> values)
        {
            var names = values.Keys.ToList();
            var parameters = names.Select((n, i) => new KeyValuePair<string, object>("$p" + i, values[n])).ToDictionary(i => i.Key, i => i.Value);
            parameters["$id"] = rowId;
            Execute(c, tx, $"UPDATE \"{table.TableName}\" SET {string.Join(", ", names.Select((n, i) => "\"" + n + "\" = $p" + i))} WHERE row_id = $id", parameters);
        }

        private void Delete(SqliteConnection c, SqliteTransaction tx, MetaTable table, long rowId)
        {
            Execute(c, tx, $"DELETE FROM \"{table.TableName}\" WHERE row_id = $id", new Dictionary<string, object> { ["$id"] = rowId });
        }

        /// <summary>Writes the tracked rows in one transaction and returns the changed row types.</summary>
        internal List<Type> Submit(List<TrackedRow> tracked, List<KeyValuePair<string, Dictionary<string, object>>> methods = null, bool sendToServer = false)
        {
            var changed = new List<Type>();
            methods = methods ?? new List<KeyValuePair<string, Dictionary<string, object>>>();
            lock (_writeLock)
            using (var c = Open())
            using (var tx = c.BeginTransaction())
            {
                foreach (var t in tracked)
                {
                    var table = Model.Get(t.Row.GetType());
                    var now = Snapshot(t.Row);
                    string operation;
                    Dictionary<string, object> values;
                    if (t.Delete)
                    {
                        if (t.Row.RowId == 0) continue;
                        Delete(c, tx, table, t.Row.RowId);
                        operation = "Delete";
                        values = table.KeyColumns.Count > 0 ? table.KeyColumns.ToDictionary(i => i.Name, i => now[i.Name]) : new Dictionary<string, object>();
                        values["obj_id"] = now["obj_id"];
                    }
                    else if (t.Row.RowId == 0)
                    {
                        values = now.Where(i => i.Value != null).ToDictionary(i => i.Key, i => i.Value);
                        t.Row.RowId = Insert(c, tx, table, values);
                        operation = "Insert";
                    }
                    else
                    {
                        values = now.Where(i => t.Snapshot == null || !Equals(t.Snapshot[i.Key], i.Value)).ToDictionary(i => i.Key, i => i.Value);
                        if (values.Count == 0) continue;
                        Update(c, tx, table, t.Row.RowId, values);
                        operation = "Update";
                    }
                    t.Snapshot = now;
                    changed.Add(table.RowType);
                    if (sendToServer && table.RowType != typeof(TransitionRow))
                    {
                        WriteTransition(c, tx, table.TableName, t.Row.RowId, operation, values);
                    }
                }
                foreach (var m in methods)
                {
                    WriteTransition(c, tx, m.Key, 0, "Method", m.Value.ToDictionary(i => i.Key, i => ToDb(i.Value)));
                }
                tx.Commit();
            }
            if (sendToServer && changed.Count + methods.Count > 0) changed.Add(typeof(TransitionRow));
            return changed;
        }

        /// <summary>Queues a change; an update of a row whose own change failed goes into that change,
        /// which turns Pending again with its error cleared, so that the corrected row is sent.</summary>
        private void WriteTransition(SqliteConnection c, SqliteTransaction tx, string tableName, long rowId, string operation, Dictionary<string, object> values)
        {
            var transitions = Model.Get(typeof(TransitionRow));
            var transition = new TransitionRow { TableName = tableName, ModifiedRowId = rowId, Operation = operation, SyncState = TransitionSyncState.Pending };
            if (operation == "Update")
            {
                using (var cmd = c.CreateCommand())
                {
                    cmd.Transaction = tx;
                    cmd.CommandText = $"SELECT row_id, data FROM \"{transitions.TableName}\" WHERE table_name = $t AND modified_row_id = $r AND sync_state = $f";
                    cmd.Parameters.AddWithValue("$t", tableName);
                    cmd.Parameters.AddWithValue("$r", rowId);
                    cmd.Parameters.AddWithValue("$f", ToDb(TransitionSyncState.Failed));
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            transition.RowId = r.GetInt64(0);
                            transition.Data = r.IsDBNull(1) ? null : r.GetString(1);
                        }
                    }
                }
            }
            var merged = transition.GetValues();
            foreach (var v in values) merged[v.Key] = v.Value == null ? null : Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            transition.SetValues(merged);
            if (transition.RowId == 0) Insert(c, tx, transitions, Snapshot(transition));
            else Update(c, tx, transitions, transition.RowId, new Dictionary<string, object> { ["data"] = transition.Data, ["sync_state"] = ToDb(TransitionSyncState.Pending), ["error_message"] = null });
        }

        /// <summary>Loads the rows of an XML document: one element per row named after its table, one attribute per column.</summary>
        internal void Load(DbCommand command, XDocument data)
        {
            foreach (var e in data.Root.Elements())
            {
                var table = Model.Tables.FirstOrDefault(i => i.TableName == e.Name.LocalName);
                if (table == null) continue;
                var values = new Dictionary<string, object>();
                foreach (var a in e.Attributes())
                {
                    var col = table.DataColumns.FirstOrDefault(i => i.Name == a.Name.LocalName);
                    if (col != null) values[col.Name] = ToDb(FromText(a.Value, col.Type, EnumOverrides));
                }
                Insert(command.Connection, command.Transaction, table, values);
            }
        }

        internal object ToDb(object value)
        {
            switch (value)
            {
                case null: return null;
                case DateTime d: return d.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture);
                case bool b: return b ? 1L : 0L;
                case Enum e: return ServerValue(e, EnumOverrides);
                default: return value;
            }
        }

        internal static string ServerValue(Enum value, Type overrides)
        {
            var name = value.ToString();
            var field = value.GetType().GetField(name);
            var overrideField = overrides?.GetNestedType(value.GetType().Name)?.GetField(name);
            return overrideField?.GetCustomAttribute<ServerValueAttribute>()?.Value
                ?? field?.GetCustomAttribute<ServerValueAttribute>()?.Value
                ?? name;
        }

        internal static object FromText(object raw, Type type, Type enumOverrides)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (raw == null || (raw is string s && s.Length == 0 && t != typeof(string)))
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (t == typeof(string)) return Convert.ToString(raw, CultureInfo.InvariantCulture);
            if (t.IsEnum)
            {
                var text = Convert.ToString(raw, CultureInfo.InvariantCulture);
                foreach (Enum v in Enum.GetValues(t))
                    if (ServerValue(v, enumOverrides) == text) return v;
                return Enum.Parse(t, text, true);
            }
            if (t == typeof(DateTime))
                return raw is DateTime d ? d : DateTime.Parse((string)raw, CultureInfo.InvariantCulture, DateTimeStyles.None);
            if (t == typeof(bool))
                return raw is string b ? (b == "1" || bool.Parse(b)) : Convert.ToInt64(raw) != 0;
            return Convert.ChangeType(raw, t, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Non-generic part of the database controller.</summary>
    public abstract class DatabaseController : IDataContextProvider
    {
        private MetaModel _model;

        protected DatabaseController(ILogger logger)
        {
            Logger = logger;
        }

        internal ILogger Logger { get; }

        internal DbInternal Db { get; private set; }

        /// <summary>The path of the database file; set by Open.</summary>
        public string FilePath => Db?.Path;

        internal event Action<ChangeSet, string> DataChanged;

        protected abstract Type ContextType { get; }

        /// <summary>Opens the database file at the path the host gives, creating it and its tables if needed.</summary>
        public void Open(string path)
        {
            Db = new DbInternal(this, path, (MetaModel)GetMetaModel(), GetEnumAttributeClassType());
            Db.CreateTables();
        }

        public IMetaModel GetMetaModel()
        {
            if (_model == null)
            {
                var types = ContextType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(i => i.PropertyType.IsGenericType && i.PropertyType.GetGenericTypeDefinition() == typeof(Table<>))
                    .Select(i => i.PropertyType.GetGenericArguments()[0]);
                _model = new MetaModel(types);
            }
            return _model;
        }

        protected virtual string GetAppVersion() => null;

        protected virtual string GetSchemaVersion() => null;

        protected virtual Type GetEnumAttributeClassType() => null;

        internal abstract DataContext CreateContext();

        /// <summary>
        /// Initialises the database in one transaction: OnInitializeStarted clears what the app
        /// reloads; given data (the demo data, or the server's at activation) replaces every table.
        /// </summary>
        internal void Initialize(XDocument data)
        {
            using (var c = Db.Open())
            using (var tx = c.BeginTransaction())
            {
                var command = new DbCommand(c, tx);
                CreateContext().InitializeStarted(command);
                Db.Clear(command, Db.Model.Get(typeof(DatabaseInfo)));
                if (data != null)
                {
                    // Given data replaces everything the database holds.
                    foreach (var table in Db.Model.Tables) Db.Clear(command, table);
                    Db.Load(command, data);
                }
                var info = new DatabaseInfo { SchemaVersion = GetSchemaVersion(), AppVersion = GetAppVersion(), InitializedAt = DateTime.Now };
                Db.Insert(c, tx, Db.Model.Get(typeof(DatabaseInfo)), Db.Snapshot(info));
                tx.Commit();
            }
        }

        internal void RaiseDataChanged(IEnumerable<Type> changedTypes, string cause)
        {
            var types = changedTypes.ToList();
            if (types.Count > 0 || cause != null) DataChanged?.Invoke(new ChangeSet(types), cause);
        }
    }

    public abstract class DatabaseController<T> : DatabaseController where T : DataContext
    {
        protected DatabaseController(ILogger logger, IModelDisplayNameProvider modelDisplayNameProvider)
            : base(logger)
        {
        }

        protected override Type ContextType => typeof(T);

        public T CreateDataContext() => OnCreateDataContext(Db);

        protected abstract T OnCreateDataContext(DbInternal db);

        internal override DataContext CreateContext() => CreateDataContext();
    }
}
