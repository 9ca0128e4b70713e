/*
 * Base class for a per-day summary over rows of one editable table type. The constructor loads
 * that day's rows from the parent view model once, and SyncState reports the largest SyncState
 * value among them, or OK when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeTracker.Core;
using Ifs.Uma.Data;
using Ifs.Uma.Utility;
using Ifs.Uma.Utility.LocalisationFramework;
using Ifs.Uma.Controls.CalendarControl;
namespace TimeTracker.Data
{
  public abstract class DaySummaryRecord<T> : IDaySummaryRecord where T : RowBase, IEditableData
  {
    DayVM _vm;
    public abstract float DayTotal { get; }

    protected IEnumerable<T> Data { get; private set; }

    public DaySummaryRecord(DayVM vm)
    {
      _vm = vm;
      Initialize();
    }

    public SynchronizationState SyncState
    {
      get { return Data.HasAny() ? Data.Max(i => i.SyncState) : SynchronizationState.OK; }
    }

    void Initialize()
    {
      Data = _vm.Parent.DataOfTypeForDay<T>((DateTime)_vm.Day);
    }
  }
}
