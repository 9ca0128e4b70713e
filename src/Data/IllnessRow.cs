/*
 * Maps illness records to a local table keyed uniquely by company and illness id. Columns follow
 * the same pattern as the other row classes: a private backing field per property and a setter
 * that skips SetProperty when the value is unchanged.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// CompanyId and IllnessId together must be unique, and they are the only two columns marked
  /// Mandatory here.
  /// </summary>
  [Table]
  [Index(Name = "ix_illness", Columns = "CompanyId, IllnessId", Unique = true)]
  public class IllnessRow : RowBase
  {
    string _absencePeriodType;
    string _companyId;
    string _defaultIllness;
    string _illnessId;
    string _name;

    [Column(Storage = "_absencePeriodType", Mandatory = false)]
    public string AbsencePeriodType
    {
      get { return this._absencePeriodType; }
      set
      {
        if (this._absencePeriodType != value)
          SetProperty(ref this._absencePeriodType, value, "AbsencePeriodType");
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
    /// <summary>
    /// DefaultIllness is a plain string column; nothing in this class restricts its values or
    /// limits it to one row per company.
    /// </summary>
    [Column(Storage = "_defaultIllness", Mandatory = false)]
    public string DefaultIllness
    {
      get { return this._defaultIllness; }
      set
      {
        if (this._defaultIllness != value)
          SetProperty(ref this._defaultIllness, value, "DefaultIllness");
      }
    }
    [Column(Storage = "_illnessId", Mandatory = true)]
    public string IllnessId
    {
      get { return this._illnessId; }
      set
      {
        if (this._illnessId != value)
          SetProperty(ref this._illnessId, value, "IllnessId");
      }
    }
    [Column(Storage = "_name", Mandatory = false)]
    public string Name
    {
      get { return this._name; }
      set
      {
        if (this._name != value)
          SetProperty(ref this._name, value, "Name");
      }
    }
  }
}
