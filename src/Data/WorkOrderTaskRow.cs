/*
 * Maps work order tasks to a local table with TaskSeq as the sole unique key. No column is
 * Mandatory, so any value, including the work order link, may be absent. Setters follow the shared
 * pattern of calling SetProperty only on a real change.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// TaskSeq is a plain long, so unset rows share the key 0 and a second one collides on the unique
  /// index.
  /// </summary>
  [Table]
  [Index(Name = "ix_work_order_task", Columns = "TaskSeq", Unique = true)]
  public class WorkOrderTaskRow : RowBase
  {
    string _companyId;
    /// <summary>
    /// OrderNo is a nullable double, not an integer, so it can hold fractional values and null.
    /// </summary>
    double? _orderNo;
    /// <summary>
    /// Org and OrgId are separate string columns, and this class enforces no link between them.
    /// </summary>
    string _org;
    string _orgId;
    string _site;
    string _taskDesc;
    long _taskSeq;
    string _woDesc;
    /// <summary>
    /// WoNo is nullable here while WorkOrderRow.WoNo is a plain long, so a task may lack a work
    /// order and matching code must handle null.
    /// </summary>
    long? _woNo;

    [Column(Storage = "_companyId", Mandatory = false)]
    public string CompanyId
    {
      get { return this._companyId; }
      set
      {
        if (this._companyId != value)
          SetProperty(ref this._companyId, value, "CompanyId");
      }
    }
    [Column(Storage = "_orderNo", Mandatory = false)]
    public double? OrderNo
    {
      get { return this._orderNo; }
      set
      {
        if (this._orderNo != value)
          SetProperty(ref this._orderNo, value, "OrderNo");
      }
    }
    [Column(Storage = "_org", Mandatory = false)]
    public string Org
    {
      get { return this._org; }
      set
      {
        if (this._org != value)
          SetProperty(ref this._org, value, "Org");
      }
    }
    [Column(Storage = "_orgId", Mandatory = false)]
    public string OrgId
    {
      get { return this._orgId; }
      set
      {
        if (this._orgId != value)
          SetProperty(ref this._orgId, value, "OrgId");
      }
    }
    [Column(Storage = "_site", Mandatory = false)]
    public string Site
    {
      get { return this._site; }
      set
      {
        if (this._site != value)
          SetProperty(ref this._site, value, "Site");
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
    public long TaskSeq
    {
      get { return this._taskSeq; }
      set
      {
        if (this._taskSeq != value)
          SetProperty(ref this._taskSeq, value, "TaskSeq");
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
    public long? WoNo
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
