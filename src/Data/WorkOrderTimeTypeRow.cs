/*
 * Maps work order time types to a local table keyed uniquely by Contract and TimeTypeId, with
 * setters calling SetProperty only when a value changes.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// TimeTypeId is part of the unique key yet not Mandatory, unlike Contract, so the column
  /// definition does not require the key's second half.
  /// </summary>
  [Table]
  [Index(Name = "ix_work_order_time_type", Columns = "Contract, TimeTypeId", Unique = true)]
  public class WorkOrderTimeTypeRow : RowBase
  {
    string _contract;
    string _timeTypeDesc;
    string _timeTypeId;

    [Column(Storage = "_contract", Mandatory = true)]
    public string Contract
    {
      get { return this._contract; }
      set
      {
        if (this._contract != value)
          SetProperty(ref this._contract, value, "Contract");
      }
    }
    [Column(Storage = "_timeTypeDesc", Mandatory = false)]
    public string TimeTypeDesc
    {
      get { return this._timeTypeDesc; }
      set
      {
        if (this._timeTypeDesc != value)
          SetProperty(ref this._timeTypeDesc, value, "TimeTypeDesc");
      }
    }
    [Column(Storage = "_timeTypeId", Mandatory = false)]
    public string TimeTypeId
    {
      get { return this._timeTypeId; }
      set
      {
        if (this._timeTypeId != value)
          SetProperty(ref this._timeTypeId, value, "TimeTypeId");
      }
    }
  }
}
