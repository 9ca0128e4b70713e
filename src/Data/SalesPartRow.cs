/*
 * Maps sales parts to a local table, unique per Contract and SalesPartNo, both Mandatory.
 * Properties use private backing fields and setters that call SetProperty only on a change.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using System.ComponentModel;
using Ifs.Uma.Utility;
namespace TimeTracker.Data
{
  [Table]
  [Index(Name = "ix_sales_part", Columns = "Contract, SalesPartNo", Unique = true)]
  public class SalesPartRow : RowBase
  {
    string _contract;
    string _description;
    string _gtin;
    /// <summary>
    /// Price is nullable, so a missing price is null and stays distinct from a price of 0.
    /// </summary>
    double? _price;
    string _salesPartNo;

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
    [Column(Storage = "_description", Mandatory = false)]
    public string Description
    {
      get { return this._description; }
      set
      {
        if (this._description != value)
          SetProperty(ref this._description, value, "Description");
      }
    }
    [Column(Storage = "_gtin", Mandatory = false)]
    public string Gtin
    {
      get { return this._gtin; }
      set
      {
        if (this._gtin != value)
          SetProperty(ref this._gtin, value, "Gtin");
      }
    }
    [Column(Storage = "_price", Mandatory = false)]
    public double? Price
    {
      get { return this._price; }
      set
      {
        // With nullable doubles, null versus 0 counts as a change and null versus null does not,
        // while NaN never equals itself, so assigning NaN always calls SetProperty.
        if (this._price != value)
          SetProperty(ref this._price, value, "Price");
      }
    }
    [Column(Storage = "_salesPartNo", Mandatory = true)]
    public string SalesPartNo
    {
      get { return this._salesPartNo; }
      set
      {
        if (this._salesPartNo != value)
          SetProperty(ref this._salesPartNo, value, "SalesPartNo");
      }
    }
  }
}
