/*
 * Holds one holiday or absence request as a table row. Each attribute is a column property backed
 * by the private field named in its Column Storage setting. Every setter compares the incoming
 * value with the stored one and calls SetProperty only when they differ. A request is identified
 * by CompanyId, EmpNo and RequestId together: the unique index covers those three columns and
 * Equals compares exactly them. AccountDay and AbsenceState are read-only values worked out from
 * RegistrationDate and State on each read, while SyncState and SyncRow sit beside the columns as
 * plain properties.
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
   /// The index makes the CompanyId, EmpNo, RequestId triple unique, so two rows may share a
   /// company and employee only if their RequestId values differ; a second row with all three equal
   /// collides with the first.
   /// </summary>
   [Index(Name="ix_holiday_request", Unique=true, Columns="CompanyId, EmpNo, RequestId")]
   [Table]
   public class HolidayRequestRow : RowBase,  IEditableData
   {  
        #region properties

         private string _companyId;    
   
         /// <summary>
         /// CompanyId and EmpNo are the only columns flagged Mandatory; every other column,
         /// RequestId included, carries no such flag.
         /// </summary>
         [Column(Storage="_companyId", Mandatory=true)]
          public string CompanyId
         {
            get { return _companyId; }
            set 
				{ 
            // The inequality check skips SetProperty when the same value is assigned again. String
            // != compares content, so an equal but separate string instance counts as unchanged,
            // and assigning null to an already null field also does nothing.
            if (_companyId != value) 
            { 
               SetProperty(ref _companyId, value);
            }
         }
		 }

         private string _empNo;    
   
         [Column(Storage="_empNo", Mandatory=true)]
          public string EmpNo
         {
            get { return _empNo; }
            set 
				{ 
            if (_empNo != value) 
            { 
               SetProperty(ref _empNo, value);
            }
         }
		 }

         /// <summary>
         /// RequestId is a non-nullable long without the Mandatory flag, so a row that never sets
         /// it holds 0 and still takes part in the unique index with that value; two such rows for
         /// the same company and employee would clash.
         /// </summary>
         private long _requestId;    
   
         [Column(Storage="_requestId")]
         
         public long RequestId
         {
            get { return _requestId; }
            set 
				{ 
            if (_requestId != value) 
            { 
               SetProperty(ref _requestId, value);
            }
         }
		 }
		 
		 
         private string _absenceDescription;    
   
         [Column(Storage="_absenceDescription")]
          public string AbsenceDescription
         {
            get { return _absenceDescription; }
            set 
				{ 
            if (_absenceDescription != value) 
            { 
               SetProperty(ref _absenceDescription, value);
            }
         }
		 }

         private string _absenceTypeId;    
   
         [Column(Storage="_absenceTypeId")]
          public string AbsenceTypeId
         {
            get { return _absenceTypeId; }
            set 
				{ 
            if (_absenceTypeId != value) 
            { 
               SetProperty(ref _absenceTypeId, value);
            }
         }
		 }

         private string _absenceTypeName;    
   
         [Column(Storage="_absenceTypeName")]
          public string AbsenceTypeName
         {
            get { return _absenceTypeName; }
            set 
				{ 
            if (_absenceTypeName != value) 
            { 
               SetProperty(ref _absenceTypeName, value);
            }
         }
		 }

         /// <summary>
         /// DateFrom and DateTo are nullable, so a request may be stored with either end of its
         /// range left unset.
         /// </summary>
         private DateTime? _dateFrom;    
   
         [Column(Storage="_dateFrom")]
          public DateTime? DateFrom
         {
            get { return _dateFrom; }
            set 
				{ 
            // For nullable values, != treats two nulls as equal and a null against any value as
            // different, so clearing a set date to null still reaches SetProperty, while
            // re-assigning null to an unset date does not.
            if (_dateFrom != value) 
            { 
               SetProperty(ref _dateFrom, value);
            }
         }
		 }

         private DateTime? _dateTo;    
   
         [Column(Storage="_dateTo")]
          public DateTime? DateTo
         {
            get { return _dateTo; }
            set 
				{ 
            if (_dateTo != value) 
            { 
               SetProperty(ref _dateTo, value);
            }
         }
		 }

         private string _dayEnd;    
   
         [Column(Storage="_dayEnd")]
          public string DayEnd
         {
            get { return _dayEnd; }
            set 
				{ 
            if (_dayEnd != value) 
            { 
               SetProperty(ref _dayEnd, value);
            }
         }
		 }

         private string _dayStart;    
   
         [Column(Storage="_dayStart")]
          public string DayStart
         {
            get { return _dayStart; }
            set 
				{ 
            if (_dayStart != value) 
            { 
               SetProperty(ref _dayStart, value);
            }
         }
		 }

         private string _dependentId;    
   
         [Column(Storage="_dependentId")]
          public string DependentId
         {
            get { return _dependentId; }
            set 
				{ 
            if (_dependentId != value) 
            { 
               SetProperty(ref _dependentId, value);
            }
         }
		 }

         private string _dependentName;    
   
         [Column(Storage="_dependentName")]
          public string DependentName
         {
            get { return _dependentName; }
            set 
				{ 
            if (_dependentName != value) 
            { 
               SetProperty(ref _dependentName, value);
            }
         }
		 }

         /// <summary>
         /// Duration is kept as text next to DurationType, while the numeric amounts live
         /// separately in Hours and TotalHours.
         /// </summary>
         private string _duration;    
   
         [Column(Storage="_duration")]
          public string Duration
         {
            get { return _duration; }
            set 
				{ 
            if (_duration != value) 
            { 
               SetProperty(ref _duration, value);
            }
         }
		 }

         private string _durationType;    
   
         [Column(Storage="_durationType")]
          public string DurationType
         {
            get { return _durationType; }
            set 
				{ 
            if (_durationType != value) 
            { 
               SetProperty(ref _durationType, value);
            }
         }
		 }

         private string _halfDayFrom;    
   
         [Column(Storage="_halfDayFrom")]
          public string HalfDayFrom
         {
            get { return _halfDayFrom; }
            set 
				{ 
            if (_halfDayFrom != value) 
            { 
               SetProperty(ref _halfDayFrom, value);
            }
         }
		 }

         private string _halfDayTo;    
   
         [Column(Storage="_halfDayTo")]
          public string HalfDayTo
         {
            get { return _halfDayTo; }
            set 
				{ 
            if (_halfDayTo != value) 
            { 
               SetProperty(ref _halfDayTo, value);
            }
         }
		 }

         /// <summary>
         /// Hours and TotalHours are independent nullable doubles; nothing in this class computes
         /// one from the other or from the date range, so each must be assigned on its own.
         /// </summary>
         private double? _hours;    
   
         [Column(Storage="_hours")]
          public double? Hours
         {
            get { return _hours; }
            set 
				{ 
            if (_hours != value) 
            { 
               SetProperty(ref _hours, value);
            }
         }
		 }

         private string _illnessDescription;    
   
         [Column(Storage="_illnessDescription")]
          public string IllnessDescription
         {
            get { return _illnessDescription; }
            set 
				{ 
            if (_illnessDescription != value) 
            { 
               SetProperty(ref _illnessDescription, value);
            }
         }
		 }

         private string _illnessId;    
   
         [Column(Storage="_illnessId")]
          public string IllnessId
         {
            get { return _illnessId; }
            set 
				{ 
            if (_illnessId != value) 
            { 
               SetProperty(ref _illnessId, value);
            }
         }
		 }

         /// <summary>
         /// Objstate is a typed nullable state kept in its own column, separate from the free-text
         /// State column further down. The two are stored independently, and AbsenceState reads
         /// only State, never Objstate.
         /// </summary>
         private HolidayRequestStates? _objstate;    
   
         [Column(Storage="_objstate")]
          public HolidayRequestStates? Objstate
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
         
         private string _onDemandAbsenceTypeId;    
   
         [Column(Storage="_onDemandAbsenceTypeId")]
          public string OnDemandAbsenceTypeId
         {
            get { return _onDemandAbsenceTypeId; }
            set 
				{ 
            if (_onDemandAbsenceTypeId != value) 
            { 
               SetProperty(ref _onDemandAbsenceTypeId, value);
            }
         }
		 }

         private string _planId;    
   
         [Column(Storage="_planId")]
          public string PlanId
         {
            get { return _planId; }
            set 
				{ 
            if (_planId != value) 
            { 
               SetProperty(ref _planId, value);
            }
         }
		 }

         private DateTime? _registrationDate;    
   
         [Column(Storage="_registrationDate")]
          public DateTime? RegistrationDate
         {
            get { return _registrationDate; }
            set 
				{ 
            if (_registrationDate != value) 
            { 
               SetProperty(ref _registrationDate, value);
            }
         }
		 }

         private string _rejectionDescription;    
   
         [Column(Storage="_rejectionDescription")]
          public string RejectionDescription
         {
            get { return _rejectionDescription; }
            set 
				{ 
            if (_rejectionDescription != value) 
            { 
               SetProperty(ref _rejectionDescription, value);
            }
         }
		 }

         private string _rejectionReason;    
   
         [Column(Storage="_rejectionReason")]
          public string RejectionReason
         {
            get { return _rejectionReason; }
            set 
				{ 
            if (_rejectionReason != value) 
            { 
               SetProperty(ref _rejectionReason, value);
            }
         }
		 }

         /// <summary>
         /// State is the text that AbsenceState parses, so it has to spell an AbsenceStates member
         /// name exactly, with matching case, for the parse to succeed.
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
         
         private string _substitution;    
   
         [Column(Storage="_substitution")]
          public string Substitution
         {
            get { return _substitution; }
            set 
				{ 
            if (_substitution != value) 
            { 
               SetProperty(ref _substitution, value);
            }
         }
		 }

         private DateTime? _timeFrom;    
   
         [Column(Storage="_timeFrom")]
          public DateTime? TimeFrom
         {
            get { return _timeFrom; }
            set 
				{ 
            if (_timeFrom != value) 
            { 
               SetProperty(ref _timeFrom, value);
            }
         }
		 }

         private DateTime? _timeTo;    
   
         [Column(Storage="_timeTo")]
          public DateTime? TimeTo
         {
            get { return _timeTo; }
            set 
				{ 
            if (_timeTo != value) 
            { 
               SetProperty(ref _timeTo, value);
            }
         }
		 }

         private double? _totalHours;    
   
         [Column(Storage="_totalHours")]
          public double? TotalHours
         {
            get { return _totalHours; }
            set 
				{ 
            if (_totalHours != value) 
            { 
               SetProperty(ref _totalHours, value);
            }
         }
		 }



      #endregion properties
      
	  /// <summary>
	  /// Returns RegistrationDate with its time of day kept; when RegistrationDate is null,
	  /// GetValueOrDefault yields the default DateTime, which is DateTime.MinValue.
	  /// </summary>
	  public DateTime AccountDay { get { return RegistrationDate.GetValueOrDefault();  } }
	  
	  /// <summary>
	  /// Compares only the three columns that make up the unique index and returns false for a null
	  /// argument. Two rows loaded separately for the same request therefore compare equal even
	  /// when their descriptions, dates or states differ.
	  /// </summary>
	  public bool Equals(HolidayRequestRow other)
	  {
		  return other != null 
			  && this.CompanyId == other.CompanyId 
			  && this.EmpNo == other.EmpNo 
			  && this.RequestId == other.RequestId;
	  }
	  
	  /// <summary>
	  /// Parses State into AbsenceStates afresh on every read, so a change to State shows up here
	  /// at once. Enum.TryParse with this overload is case-sensitive and also accepts numeric text,
	  /// so "2" converts to the member with that underlying value.
	  /// </summary>
	  public AbsenceStates AbsenceState
	  {
	  	get 
	  	{
	  		AbsenceStates result = AbsenceStates.SyncRequired;
	  		Enum.TryParse(this.State, out result);
	  		return result;
	  	}
	  }
			   
	/// <summary>
	/// SyncState and SyncRow carry no Column attribute and skip the change check, so assigning them
	/// never goes through SetProperty.
	/// </summary>
	public TimeTracker.Core.SynchronizationState SyncState { get; set; }

	public TransitionRow SyncRow { get; set; }
   }
}
