/*
 * Maps wage codes to a local table keyed uniquely by CompanyId, WageClass and WageCode, the three
 * Mandatory columns. Each property wraps a private field, and setters pass the change to
 * SetProperty only when the value differs.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// WageCode alone is not unique: the same code may appear under different companies or wage
  /// classes, so lookups need all three key columns to find one row.
  /// </summary>
  [Table]
  [Index(Name = "ix_wage_code", Columns = "CompanyId, WageClass, WageCode", Unique = true)]
  public class WageCodeRow : RowBase
  {
    /// <summary>
    /// AllowManualResults is a string column, not a bool; its permitted values are not checked
    /// here.
    /// </summary>
    string _allowManualResults;
    string _companyId;
    /// <summary>
    /// DefWageGrp is a nullable WageGroup, so the column can hold null, and the setter treats null
    /// versus any value as a change.
    /// </summary>
    WageGroup? _defWageGrp;
    string _procStatus;
    string _wageClass;
    string _wageCode;
    string _wageName;
    /// <summary>
    /// WageTerminalCode is held as a nullable double rather than a string or integer, so values
    /// round-trip as floating-point numbers.
    /// </summary>
    double? _wageTerminalCode;

    [Column(Storage = "_allowManualResults", Mandatory = false)]
    public string AllowManualResults
    {
      get { return this._allowManualResults; }
      set
      {
        if (this._allowManualResults != value)
          SetProperty(ref this._allowManualResults, value, "AllowManualResults");
      }
    }
    [Column(Storage = "_companyId", Mandatory = true)]
    public string CompanyId
    {
      get { return this._companyId; }
      set
      {
        if (this._companyId != value)
          SetProperty(ref this._companyId, value, "CompanyId");
      }
    }
    [Column(Storage = "_defWageGrp", Mandatory = false)]
    public WageGroup? DefWageGrp
    {
      get { return this._defWageGrp; }
      set
      {
        if (this._defWageGrp != value)
          SetProperty(ref this._defWageGrp, value, "DefWageGrp");
      }
    }
    [Column(Storage = "_procStatus", Mandatory = false)]
    public string ProcStatus
    {
      get { return this._procStatus; }
      set
      {
        if (this._procStatus != value)
          SetProperty(ref this._procStatus, value, "ProcStatus");
      }
    }
    [Column(Storage = "_wageClass", Mandatory = true)]
    public string WageClass
    {
      get { return this._wageClass; }
      set
      {
        if (this._wageClass != value)
          SetProperty(ref this._wageClass, value, "WageClass");
      }
    }
    [Column(Storage = "_wageCode", Mandatory = true)]
    public string WageCode
    {
      get { return this._wageCode; }
      set
      {
        if (this._wageCode != value)
          SetProperty(ref this._wageCode, value, "WageCode");
      }
    }
    [Column(Storage = "_wageName", Mandatory = false)]
    public string WageName
    {
      get { return this._wageName; }
      set
      {
        if (this._wageName != value)
          SetProperty(ref this._wageName, value, "WageName");
      }
    }
    [Column(Storage = "_wageTerminalCode", Mandatory = false)]
    public double? WageTerminalCode
    {
      get { return this._wageTerminalCode; }
      set
      {
        if (this._wageTerminalCode != value)
          SetProperty(ref this._wageTerminalCode, value, "WageTerminalCode");
      }
    }
  }
}
