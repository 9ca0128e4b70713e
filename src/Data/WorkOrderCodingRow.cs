/*
 * Holds one work order coding record as a table row: authorization, cost, quantity, task, resource
 * and sales part references. Each attribute is a column property backed by the private field named
 * in its Column Storage setting. Every setter compares the incoming value with the stored one and
 * calls SetProperty only when they differ. TransactionId alone identifies a row through a unique
 * index, and no column is flagged Mandatory. AccountDay turns TransactionDate into a calendar day,
 * and SyncState and SyncRow sit beside the columns as plain properties.
 */
using System;
using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Data.Indexes;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using TimeTracker.Core;

namespace TimeTracker.Data
{
   /// <summary>
   /// Only TransactionId is in the unique index, so Company, WoNo, task and resource references may
   /// repeat freely across rows as long as each row has its own TransactionId.
   /// </summary>
   [Index(Name="ix_work_order_coding", Unique=true, Columns="TransactionId")]
   [Table]
   public class WorkOrderCodingRow : RowBase,  IEditableData
   {  
        #region properties

         /// <summary>
         /// Authorization is stored as a name in AuthorizedBy and a nullable date in
         /// AuthorizedDate, each set on its own; nothing here keeps the two in step.
         /// </summary>
         private string _authorizedBy;    
   
         [Column(Storage="_authorizedBy")]
          public string AuthorizedBy
         {
            get { return _authorizedBy; }
            set 
				{ 
            // The inequality check skips SetProperty when an equal value is assigned. String !=
            // compares content, so a separate string with the same characters counts as unchanged,
            // and null assigned over null does nothing.
            if (_authorizedBy != value) 
            { 
               SetProperty(ref _authorizedBy, value);
            }
         }
		 }

         private DateTime? _authorizedDate;    
   
         [Column(Storage="_authorizedDate")]
          public DateTime? AuthorizedDate
         {
            get { return _authorizedDate; }
            set 
				{ 
            if (_authorizedDate != value) 
            { 
               SetProperty(ref _authorizedDate, value);
            }
         }
		 }

         private string _company;    
   
         [Column(Storage="_company")]
          public string Company
         {
            get { return _company; }
            set 
				{ 
            if (_company != value) 
            { 
               SetProperty(ref _company, value);
            }
         }
		 }

         private string _costCategoryId;    
   
         [Column(Storage="_costCategoryId")]
          public string CostCategoryId
         {
            get { return _costCategoryId; }
            set 
				{ 
            if (_costCategoryId != value) 
            { 
               SetProperty(ref _costCategoryId, value);
            }
         }
		 }

         private string _createdBy;    
   
         [Column(Storage="_createdBy")]
          public string CreatedBy
         {
            get { return _createdBy; }
            set 
				{ 
            if (_createdBy != value) 
            { 
               SetProperty(ref _createdBy, value);
            }
         }
		 }

         /// <summary>
         /// CreatedDate, like AuthorizedDate and TransactionDate, is nullable, so a row can be
         /// stored before any of these dates is known.
         /// </summary>
         private DateTime? _createdDate;    
   
         [Column(Storage="_createdDate")]
          public DateTime? CreatedDate
         {
            get { return _createdDate; }
            set 
				{ 
            if (_createdDate != value) 
            { 
               SetProperty(ref _createdDate, value);
            }
         }
		 }

		 /// <summary>
		 /// DemandType holds a JtTaskDemandType member or null, and its setter follows the same
		 /// change check as the other columns.
		 /// </summary>
		 private JtTaskDemandType? _demandType;
		 [Column(Storage = "_demandType")]
		 public JtTaskDemandType? DemandType
		 {
		 	get { return _demandType; }
		 	set
		 	{
		 		if (_demandType != value)
		 		{
		 			SetProperty(ref _demandType, value);
		 		}
		 	}
		 }

         private string _employeeId;    
   
         [Column(Storage="_employeeId")]
          public string EmployeeId
         {
            get { return _employeeId; }
            set 
				{ 
            if (_employeeId != value) 
            { 
               SetProperty(ref _employeeId, value);
            }
         }
		 }

         /// <summary>
         /// The sequence and line-number columns are nullable longs, so a row can exist with no
         /// task, resource, plan or execution reference set.
         /// </summary>
         private long? _executionInstanceSeq;    
   
         [Column(Storage="_executionInstanceSeq")]
          public long? ExecutionInstanceSeq
         {
            get { return _executionInstanceSeq; }
            set 
				{ 
            // For nullable values, != treats two nulls as equal and null against any value as
            // different, so clearing a set sequence to null still reaches SetProperty.
            if (_executionInstanceSeq != value) 
            { 
               SetProperty(ref _executionInstanceSeq, value);
            }
         }
		 }

