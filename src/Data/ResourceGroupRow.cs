/*
 * Maps resource group rows to a local table whose unique key spans seven columns. Five string key
 * columns are Mandatory, while the two sequence numbers are non-nullable longs that are not.
 * Setters follow the shared pattern of writing through SetProperty only on a real change.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  /// <summary>
  /// Because the sequence columns are plain long, an unset one holds 0; two rows with equal
  /// Company, Contract, EmpNo, PersonId and ResourceGroup and both sequences left at 0 share the
  /// same key and collide.
  /// </summary>
  [Table]
  [Index(Name = "ix_resource_group", Columns = "Company, Contract, EmpNo, PersonId, ResourceGroup, ResourceParentSeq, ResourceSeq", Unique = true)]
  public class ResourceGroupRow : RowBase
  {
    string _company;
    string _contract;
    string _empNo;
    /// <summary>
    /// IsPrimaryParentResource is stored as a string, not a bool, so callers must compare it
    /// against the string values the data holds.
    /// </summary>
    string _isPrimaryParentResource;
    string _orgCode;
    string _personId;
    string _resourceGroup;
    string _resourceGroupDescription;
    /// <summary>
    /// Unlike the nullable numeric columns in other rows, these cannot hold null, so an unset value
    /// and 0 cannot be told apart.
    /// </summary>
    long _resourceParentSeq;
    long _resourceSeq;

    [Column(Storage = "_company", Mandatory = true)]
    public string Company
    {
      get { return this._company; }
      set
      {
        if (this._company != value)
          SetProperty(ref this._company, value, "Company");
      }
    }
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
    [Column(Storage = "_empNo", Mandatory = true)]
    public string EmpNo
    {
      get { return this._empNo; }
      set
      {
        if (this._empNo != value)
          SetProperty(ref this._empNo, value, "EmpNo");
      }
    }
    [Column(Storage = "_isPrimaryParentResource", Mandatory = false)]
    public string IsPrimaryParentResource
    {
      get { return this._isPrimaryParentResource; }
      set
      {
        if (this._isPrimaryParentResource != value)
          SetProperty(ref this._isPrimaryParentResource, value, "IsPrimaryParentResource");
      }
    }
    [Column(Storage = "_orgCode", Mandatory = false)]
    public string OrgCode
    {
      get { return this._orgCode; }
      set
      {
        if (this._orgCode != value)
          SetProperty(ref this._orgCode, value, "OrgCode");
      }
    }
    [Column(Storage = "_personId", Mandatory = true)]
    public string PersonId
    {
      get { return this._personId; }
      set
      {
        if (this._personId != value)
          SetProperty(ref this._personId, value, "PersonId");
      }
    }
    [Column(Storage = "_resourceGroup", Mandatory = true)]
    public string ResourceGroup
    {
      get { return this._resourceGroup; }
      set
      {
        if (this._resourceGroup != value)
          SetProperty(ref this._resourceGroup, value, "ResourceGroup");
      }
    }
    /// <summary>
    /// ResourceGroupDescription sits outside the key, so changing it never affects uniqueness.
    /// </summary>
    [Column(Storage = "_resourceGroupDescription", Mandatory = false)]
    public string ResourceGroupDescription
    {
      get { return this._resourceGroupDescription; }
      set
      {
        if (this._resourceGroupDescription != value)
          SetProperty(ref this._resourceGroupDescription, value, "ResourceGroupDescription");
      }
    }
    [Column(Storage = "_resourceParentSeq", Mandatory = false)]
    public long ResourceParentSeq
    {
      get { return this._resourceParentSeq; }
      set
      {
        // Comparison of long values is exact, so setting the same number again skips SetProperty.
        if (this._resourceParentSeq != value)
          SetProperty(ref this._resourceParentSeq, value, "ResourceParentSeq");
      }
    }
    [Column(Storage = "_resourceSeq", Mandatory = false)]
    public long ResourceSeq
    {
      get { return this._resourceSeq; }
      set
      {
        if (this._resourceSeq != value)
          SetProperty(ref this._resourceSeq, value, "ResourceSeq");
      }
    }
  }
}
