/*
 * Maps work orders to a local table with WoNo as the sole unique key. Properties wrap private
 * fields, and setters call SetProperty only when the value changes.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// WoNo is a non-nullable long that is not Mandatory, so every row left unset holds 0 and a
  /// second such row violates the unique index.
  /// </summary>
  [Table]
  [Index(Name = "ix_work_order", Columns = "WoNo", Unique = true)]
  public class WorkOrderRow : RowBase
  {
    string _maintOrg;
    string _reportedBy;
    string _site;
    string _state;
    string _woDesc;
    long _woNo;

    [Column(Storage = "_maintOrg", Mandatory = false)]
    public string MaintOrg
    {
      get { return this._maintOrg; }
      set
      {
        if (this._maintOrg != value)
          SetProperty(ref this._maintOrg, value, "MaintOrg");
      }
    }
    [Column(Storage = "_reportedBy", Mandatory = false)]
    public string ReportedBy
    {
      get { return this._reportedBy; }
      set
      {
        if (this._reportedBy != value)
          SetProperty(ref this._reportedBy, value, "ReportedBy");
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
    /// <summary>
    /// State is free text here; this class enforces no allowed values or transitions.
    /// </summary>
    [Column(Storage = "_state", Mandatory = false)]
    public string State
    {
      get { return this._state; }
      set
      {
        if (this._state != value)
          SetProperty(ref this._state, value, "State");
      }
    }
    /// <summary>
    /// WoDesc also appears on plan line and task rows as separate columns, and nothing in this
    /// class propagates a change here to them.
    /// </summary>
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
