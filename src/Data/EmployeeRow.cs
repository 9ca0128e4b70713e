/*
 * Maps employee records to a local table, where the unique index allows one row per company and
 * employee number. Each property is a column stored in a private field, and each setter calls
 * SetProperty only when the new value differs, so assigning an equal value does nothing.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// A second row with the same CompanyId and EmpNo breaks the unique index; both key columns are
  /// marked Mandatory.
  /// </summary>
  [Table]
  [Index(Name = "ix_employee", Columns = "CompanyId, EmpNo", Unique = true)]
  public class EmployeeRow : RowBase
  {
    string _companyId;
    string _empNo;
    string _fname;
    string _internalDisplayName;
    string _lname;
    string _personId;
    string _timmanTimeBase;
    string _timmanTimeBaseDb;

    /// <summary>
    /// Storage names the backing field by string, so renaming a field means updating its Storage
    /// value to match.
    /// </summary>
    [Column(Storage = "_companyId", Mandatory = true)]
    public string CompanyId
    {
      get { return this._companyId; }
      set
      {
        // String inequality here is ordinal and case-sensitive, so changing only the letter case
        // still counts as a change.
        if (this._companyId != value)
          SetProperty(ref this._companyId, value, "CompanyId");
      }
    }

    [Column(Storage = "_empNo", Mandatory = true)]
    public string EmpNo
    {
      get { return this._empNo; }
      set
      {
        // The name passed to SetProperty is the property's own name; keep the two in step if the
        // property is renamed.
        if (this._empNo != value)
          SetProperty(ref this._empNo, value, "EmpNo");
      }
    }
    [Column(Storage = "_fname", Mandatory = false)]
    public string Fname
    {
      get { return this._fname; }
      set
      {
        if (this._fname != value)
          SetProperty(ref this._fname, value, "Fname");
      }
    }
    [Column(Storage = "_internalDisplayName", Mandatory = false)]
    public string InternalDisplayName
    {
      get { return this._internalDisplayName; }
      set
      {
        if (this._internalDisplayName != value)
          SetProperty(ref this._internalDisplayName, value, "InternalDisplayName");
      }
    }
    [Column(Storage = "_lname", Mandatory = false)]
    public string Lname
    {
      get { return this._lname; }
      set
      {
        if (this._lname != value)
          SetProperty(ref this._lname, value, "Lname");
      }
    }
    [Column(Storage = "_personId", Mandatory = false)]
    public string PersonId
    {
      get { return this._personId; }
      set
      {
        if (this._personId != value)
          SetProperty(ref this._personId, value, "PersonId");
      }
    }
    [Column(Storage = "_timmanTimeBase", Mandatory = false)]
    public string TimmanTimeBase
    {
      get { return this._timmanTimeBase; }
      set
      {
        if (this._timmanTimeBase != value)
          SetProperty(ref this._timmanTimeBase, value, "TimmanTimeBase");
      }
    }
    [Column(Storage = "_timmanTimeBaseDb", Mandatory = false)]
    public string TimmanTimeBaseDb
    {
      get { return this._timmanTimeBaseDb; }
      set
      {
        if (this._timmanTimeBaseDb != value)
          SetProperty(ref this._timmanTimeBaseDb, value, "TimmanTimeBaseDb");
      }
    }
  }
}
