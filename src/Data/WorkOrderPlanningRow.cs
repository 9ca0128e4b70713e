/*
 * Maps work order plan lines to a local table keyed uniquely by PlanLineNo and WoNo. Neither key
 * column is Mandatory, and both are non-nullable longs, so an unset key is 0. The row holds
 * identifiers such as TaskSeq, SalesPartNo and TimeTypeId as plain values with no checks against
 * other tables, plus descriptive copies such as WoDesc and TaskDesc.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// For example, two new rows for the same work order whose PlanLineNo is never set both hold 0
  /// and collide on the unique index.
  /// </summary>
  [Table]
  [Index(Name = "ix_work_order_planning", Columns = "PlanLineNo, WoNo", Unique = true)]
  public class WorkOrderPlanningRow : RowBase
  {
    /// <summary>
    /// Cost, Discount, Quantity and both price columns are nullable and independent; nothing here
    /// derives one from another, so keeping them consistent is up to the caller.
    /// </summary>
    double? _cost;
    double? _discount;
    long _planLineNo;
    double? _quantity;
    /// <summary>
    /// SalesPartRow is unique only per Contract and SalesPartNo, and this row has no Contract, so
    /// SalesPartNo alone may match several sales parts.
    /// </summary>
    string _salesPartNo;
    double? _salesPrice;
    double? _saleUnitPrice;
    string _taskDesc;
    /// <summary>
    /// TaskSeq is nullable here while WorkOrderTaskRow.TaskSeq is a plain long, so comparisons
    /// between them must handle null.
    /// </summary>
    long? _taskSeq;
    /// <summary>
    /// Like SalesPartNo, TimeTypeId alone does not pick one WorkOrderTimeTypeRow, whose key also
    /// includes Contract.
    /// </summary>
    string _timeTypeId;
    string _woDesc;
    long _woNo;

    [Column(Storage = "_cost", Mandatory = false)]
    public double? Cost
    {
      get { return this._cost; }
      set
      {
        if (this._cost != value)
          SetProperty(ref this._cost, value, "Cost");
      }
    }
    [Column(Storage = "_discount", Mandatory = false)]
    public double? Discount
    {
      get { return this._discount; }
      set
      {
        if (this._discount != value)
          SetProperty(ref this._discount, value, "Discount");
      }
    }
    [Column(Storage = "_planLineNo", Mandatory = false)]
    public long PlanLineNo
    {
      get { return this._planLineNo; }
      set
      {
        if (this._planLineNo != value)
          SetProperty(ref this._planLineNo, value, "PlanLineNo");
      }
    }
    [Column(Storage = "_quantity", Mandatory = false)]
    public double? Quantity
    {
      get { return this._quantity; }
      set
      {
        if (this._quantity != value)
          SetProperty(ref this._quantity, value, "Quantity");
      }
    }
    [Column(Storage = "_salesPartNo", Mandatory = false)]
    public string SalesPartNo
    {
      get { return this._salesPartNo; }
      set
      {
        if (this._salesPartNo != value)
          SetProperty(ref this._salesPartNo, value, "SalesPartNo");
      }
    }
    [Column(Storage = "_salesPrice", Mandatory = false)]
    public double? SalesPrice
    {
      get { return this._salesPrice; }
      set
      {
        if (this._salesPrice != value)
          SetProperty(ref this._salesPrice, value, "SalesPrice");
      }
    }
    [Column(Storage = "_saleUnitPrice", Mandatory = false)]
    public double? SaleUnitPrice
    {
      get { return this._saleUnitPrice; }
      set
      {
        if (this._saleUnitPrice != value)
          SetProperty(ref this._saleUnitPrice, value, "SaleUnitPrice");
      }
    }
    [Column(Storage = "_taskDesc", Mandatory = false)]
    public string TaskDesc
    {
      get { return this._taskDesc; }
      set
      {
        if (this._taskDesc != value)
          SetProperty(ref this._taskDesc, value, "TaskDesc");
      }
    }
    [Column(Storage = "_taskSeq", Mandatory = false)]
    public long? TaskSeq
    {
      get { return this._taskSeq; }
      set
      {
        if (this._taskSeq != value)
          SetProperty(ref this._taskSeq, value, "TaskSeq");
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
    [Column(Storage = "_woDesc", Mandatory = false)]
    public string WoDesc
    {
      get { return this._woDesc; }
      set
      {
        if (this._woDesc != value)
          SetProperty(ref this._woDesc, value, "WoDesc");
      }
    }
    [Column(Storage = "_woNo", Mandatory = false)]
    public long WoNo
    {
      get { return this._woNo; }
      set
      {
        if (this._woNo != value)
          SetProperty(ref this._woNo, value, "WoNo");
      }
    }
  }
}
