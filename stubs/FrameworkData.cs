// Stand-in for the app framework (Ifs.Uma.Framework.Data), written from the project's calls:
// data access off the caller's thread, the per-form update handler, the data-changed event and
// the editing of queued transitions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Database;
using Ifs.Uma.Framework;
using Ifs.Uma.Utility;
using Prism.Events;

namespace Ifs.Uma.Framework.Data
{
    public class DataChangedEventArgs
    {
        public DataChangedEventArgs(ChangeSet changeSet, string cause)
        {
            ChangeSet = changeSet;
            Cause = cause;
        }

        public ChangeSet ChangeSet { get; }

        public string Cause { get; }
    }

    public class DataChangedEvent : PubSubEvent<DataChangedEventArgs>
    {
    }

    public abstract class DataAccessor<T> where T : DataContext
    {
        private readonly DatabaseController _db;
        private readonly IPerfLogger _perfLogger;

        protected DataAccessor(IDataContextProvider db, ILogger logger, IPerfLogger perfLogger)
        {
            _db = (DatabaseController)db;
            _perfLogger = perfLogger;
        }

        /// <summary>Runs the work on a fresh context, off the caller's thread.</summary>
        protected Task<TResult> WithDataContextAsync<TResult>(Func<T, TResult> work, string operationName)
        {
            return Task.Run(() =>
            {
                var started = DateTime.UtcNow;
                using (var ctx = (T)_db.CreateContext())
                {
                    var result = work(ctx);
                    _perfLogger?.Log(operationName, DateTime.UtcNow - started);
                    return result;
                }
            });
        }
    }

    public interface IUpdateHandler
    {
        void Attach(RowBase row);

        void Detach(RowBase row);

        void ForgetChanges();

        void DeleteOnSubmit(RowBase row);

        Task SubmitChangesAsync();
    }

    /// <summary>One form's unit of work: the rows it shows, saved together with their sync transitions.</summary>
    public class UpdateHandler : IUpdateHandler
    {
        private readonly DatabaseController _db;
        private readonly List<TrackedRow> _rows = new List<TrackedRow>();

        public UpdateHandler(IDataContextProvider db)
        {
            _db = (DatabaseController)db;
        }

        public void Attach(RowBase row)
        {
            if (row != null && !_rows.Any(i => ReferenceEquals(i.Row, row)))
                _rows.Add(new TrackedRow { Row = row, Snapshot = row.RowId != 0 ? _db.Db.Snapshot(row) : null });
        }

        public void Detach(RowBase row)
        {
            _rows.RemoveAll(i => ReferenceEquals(i.Row, row));
        }

        /// <summary>Puts the stored values back into the attached rows and drops queued deletes.</summary>
        public void ForgetChanges()
        {
            foreach (var t in _rows)
            {
                t.Delete = false;
                if (t.Snapshot == null) continue;
                var table = _db.Db.Model.Get(t.Row.GetType());
                foreach (var col in table.DataColumns)
                {
                    if (!Equals(_db.Db.ToDb(col.GetValue(t.Row)), t.Snapshot[col.Name]))
                        col.Property.SetValue(t.Row, DbInternal.FromText(t.Snapshot[col.Name], col.Type, _db.Db.EnumOverrides));
                }
            }
        }

        public void DeleteOnSubmit(RowBase row)
        {
            Attach(row);
            _rows.First(i => ReferenceEquals(i.Row, row)).Delete = true;
        }

        public Task SubmitChangesAsync()
        {
            return Task.Run(() =>
            {
                var changed = _db.Db.Submit(_rows, null, true);
                _rows.RemoveAll(i => i.Delete);
                _db.RaiseDataChanged(changed, null);
            });
        }
    }

    public interface IFailedTransitionHandler
    {
        Task<bool> HandleFailedTransition(TransitionData transition);
    }

    public class TransitionMember
    {
        internal TransitionMember(string name, string displayName)
        {
            Name = name;
            DisplayName = displayName;
        }

        internal string Name { get; }

        public string DisplayName { get; }
    }

    public class TransitionChange
    {
        internal TransitionChange(TransitionMember member, object value)
        {
            Member = member;
            Value = value;
        }

        public TransitionMember Member { get; }

        public object Value { get; set; }
    }

    /// <summary>A queued transition opened for editing: its changes can be sent again, or it is dropped.</summary>
    public class TransitionData
    {
        private readonly DatabaseController _db;

        public TransitionData(IDataContextProvider db, TransitionRow transitionRow)
        {
            _db = (DatabaseController)db;
            TransitionRow = transitionRow;
        }

        public TransitionRow TransitionRow { get; }

        public IEnumerable<TransitionChange> GetTransitionChanges()
        {
            var table = _db.Db.Model.Tables.FirstOrDefault(i => i.TableName == TransitionRow.TableName);
            return TransitionRow.GetValues().Select(v =>
            {
                var col = table?.Columns.FirstOrDefault(i => i.Name == v.Key);
                var display = col == null ? v.Key : Ifs.Uma.UI.Model.UiMetaModel.DisplayName(table.RowType, col.Property.Name);
                return new TransitionChange(new TransitionMember(v.Key, display), v.Value);
            }).ToList();
        }

        /// <summary>Stores the edited values in the transition and queues it again as pending.</summary>
        public void Resend(IEnumerable<TransitionChange> changes)
        {
            TransitionRow.SetValues(changes.ToDictionary(i => i.Member.Name, i => i.Value == null ? null : Convert.ToString(_db.Db.ToDb(i.Value), System.Globalization.CultureInfo.InvariantCulture)));
            TransitionRow.SyncState = TransitionSyncState.Pending;
            TransitionRow.ErrorMessage = null;
            var tracked = new List<TrackedRow> { new TrackedRow { Row = TransitionRow, Snapshot = null } };
            _db.Db.Submit(tracked);
            _db.RaiseDataChanged(new[] { typeof(TransitionRow) }, null);
        }

        /// <summary>Drops the transition from the queue.</summary>
        public Task Delete()
        {
            return Task.Run(() =>
            {
                var tracked = new List<TrackedRow> { new TrackedRow { Row = TransitionRow, Delete = true } };
                _db.Db.Submit(tracked);
                _db.RaiseDataChanged(new[] { typeof(TransitionRow) }, null);
            });
        }
    }
}