         private string _objevents;    
   
         [Column(Storage="_objevents")]
          public string Objevents
         {
            get { return _objevents; }
            set 
				{ 
            if (_objevents != value) 
            { 
               SetProperty(ref _objevents, value);
            }
         }
		 }

         /// <summary>
         /// Objstate is a typed nullable state stored apart from the free-text State column and the
         /// Objevents text; the class keeps no link between the three, so each must be assigned on
         /// its own.
         /// </summary>
         private WorkOrderCodingStates? _objstate;    
   
         [Column(Storage="_objstate")]
          public WorkOrderCodingStates? Objstate
         {
            get { return _objstate; }
            set 
				{ 
            if (_objstate != value) 
            { 
               SetProperty(ref _objstate, value);
            }
         }
		 }
         
		 private JtTaskTransactionType? _orderNo;
		 [Column(Storage = "_orderNo")]
		 public JtTaskTransactionType? OrderNo
		 {
		 	get { return _orderNo; }
		 	set
		 	{
		 		if (_orderNo != value)
		 		{
		 			SetProperty(ref _orderNo, value);
		 		}
		 	}
		 }

		 private string _organizationId;
		 [Column(Storage = "_organizationId")]
		 public string OrganizationId
		 {
		 	get { return _organizationId; }
		 	set
		 	{
		 		if (_organizationId != value)
		 		{
		 			SetProperty(ref _organizationId, value);
		 		}
		 	}
		 }

         private string _organizationSite;    
   
         [Column(Storage="_organizationSite")]
          public string OrganizationSite
         {
            get { return _organizationSite; }
            set 
				{ 
            if (_organizationSite != value) 
            { 
               SetProperty(ref _organizationSite, value);
            }
         }
		 }

         /// <summary>
         /// OverheadCost, Quantity and TotalCost are independent nullable doubles; this class
         /// derives none of them from the others, so a change to Quantity leaves TotalCost as it
         /// was.
         /// </summary>
         private double? _overheadCost;    
   
         [Column(Storage="_overheadCost")]
          public double? OverheadCost
         {
            get { return _overheadCost; }
            set 
				{ 
            if (_overheadCost != value) 
            { 
               SetProperty(ref _overheadCost, value);
            }
         }
		 }

         private long? _planLineNo;    
   
         [Column(Storage="_planLineNo")]
          public long? PlanLineNo
         {
            get { return _planLineNo; }
            set 
				{ 
            if (_planLineNo != value) 
            { 
               SetProperty(ref _planLineNo, value);
            }
         }
		 }

         private double? _quantity;    
   
         [Column(Storage="_quantity")]
          public double? Quantity
         {
            get { return _quantity; }
            set 
				{ 
            if (_quantity != value) 
            { 
               SetProperty(ref _quantity, value);
            }
         }
		 }

         private string _reportComment;    
   
         [Column(Storage="_reportComment")]
          public string ReportComment
         {
            get { return _reportComment; }
            set 
				{ 
            if (_reportComment != value) 
            { 
               SetProperty(ref _reportComment, value);
            }
         }
		 }

         private string _resourceGroup;    
   
         [Column(Storage="_resourceGroup")]
          public string ResourceGroup
         {
            get { return _resourceGroup; }
            set 
				{ 
            if (_resourceGroup != value) 
            { 
               SetProperty(ref _resourceGroup, value);
            }
         }
		 }

		 private string _resourceGroupDesc;
		 [Column( Storage = "_resourceGroupDesc")]
		 public string ResourceGroupDesc
		 {
		 	get { return _resourceGroupDesc; }
		 	set
		 	{
		 		if (_resourceGroupDesc != value)
		 		{
		 			SetProperty(ref _resourceGroupDesc, value);
		 		}
		 	}
		 }

         private long? _resourceGroupSeq;    
   
         [Column(Storage="_resourceGroupSeq")]
          public long? ResourceGroupSeq
         {
            get { return _resourceGroupSeq; }
            set 
				{ 
            if (_resourceGroupSeq != value) 
            { 
               SetProperty(ref _resourceGroupSeq, value);
            }
         }
		 }

         private long? _resourceSeq;    
   
         [Column(Storage="_resourceSeq")]
          public long? ResourceSeq
         {
            get { return _resourceSeq; }
            set 
				{ 
            if (_resourceSeq != value) 
            { 
               SetProperty(ref _resourceSeq, value);
            }
         }
		 }

         private string _salesPartNo;    
   
         [Column(Storage="_salesPartNo")]
          public string SalesPartNo
         {
            get { return _salesPartNo; }
            set 
				{ 
            if (_salesPartNo != value) 
            { 
               SetProperty(ref _salesPartNo, value);
            }
         }
		 }

         private string _salesPartDesc;    
   
         [Column(Storage="_salesPartDesc")]
          public string SalesPartDesc
         {
            get { return _salesPartDesc; }
            set 
				{ 
            if (_salesPartDesc != value) 
            { 
               SetProperty(ref _salesPartDesc, value);
            }
         }
		 }

         private string _site;    
   
         [Column(Storage="_site")]
          public string Site
         {
            get { return _site; }
            set 
				{ 
            if (_site != value) 
            { 
               SetProperty(ref _site, value);
            }
         }
		 }
		 
         /// <summary>
         /// State is plain text with no parsing or check against Objstate in this class.
         /// </summary>
         private string _state;    
   
         [Column(Storage="_state")]
          public string State
         {
            get { return _state; }
            set 
				{ 
            if (_state != value) 
            { 
               SetProperty(ref _state, value);
            }
         }
		 }

         private string _taskDesc;    
   
         [Column(Storage="_taskDesc")]
          public string TaskDesc
         {
            get { return _taskDesc; }
            set 
				{ 
            if (_taskDesc != value) 
            { 
               SetProperty(ref _taskDesc, value);
            }
         }
		 }

         private long? _taskResourceSeq;    
   
         [Column(Storage="_taskResourceSeq")]
          public long? TaskResourceSeq
         {
            get { return _taskResourceSeq; }
            set 
				{ 
            if (_taskResourceSeq != value) 
            { 
               SetProperty(ref _taskResourceSeq, value);
            }
         }
		 }

         private long? _taskSeq;    
   
         [Column(Storage="_taskSeq")]
          public long? TaskSeq
         {
            get { return _taskSeq; }
            set 
				{ 
            if (_taskSeq != value) 
            { 
               SetProperty(ref _taskSeq, value);
            }
         }
		 }


         private string _timeTypeId;    
   
         [Column(Storage="_timeTypeId")]
          public string TimeTypeId
         {
            get { return _timeTypeId; }
            set 
				{ 
            if (_timeTypeId != value) 
            { 
               SetProperty(ref _timeTypeId, value);
            }
         }
		 }

         private double? _totalCost;    
   
         [Column(Storage="_totalCost")]
          public double? TotalCost
         {
            get { return _totalCost; }
            set 
				{ 
            if (_totalCost != value) 
            { 
               SetProperty(ref _totalCost, value);
            }
         }
		 }

         private DateTime? _transactionDate;    
   
         [Column(Storage="_transactionDate")]
          public DateTime? TransactionDate
         {
            get { return _transactionDate; }
            set 
				{ 
            if (_transactionDate != value) 
            { 
               SetProperty(ref _transactionDate, value);
            }
         }
		 }

         /// <summary>
         /// TransactionId is a non-nullable long without the Mandatory flag, so a row that never
         /// sets it holds 0. Because the unique index covers TransactionId alone, two rows both
         /// left at 0 collide.
         /// </summary>
         private long _transactionId;    
   
         [Column(Storage="_transactionId")]
         
         public long TransactionId
         {
            get { return _transactionId; }
            set 
				{ 
            if (_transactionId != value) 
            { 
               SetProperty(ref _transactionId, value);
            }
         }
		 }
         		 
		 private string _unitCode;
		 [Column(Storage = "_unitCode")]
		 public string UnitCode
		 {
		 	get { return _unitCode; }
		 	set
		 	{
		 		if (_unitCode != value)
		 		{
		 			SetProperty(ref _unitCode, value);
		 		}
		 	}
		 }

		 private string _woDesc;
		 [Column(Storage = "_woDesc")]
		 public string WoDesc
		 {
		 	get { return _woDesc; }
		 	set
		 	{
		 		if (_woDesc != value)
		 		{
		 			SetProperty(ref _woDesc, value);
		 		}
		 	}
		 }

         private long? _woNo;    
   
         [Column(Storage="_woNo")]
          public long? WoNo
         {
            get { return _woNo; }
            set 
				{ 
            if (_woNo != value) 
            { 
               SetProperty(ref _woNo, value);
            }
         }
		 }

      #endregion properties
      
      /// <summary>
      /// Strips the time of day from TransactionDate, so a transaction at 14:30 and another at
      /// 08:00 on the same day share one AccountDay at midnight. A null TransactionDate yields
      /// DateTime.MinValue, whose Date part is itself.
      /// </summary>
      public DateTime AccountDay { get { return TransactionDate.GetValueOrDefault().Date; } }
			   
	  /// <summary>
	  /// SyncState and SyncRow carry no Column attribute and skip the change check, so assigning
	  /// them never goes through SetProperty.
	  /// </summary>
	  public TimeTracker.Core.SynchronizationState SyncState { get; set; }

	  public Ifs.Uma.Data.Transitions.TransitionRow SyncRow { get; set; }
   }
}
