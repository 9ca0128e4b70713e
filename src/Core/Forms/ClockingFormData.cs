/*
 * Backs one time-clocking form that records a clock-in, a clock-out, a lunch break or an absence,
 * or edits an existing diary clocking row. The constructor builds the fields, but LoadAsync must
 * run before the form is used, because most later steps read the stored ClockingParameters.
 * Loading picks or creates a row, makes it ClockResult (attached to the update handler), prefills
 * the form's own properties and shows the fields the clocking type needs. Field edits are copied
 * into the row as they happen. On save, validation and the write step both branch on the same
 * clocking type, submit through the update handler, mark the day changed and flag that date's
 * schedule data for sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.Controls.CalendarControl;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Services;
using TimeTracker.Localisation;
using TimeTracker.Core.Parameters;
using TimeTracker.Data;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Data;
using Ifs.Uma.Framework.UI;
using TimeTracker.Core.Interfaces;

namespace TimeTracker.Core.Forms
{
    public class ClockingFormData : FormData, IDisposable
    {
        /// <summary>
        /// A reduced choice of time classes for the in and out fields. Values are cast straight to
        /// TimePersClass, and an enum-to-enum cast goes by number, so each value here must equal
        /// the TimePersClass value it stands for.
        /// </summary>
        public enum SubsetClockClass
        {
            Normal = 0,
            OvertimeCash = 1,
            OvertimeComp = 4,
            Switch = 5,
        }

        /// <summary>
        /// Raised at the end of a successful OnDeleteAsync, after the row is gone and the sync flag
        /// is set.
        /// </summary>
        public EventHandler OnAfterDelete;

        private readonly IUiController _uiController;
        private readonly IDataHandler _data;
        private readonly IUpdateHandler _updateHandler;
        private readonly IDialogService _dialogService;
        private ILookupService _lookupService;
        private IAppsDataContextProvider _db;

        /// <summary>
        /// Set by InitializeData when the data handler returns a row matching the loaded clocking's
        /// keys, and cleared on every load.
        /// </summary>
        private bool _syncMismatch;
        private Field _inTimeField;
        private Field _outTimeField;
        private Field _inClassField;
        private Field _outClassField;
        private Field _inSubsetClassField;
        private Field _outSubsetClassField;
        private Field _wageGroupField;
        private Field _wageCodeField;
        private Field _wageNameField;
        private LookupField _wageCodeLookupField;
        private Field _notesField;

        /// <summary>
        /// Null until LoadAsync runs. Nearly every property and method below dereferences it.
        /// </summary>
        private ClockingParameters _parameters;
        private const string FormName = "Clocking";
        private HeaderField _header;

        public ClockingFormData(IDataHandler data, IUiController uiController,
            IUpdateHandler updateHandler, IDialogService dialogService, ILookupService lookupService, IAppsDataContextProvider db)
        {
            _data = data;
            _uiController = uiController;
            _updateHandler = updateHandler;
            _dialogService = dialogService;
            _lookupService = lookupService;
            _db = db;

            SetupForm();
        }

        /// <summary>
        /// The schedule-derived properties share one rule: with no daily schedule info they fall
        /// back to the current clock time. With schedule info but no value, GetValueOrDefault
        /// yields DateTime.MinValue rather than now.
        /// </summary>
        private DateTime ScheduleInTime
        {
            get
            {
                if (_parameters.Single.EmpDailyScheduleInfo == null)
                {
                    return DateTime.Now;
                }
                return _parameters.Single.EmpDailyScheduleInfo.InNormal.GetValueOrDefault();
            }
        }
        private DateTime ScheduleOutTime
        {
            get
            {
                if (_parameters.Single.EmpDailyScheduleInfo == null)
                {
                    return DateTime.Now;
                }
                return _parameters.Single.EmpDailyScheduleInfo.OutNormal.GetValueOrDefault();
            }
        }
        /// <summary>
        /// The presence times read ScheduleStart and ScheduleEnd rather than Single. For a range
        /// this spans from the first day's scheduled start to the last day's scheduled end.
        /// </summary>
        private DateTime PresenceScheduleInTime
        {
            get
            {
                if (_parameters.ScheduleStart.EmpDailyScheduleInfo == null)
                {
                    return DateTime.Now;
                }
                return _parameters.ScheduleStart.EmpDailyScheduleInfo.InNormal.GetValueOrDefault();
            }
        }
        private DateTime PresenceScheduleOutTime
        {
            get
            {
                if (_parameters.ScheduleEnd.EmpDailyScheduleInfo == null)
                {
                    return DateTime.Now;
                }
                return _parameters.ScheduleEnd.EmpDailyScheduleInfo.OutNormal.GetValueOrDefault();
            }
        }
        /// <summary>
        /// The lunch start comes from the schedule's out-to-lunch time and the lunch end from its
        /// back-from-lunch time. For example, OutLunchNormal 12:00 and InLunchNormal 12:45 prefill
        /// the form with 12:00 as start and 12:45 as end.
        /// </summary>
        private DateTime ScheduleLunchStartTime
        {
            get
            {
                if (_parameters.Single.EmpDailyScheduleInfo == null)
                {
                    return DateTime.Now;
                }
                return _parameters.Single.EmpDailyScheduleInfo.OutLunchNormal.GetValueOrDefault();
            }
        }
        private DateTime ScheduleLunchEndTime
        {
            get
            {
                if (_parameters.Single.EmpDailyScheduleInfo == null)
                {
                    return DateTime.Now;
                }
                return _parameters.Single.EmpDailyScheduleInfo.InLunchNormal.GetValueOrDefault();
            }
        }

        /// <summary>
        /// False in Add and ReadOnly states and for any transition edit, so only an existing row
        /// that the user may edit can be deleted.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return Form.EditState == FieldEditState.Edit && !_parameters.IsTransitionEdit;
            }
        }

        private TimePersDiaryClockingRow _clockResult;
        /// <summary>
        /// Swapping the row moves update tracking and change listening together. The old row is
        /// detached from the update handler and unsubscribed before the new one is attached, so
        /// only the current row is submitted. Any property change on the attached row marks the
        /// form changed. Setting null, as Dispose does, only detaches.
        /// </summary>
        public TimePersDiaryClockingRow ClockResult
        {
            get
            {
                return _clockResult;
            }

            set
            {
                if (_clockResult != value)
                {
                    if (ClockResult != null)
                    {
                        _updateHandler.Detach(ClockResult);
                        ClockResult.PropertyChanged -= Result_PropertyChanged;
                    }

                    _clockResult = value;

                    if (ClockResult != null)
                    {
                        _updateHandler.Attach(ClockResult);
                        ClockResult.PropertyChanged += Result_PropertyChanged;
                    }

                    OnPropertyChanged(() => this.ClockResult);
                }
            }
        }

        private TimeRegNotesRow _timeRegNote;
        /// <summary>
        /// Follows the same attach and detach pattern as ClockResult and shares its change handler.
        /// Attaching a note row here is what makes the next SubmitChangesAsync write it.
        /// </summary>
        private TimeRegNotesRow TimeRegNote
        {
            get
            {
                return _timeRegNote;
            }

            set
            {
                if (_timeRegNote != value)
                {
                    if (TimeRegNote != null)
                    {
                        _updateHandler.Detach(TimeRegNote);
                        TimeRegNote.PropertyChanged -= Result_PropertyChanged;
                    }

                    _timeRegNote = value;

                    if (TimeRegNote != null)
                    {
                        _updateHandler.Attach(TimeRegNote);
                        TimeRegNote.PropertyChanged += Result_PropertyChanged;
                    }

                    OnPropertyChanged(() => this.TimeRegNote);
                }
            }
        }

        /// <summary>
        /// Feeds the wage code lookup field with the entry from the day's wage code list whose code
        /// matches the current row.
        /// </summary>
        private WageCodeSummary WageCodeLookup
        {
            get
            {
                if (ClockResult != null)
                {
                    return new WageCodeSummary(
                        _parameters.Single.WageCodes.FirstOrDefault(
                            i => i.WageCode == this.ClockResult.WageCode));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// These form properties are what the fields bind to. Each setter raises a change only when
        /// the value differs, and the ValueChanged hooks copy the new values into ClockResult.
        /// </summary>
        private DateTime? _inTime = null;
        public DateTime? InTime
        {
            get
            {
                return _inTime;
            }

            set
            {
                if (_inTime != value)
                {
                    _inTime = value;

                    OnPropertyChanged(() => this.InTime);
                }
            }
        }

        private SubsetClockClass? _inSubsetClass = null;
        public SubsetClockClass? InSubsetClass
        {
            get
            {
                return _inSubsetClass;
            }

            set
            {
                if (_inSubsetClass != value)
                {
                    _inSubsetClass = value;

                    OnPropertyChanged(() => this.InSubsetClass);
                }
            }
        }

        private TimePersClass? _inClass = null;
        public TimePersClass? InClass
        {
            get
            {
                return _inClass;
            }

            set
            {
                if (_inClass != value)
                {
                    _inClass = value;

                    OnPropertyChanged(() => this.InClass);
                }
            }
        }

        private DateTime? _outTime = null;
        public DateTime? OutTime
        {
            get
            {
                return _outTime;
            }

            set
            {
                if (_outTime != value)
                {
                    _outTime = value;

                    OnPropertyChanged(() => this.OutTime);
                }
            }
        }


        private TimePersClass? _outClass = null;
        public TimePersClass? OutClass
        {
            get
            {
                return _outClass;
            }

            set
            {
                if (_outClass != value)
                {
                    _outClass = value;

                    OnPropertyChanged(() => this.OutClass);
                }
            }
        }

        private SubsetClockClass? _outSubsetClass = null;
        public SubsetClockClass? OutSubsetClass
        {
            get
            {
                return _outSubsetClass;
            }

            set
            {
                if (_outSubsetClass != value)
                {
                    _outSubsetClass = value;

                    OnPropertyChanged(() => this.OutSubsetClass);
                }
            }
        }

        private WageGroup? _wageGroup = null;
        public WageGroup? WageGroup
        {
            get
            {
                return _wageGroup;
            }

            set
            {
                if (_wageGroup != value)
                {
                    _wageGroup = value;

                    OnPropertyChanged(() => this.WageGroup);
                }
            }
        }

        private string _wageCode = null;
        public string WageCode
        {
            get
            {
                return _wageCode;
            }

            set
            {
                if (_wageCode != value)
                {
                    _wageCode = value;

                    OnPropertyChanged(() => this.WageCode);
                }
            }
        }

        private string _wageName = null;
        public string WageName
        {
            get
            {
                return _wageName;
            }

            set
            {
                if (_wageName != value)
                {
                    _wageName = value;

                    OnPropertyChanged(() => this.WageName);
                }
            }
        }

        private string _note;
        public string Note
        {
            get
            {
                return _note;
            }

            set
            {
                if (_note != value)
                {
                    _note = value;

                    OnPropertyChanged(() => this.Note);
                }
            }
        }

        #region Validation

        /// <summary>
        /// A point check. It is true when some other row's interval contains the time, with both
        /// ends inclusive. An open row with no OutTime never matches, because a lifted comparison
        /// against null is false.
        /// </summary>
        private bool CheckIntervalOverlap(DateTime time)
        {
            return CheckIntervalOverlap(time, null);
        }

        /// <summary>
        /// Passing null as excludeRow removes nothing for an ordinary Equals. Passing the row being
        /// edited keeps it from clashing with itself.
        /// </summary>
        private bool CheckIntervalOverlap(DateTime time, TimePersDiaryClockingRow excludeRow)
        {
            return GetOtherRows(excludeRow).HasAny(i => (i.InTime <= time) && (i.OutTime >= time));
        }

        private bool CheckIntervalOverlap(DateTime low, DateTime high)
        {
            return CheckIntervalOverlap(low, high, null);
        }

        /// <summary>
        /// A range check that counts rows partly or wholly inside the interval, as laid out in
        /// GetOtherRowsInRange.
        /// </summary>
        private bool CheckIntervalOverlap(DateTime low, DateTime high, TimePersDiaryClockingRow excludeRow)
        {
            return GetOtherRowsInRange(low, high, excludeRow).HasAny();
        }

        /// <summary>
        /// Compares calendar dates only, so a time later today passes. The in time is checked
        /// first, and on failure only the in field is marked.
        /// </summary>
        private bool CheckNotInFuture()
        {
            if (this.InTime.HasValue)
            {
                if (this.InTime.Value.Date > DateTime.Now.Date)
                {
                    Form.SetFieldInvalid(_inTimeField, Resources.ValidationDateInFuture, _inTimeField.Name);
                    return false;
                }
            }
            if (this.OutTime.HasValue)
            {
                if (this.OutTime.Value.Date > DateTime.Now.Date)
                {
                    Form.SetFieldInvalid(_outTimeField, Resources.ValidationDateInFuture, _outTimeField.Name);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An open row with no OutTime can still match through its InTime. With the range
        /// 09:00–11:00, a row clocked in at 10:00 and never out is counted.
        /// </summary>
        private IEnumerable<TimePersDiaryClockingRow> GetOtherRowsInRange(DateTime low, DateTime high, TimePersDiaryClockingRow excludeRow)
        {
            // Half-open on each side: a row that starts exactly at high, or ends exactly at low,
            // is not counted, so back-to-back intervals such as 08:00–12:00 and 12:00–13:00 are
            // allowed. A row lying wholly around [low, high] is counted too.
            return GetOtherRows(excludeRow).Where(i =>
                        ((i.InTime >= low && i.InTime < high))
                        || ((i.OutTime > low && i.OutTime <= high))
                        || ((i.InTime <= low && i.OutTime >= high)));
        }

        /// <summary>
        /// The rows come from the current day only, and the result is null when that day has no row
        /// list.
        /// </summary>
        private IEnumerable<TimePersDiaryClockingRow> GetOtherRows(TimePersDiaryClockingRow excludeRow)
        {
            if (_parameters.Single.TimePersDiaryClockingRows == null)
            {
                return null;
            }

            return _parameters.Single.TimePersDiaryClockingRows.Where(i => !i.Equals(excludeRow));
        }

        #endregion

        private void Result_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            HasChanges = true;
        }


        /// <summary>
        /// Clears old marks first. Because of the short-circuit, the type-specific checks run only
        /// after every required field has a value.
        /// </summary>
        protected override bool OnValidate()
        {
            Form.ClearValidation();

            return Form.ValidateRequiredFields(false) && Validate();
        }

        /// <summary>
        /// Edit and any unlisted clocking type fall through to ValidateEdit.
        /// </summary>
        private bool Validate()
        {
            switch (_parameters.Type)
            {
                case ClockingParameters.ClockingType.In:
                    return ValidateIn();

                case ClockingParameters.ClockingType.Out:
                    return ValidateOut();

                case ClockingParameters.ClockingType.Lunch:
                    return ValidateLunch();

                case ClockingParameters.ClockingType.Absence:
                    return ValidateAbsence();

                default:
                    return ValidateEdit();
            }
        }        

        /// <summary>
        /// No row is excluded, so the new in time must not fall inside any of the day's closed
        /// intervals.
        /// </summary>
        private bool ValidateIn()
        {
            if (CheckIntervalOverlap(InTime.Value))
            {
                Form.SetFieldInvalid(_inTimeField, Resources.ValidateOverlapWithOtherIntervals, _inTimeField.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A clock-out closes the day's open clocking, so one must exist and the out time must be
        /// strictly after its in time. If the open row has no InTime, the comparison is against
        /// DateTime.MinValue and passes.
        /// </summary>
        private bool ValidateOut()
        {
            if (!_parameters.Single.HasOpenDiaryClocking)
            {
                Form.SetFieldInvalid(_outTimeField, Resources.DataValidationMissingClocking, _outTimeField.Name);
                return false;
            }

            if (OutTime <= _parameters.Single.OpenDiaryClocking.InTime.GetValueOrDefault())
            {
                Form.SetFieldInvalid(_outTimeField, Resources.ValidationInDateBeforeStart, _outTimeField.Name);
                return false;
            }

            if (CheckIntervalOverlap(OutTime.Value))
            {
                Form.SetFieldInvalid(_outTimeField, Resources.ValidateOverlapWithOtherIntervals, _outTimeField.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lunch closes the open clocking at the lunch start, so that start (InTime) must be
        /// strictly after the open row's in time.
        /// </summary>
        private bool ValidateLunch()
        {
            if (!_parameters.Single.HasOpenDiaryClocking)
            {
                Form.SetFieldInvalid(_outTimeField, Resources.DataValidationMissingClocking, _outTimeField.Name);
                return false;
            }

            if (InTime <= _parameters.Single.OpenDiaryClocking.InTime.GetValueOrDefault())
            {
                Form.SetFieldInvalid(_inTimeField, Resources.ValidationInDateBeforeStart, _inTimeField.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Equal start and end pass. Both fields are marked so the user sees which pair clashes.
        /// </summary>
        private bool ValidateAbsence()
        {
            if (InTime.Value > OutTime.Value)
            {
                Form.SetFieldInvalid(_inTimeField, Resources.ValidationInDateBeforeStart, _inTimeField.Name);
                Form.SetFieldInvalid(_outTimeField, Resources.ValidationInDateBeforeStart, _outTimeField.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The class checks read ClockResult, whose classes the field hooks keep current, while the
        /// time checks read the form properties. The checks run in order and stop at the first
        /// failure: absence pairing both ways, out after in, overlap, then out time and out class
        /// required together.
        /// </summary>
        private bool ValidateEdit()
        {
            if (ClockResult.OutPersClass.HasValue && ClockResult.InPersClass == TimePersClass.Absence)
            {
                if (ClockResult.OutPersClass != TimePersClass.Absence)
                {
                    Form.SetFieldInvalid(_outClassField, Resources.ValidationIntervalMustBeAbsence, _outClassField.Name);
                    return false;
                }
            }

            if (OutTime.HasValue && ClockResult.OutPersClass == TimePersClass.Absence)
            {
                if (ClockResult.InPersClass != TimePersClass.Absence)
                {
                    Form.SetFieldInvalid(_inClassField, Resources.ValidationIntervalMustBeAbsence, _inClassField.Name);
                    return false;
                }
            }

            if (OutTime.HasValue)
            {
                if (OutTime.Value <= InTime.Value)
                {
                    Form.SetFieldInvalid(_outTimeField, Resources.ValidationInDateBeforeStart, _outTimeField.Name);
                    return false;
                }
            }

            // The range check decides failure, and the point checks only choose which fields to
            // mark. A row lying wholly inside the edited interval fails the range check while
            // marking neither field.
            if (OutTime.HasValue)
            {
                if (CheckIntervalOverlap(InTime.Value, OutTime.Value, ClockResult))
                {
                    if (CheckIntervalOverlap(InTime.Value, ClockResult)) Form.SetFieldInvalid(_inTimeField, Resources.ValidateOverlapWithOtherIntervals, _inTimeField.Name);
                    if (CheckIntervalOverlap(OutTime.Value, ClockResult)) Form.SetFieldInvalid(_outTimeField, Resources.ValidateOverlapWithOtherIntervals, _outTimeField.Name);
                    return false;
                }
            }

            if (OutTime.HasValue)
            {
                if (!OutClass.HasValue)
                {
                    Form.SetFieldInvalid(_outClassField, Resources.ValidationRequired, _outClassField.Name);
                    return false;
                }
            }

            if (OutClass.HasValue)
            {
                if (!OutTime.HasValue)
                {
                    Form.SetFieldInvalid(_outTimeField, Resources.ValidationRequired, _outTimeField.Name);
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// The order matters: the row is written first, so the sync flag reads the saved row's
        /// AccountDate. A transition edit also asks the parent to sync.
        /// </summary>
        protected override async Task OnSaveChangesAsync()
        {
            await UpdateData();

            SetSyncRequiredResultsFlag();

            _parameters.Single.MarkChanged();

            if (_parameters.IsTransitionEdit)
            {
                _parameters.Single.Parent.RequestSync();
            }
        }

        /// <summary>
        /// Reloads from the same parameters. InitializeData forgets pending changes and rebuilds
        /// the row and fields.
        /// </summary>
        protected override async Task OnCancelChangesAsync()
        {
            await InitializeData(_parameters);
        }

        /// <summary>
        /// Pending edits are forgotten before deleting so they are not submitted with the delete. A
        /// transition is deleted through its own object, while a plain row is deleted on submit and
        /// recorded as deleted on the parent's data. ClockResult still holds the deleted row
        /// afterwards, which the sync flag step uses for its date.
        /// </summary>
        protected override async Task<bool> OnDeleteAsync()
        {
            if (!await CanDeleteRow())
            {
                return false;
            }

            _updateHandler.ForgetChanges();

            if (_parameters.IsTransitionEdit)
            {
                await _parameters.Transition.Delete();
                _parameters.Single.Parent.RequestSync();
            }
            else
            {
                _updateHandler.DeleteOnSubmit(ClockResult);
                await _updateHandler.SubmitChangesAsync();
                _parameters.Single.Parent.Data.AddDeletedRow(ClockResult);
            }

            _parameters.Single.MarkChanged();

            SetSyncRequiredResultsFlag();

            OnAfterDelete?.Invoke(this, EventArgs.Empty);

            return true;
        }

        /// <summary>
        /// Returns the user's answer from a confirmation dialog, and a negative answer aborts the
        /// delete.
        /// </summary>
        private async Task<bool> CanDeleteRow()
        {
            return await _dialogService.Confirm(null, Resources.DeleteEntryConfirm, Resources.Delete,
                Ifs.Uma.UI.Services.ConfirmationType.OK);
        }

        /// <summary>
        /// Each handler reads ClockResult when it fires, so it follows whichever row is current.
        /// Writing into the row raises its PropertyChanged, which sets HasChanges. The notes field
        /// has no row property, so it sets HasChanges directly. Changing the in field copies only
        /// InDate, and InTime is copied at save. A class change also re-evaluates the wage code and
        /// note fields.
        /// </summary>
        private void HookFieldDataChanges()
        {
            _inTimeField.ValueChanged += (s, e) => { ClockResult.InDate = this.InTime; };
            _outTimeField.ValueChanged += (s, e) => { ClockResult.OutTime = this.OutTime; };
            _inClassField.ValueChanged += (s, e) => { ClockResult.InPersClass = this.InClass; SetupWageCodeAndNoteVisibility(); };
            _outClassField.ValueChanged += (s, e) => { ClockResult.OutPersClass = this.OutClass; SetupWageCodeAndNoteVisibility(); };
            _inSubsetClassField.ValueChanged += (s, e) => { ClockResult.InPersClass = (TimePersClass)this.InSubsetClass.Value; };
            _outSubsetClassField.ValueChanged += (s, e) => { ClockResult.OutPersClass = (TimePersClass)this.OutSubsetClass.Value; };
            _wageCodeField.ValueChanged += (s, e) => { ClockResult.WageCode = this.WageCode; };
            _notesField.ValueChanged += (s, e) => { HasChanges = true; };
        }

        /// <summary>
        /// The dispatch matches Validate's, except that an unlisted type writes nothing.
        /// </summary>
        private async Task UpdateData()
        {
            switch (_parameters.Type)
            {
                case ClockingParameters.ClockingType.In:
                    await SetClockInData();
                    break;

                case ClockingParameters.ClockingType.Out:
                    await SetClockOutData();
                    break;

                case ClockingParameters.ClockingType.Lunch:
                    await SetLunchData();
                    break;

                case ClockingParameters.ClockingType.Absence:
                    await SetAbsenceData();
                    break;

                case ClockingParameters.ClockingType.Edit:
                    await SetEditData();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The account date is the in time's date. The in stamp falls back to now only when InTime
        /// is null. A note is written only for an absence clocking that has note text.
        /// </summary>
        private async Task SetClockInData()
        {
            ClockResult.AccountDate = InTime.Value.Date;
            ClockResult.InDate = InTime;
            ClockResult.InTime = InTime;
            ClockResult.InStamp = InTime ?? DateTime.Now;

            if (ClockResult.InPersClass == TimePersClass.Absence && Note != null)
            {
                SetNote(InTime.Value);
            }

            await ApplyChanges(_parameters.Single);
        }

        /// <summary>
        /// The form's row is swapped for the open clocking, so the out values close that existing
        /// row and the blank row from loading is detached unsaved. HasChanges is cleared first, and
        /// edits to the open row set it again.
        /// </summary>
        private async Task SetClockOutData()
        {
            if (!_parameters.Single.HasOpenDiaryClocking)
            {
                return;
            }

            HasChanges = false;

            ClockResult = _parameters.Single.OpenDiaryClocking;

            ClockResult.OutDate = OutTime;
            ClockResult.OutTime = OutTime;
            ClockResult.OutStamp = OutTime ?? DateTime.Now;
            ClockResult.OutPersClass = (TimePersClass)OutSubsetClass.Value;

            await ApplyChanges(_parameters.Single);
        }

        /// <summary>
        /// A lunch is written as two rows. The open clocking is closed at the lunch start with
        /// class Lunch and submitted at once. A new row then opens at the lunch end with class
        /// Lunch and is submitted by ApplyChanges. For a 12:00–12:30 lunch, the open row goes out
        /// at 12:00 and the new row comes in at 12:30.
        /// </summary>
        private async Task SetLunchData()
        {
            if (!_parameters.Single.HasOpenDiaryClocking)
            {
                return;
            }

            HasChanges = false;

            ClockResult = _parameters.Single.OpenDiaryClocking;
            
            ClockResult.OutDate = InTime;
            ClockResult.OutTime = InTime;
            ClockResult.OutStamp = InTime ?? DateTime.Now;
            ClockResult.OutPersClass = TimePersClass.Lunch;

            await _updateHandler.SubmitChangesAsync();

            // The new row keeps the current day as its account date, and the setter attaches it so
            // ApplyChanges submits it.
            ClockResult = CreateNewDiaryClockingRow(_parameters.Single.Day);

            ClockResult.InDate = OutTime;
            ClockResult.InTime = OutTime;
            ClockResult.InStamp = OutTime ?? DateTime.Now;
            ClockResult.InPersClass = TimePersClass.Lunch;

            await ApplyChanges(_parameters.Single);
        }

        /// <summary>
        /// Both ends are forced to Absence. The in and out dates keep the date part only, the
        /// processing status follows the chosen wage code, and the note is keyed to the current
        /// day.
        /// </summary>
        private async Task SetAbsenceData()
        {
            ClockResult.AccountDate = _parameters.Single.Day;
            ClockResult.InDate = InTime.Value.Date;
            ClockResult.InTime = InTime;
            ClockResult.InStamp = InTime ?? DateTime.Now;
            ClockResult.InPersClass = TimePersClass.Absence;
            ClockResult.OutDate = OutTime.Value.Date;
            ClockResult.OutTime = OutTime;
            ClockResult.OutStamp = OutTime ?? DateTime.Now;
            ClockResult.OutPersClass = TimePersClass.Absence;

            ClockResult.WageCode = WageCode;
            ClockResult.ProcStatus = _parameters.Single.GetProcStatusForWageCode(WageCode);

            if (Note != null)
            {
                SetNote(_parameters.Single.Day);
            }

            await ApplyChanges(_parameters.Single);
        }

        /// <summary>
        /// Builds a day view for the given date, reuses that day's note row or creates one keyed by
        /// account date, company and employee, and sets its text. Assigning TimeRegNote attaches
        /// the row, so it stays tracked after the day view is disposed.
        /// </summary>
        private void SetNote(DateTime date)
        {
            // note on the day
            using (var day = _parameters.Single.NewForDay(new TimeTrackerDay(_parameters.Single.Parent.Calendar, date)))
            {
                TimeRegNote = day.HasNote ? day.TimeRegNotesRow : new TimeRegNotesRow { AccountDate = day.Day, CompanyId = day.Employee.CompanyId, EmpNo = day.Employee.EmpNo };
                TimeRegNote.NoteText = Note;
            }
        }

        private async Task SetEditData()
        {
            ClockResult.InDate = InTime;
            ClockResult.InTime = InTime;

            ClockResult.WageCode = WageCode;

            // The out field's hook copies OutTime into the row whenever it changes, so this is
            // true once the row has, or the user entered, an out time.
            if (ClockResult.OutTime != null)
            {
                ClockResult.OutDate = OutTime;
                ClockResult.OutTime = OutTime;
            }

            // The existing note is included so that clearing the text on an absence still updates
            // the saved note.
            if (ClockResult.InPersClass == TimePersClass.Absence && (!String.IsNullOrWhiteSpace(Note) || _parameters.Single.HasNote))
            {
                SetNote(InTime.Value);
            }

            await ApplyChanges(_parameters.Single);
        }

        /// <summary>
        /// Submits every attached row, both clocking and note, then marks the day changed so its
        /// view refreshes.
        /// </summary>
        private async Task ApplyChanges(DayVM day)
        {
            await _updateHandler.SubmitChangesAsync();
            day.MarkChanged();
        }

        /// <summary>
        /// The lookup field wraps the wage code field. It is read-only, so a code can only be set
        /// through the lookup command. Compact layout puts each field on its own line, while
        /// regular layout groups the in and out fields on shared lines. Hooks are added last
        /// because they need every field to exist.
        /// </summary>
        protected override Form OnSetupForm()
        {
            var builder = _uiController.CreateFormBuilder(this, FormName);

            _header = builder.AddHeaderField("ClockingHeader", string.Empty);

            // The fields are over the form's own properties; the Setup methods below name them and
            // show the ones each clocking type needs.
            _inTimeField = builder.AddField(i => i.InTime, Resources.ClockingsStartTime);
            _inClassField = builder.AddField(i => i.InClass, Resources.ClockingsTimeType);
            _inSubsetClassField = builder.AddField(i => i.InSubsetClass, Resources.ClockingsTimeType);
            _outTimeField = builder.AddField(i => i.OutTime, Resources.ClockingsEndTime);
            _outClassField = builder.AddField(i => i.OutClass, Resources.ClockingsTimeType);
            _outSubsetClassField = builder.AddField(i => i.OutSubsetClass, Resources.ClockingsTimeType);
            _wageGroupField = builder.AddField(i => i.WageGroup, Resources.WageType);
            _wageCodeField = builder.AddField(i => i.WageCode);
            _wageNameField = builder.AddField(i => i.WageName);
            _notesField = builder.AddField(i => i.Note);
            _wageCodeLookupField = builder.AddLookupField(_wageCodeField.Name, i => i.WageCodeLookup, _uiController, _wageCodeField);
            _wageCodeLookupField.Command = Ifs.Uma.UI.Command.FromMethod(OnLookupWageCode);
            _wageCodeLookupField.Editability = FieldEditability.ReadOnly;
            _wageNameField.IsReadOnly = true;

            builder.SetCompactLayout(
                new[] { _header.Id },
                new[] { _inTimeField.Id }, new[] { _inClassField.Id }, new[] { _inSubsetClassField.Id },
                new[] { _outTimeField.Id }, new[] { _outClassField.Id }, new[] { _outSubsetClassField.Id },
                new[] { _wageGroupField.Id }, new[] { _wageCodeLookupField.Id }, new[] { _wageNameField.Id },
                new[] { _notesField.Id });

            builder.SetRegularLayout(
                new[] { _header.Id },
                new[] { _inTimeField.Id, _inClassField.Id, _inSubsetClassField.Id },
                new[] { _outTimeField.Id, _outClassField.Id, _outSubsetClassField.Id },
                new[] { _wageGroupField.Id },
                new[] { _wageCodeLookupField.Id, _wageNameField.Id },
                new[] { _notesField.Id });

            HookFieldDataChanges();

            return builder.Form;
        }

        /// <summary>
        /// The header is set from the argument before it is stored. A range shows both short day
        /// titles joined with a dash, and a single day shows its long title.
        /// </summary>
        public async Task LoadAsync(ClockingParameters parameters)
        {
            _header.Value = parameters.IsRange
                ? parameters.Start.Day.ShortTitle + " - " + parameters.End.Day.ShortTitle
                : parameters.Single.Day.LongTitle;

            _parameters = parameters;

            await InitializeData(parameters);
        }

        public void Dispose()
        {
            ClockResult = null;
        }

        /// <summary>
        /// With no clocking row in the parameters, a new row is created and the form opens in Add
        /// state. Pending changes are forgotten before the row is assigned, so nothing from an
        /// earlier load is submitted.
        /// </summary>
        private async Task InitializeData(ClockingParameters parameters)
        {
            var diaryClockingRow = parameters.ClockingRow;
            _syncMismatch = false;

            if (diaryClockingRow != null)
            {             
                var serverRow =
                    await _data.GetTimePersDiaryClockingRowAsync(diaryClockingRow.AccountDate,
                        diaryClockingRow.CompanyId, diaryClockingRow.EmpNo, diaryClockingRow.InStamp, diaryClockingRow.ProcStatus);

            

                _syncMismatch = serverRow != null;
            }

            var state = FieldEditState.Edit;

            if (diaryClockingRow == null)
            {
                diaryClockingRow = CreateNewDiaryClockingRow(_parameters.Single.Day);

                state = FieldEditState.Add;
            }
            _updateHandler.ForgetChanges();

            // A transition edit is always editable. Otherwise the parent decides between the
            // chosen state and ReadOnly. The next line then forces ReadOnly for any day whose edit
            // options are disabled, overriding both.
            Form.EditState = _parameters.IsTransitionEdit
                ? FieldEditState.Edit
                : (_parameters.Single.Parent.CanEditRecord(diaryClockingRow) ? state : FieldEditState.ReadOnly);
            Form.EditState = !_parameters.Single.Day.EnableDayEditOptions ? FieldEditState.ReadOnly : Form.EditState;

            Form.ClearValidation();

            ClockResult = diaryClockingRow;
            Note = _parameters.Single.HasNote ? _parameters.Single.TimeRegNotesRow.NoteText : null;

            SetupCurrentForm();
        }

        /// <summary>
        /// A blank row keyed to the employee and day. The org code is taken from the schedule when
        /// present, and the processing status starts as IncrementsIncluded.
        /// </summary>
        private TimePersDiaryClockingRow CreateNewDiaryClockingRow(DateTime day)
        {
            TimePersDiaryClockingRow row = new TimePersDiaryClockingRow();

            row.AccountDate = day;
            row.CompanyId = _parameters.Single.Employee.CompanyId;
            row.EmpNo = _parameters.Single.Employee.EmpNo;
            row.OrgCode = _parameters.Single.EmpDailyScheduleInfo != null ? _parameters.Single.EmpDailyScheduleInfo.OrgCode : null;
            row.ProcStatus = TimeProcStatus.IncrementsIncluded;
            return row;
        }

        /// <summary>
        /// HasChanges is set after setup because the Setup methods write into ClockResult, which
        /// sets it through the change handler. In, Out and Lunch open already saveable with their
        /// schedule defaults, while Absence and Edit need a user change first.
        /// </summary>
        private void SetupCurrentForm()
        {
            switch (_parameters.Type)
            {
                case ClockingParameters.ClockingType.In:
                    SetupInForm();
                    HasChanges = true;
                    break;

                case ClockingParameters.ClockingType.Out:
                    SetupOutForm();
                    HasChanges = true;
                    break;

                case ClockingParameters.ClockingType.Lunch:
                    SetupLunchForm();
                    HasChanges = true;
                    break;

                case ClockingParameters.ClockingType.Absence:
                    SetupAbsenceForm();
                    HasChanges = false;
                    break;

                case ClockingParameters.ClockingType.Edit:
                    SetupEditForm();
                    HasChanges = false;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Prefills the scheduled in time, or now, with class Normal, and shows only the in time
        /// and wage fields. FirstOrDefault followed by DefWageGrp expects the row's wage code to be
        /// in the day's list.
        /// </summary>
        private void SetupInForm()
        {
            ClockResult.InTime = ScheduleInTime;
            ClockResult.InPersClass = TimePersClass.Normal;

            InTime = ClockResult.InTime.GetValueOrDefault();
            InClass = ClockResult.InPersClass.GetValueOrDefault();

            if (ClockResult.WageCode != null)
            {
                WageGroup = _parameters.Single.WageCodes.FirstOrDefault(
                    i => i.WageCode == this.ClockResult.WageCode).DefWageGrp;
            }

            _inTimeField.Name = Resources.ClockingsTime;
            _inClassField.Name = Resources.ClockingsTimeType;
            _wageGroupField.Name = Resources.WageType;

            _outTimeField.IsVisible = false;
            _outSubsetClassField.IsVisible = false;
            _inSubsetClassField.IsVisible = false;
            _outClassField.IsVisible = false;
            _wageGroupField.IsVisible = true;
            _wageCodeField.IsVisible = false;
            _wageCodeLookupField.IsVisible = true;
            _wageNameField.IsVisible = true;
            _notesField.IsVisible = false;
        }

        /// <summary>
        /// The out class is set to Normal and shown through the subset field, so the user can pick
        /// only from SubsetClockClass values.
        /// </summary>
        private void SetupOutForm()
        {
            ClockResult.OutTime = ScheduleOutTime;
            ClockResult.OutPersClass = TimePersClass.Normal;

            OutTime = ClockResult.OutTime.GetValueOrDefault();
            OutSubsetClass = (SubsetClockClass)ClockResult.OutPersClass.GetValueOrDefault();

            if (ClockResult.WageCode != null)
            {
                WageGroup = _parameters.Single.WageCodes.FirstOrDefault(
                    i => i.WageCode == this.ClockResult.WageCode).DefWageGrp;
            }

            _outTimeField.Name = Resources.ClockingsTime;
            _outSubsetClassField.Name = Resources.ClockingsTimeType;
            _wageGroupField.Name = Resources.WageType;

            _inTimeField.IsVisible = false;
            _inSubsetClassField.IsVisible = false;
            _inClassField.IsVisible = false;
            _outClassField.IsVisible = false;
            _wageGroupField.IsVisible = true;
            _wageCodeField.IsVisible = false;
            _wageCodeLookupField.IsVisible = true;
            _wageNameField.IsVisible = true;
            _notesField.IsVisible = false;
        }

        private void SetupLunchForm()
        {
            ClockResult.InTime = ScheduleLunchStartTime;
            InTime = ClockResult.InTime.GetValueOrDefault();
            ClockResult.InPersClass = TimePersClass.Lunch;

            ClockResult.OutTime = ScheduleLunchEndTime;
            OutTime = ClockResult.OutTime.GetValueOrDefault();
            ClockResult.OutPersClass = TimePersClass.Lunch;

            _inTimeField.Name = Resources.ClockingsStartTime;
            _outTimeField.Name = Resources.ClockingsEndTime;

            _inClassField.IsVisible = false;
            _outClassField.IsVisible = false;
            _inSubsetClassField.IsVisible = false;
            _outSubsetClassField.IsVisible = false;
            _wageGroupField.IsVisible = false;
            _wageCodeField.IsVisible = false;
            _wageCodeLookupField.IsVisible = false;
            _wageNameField.IsVisible = false;
            _notesField.IsVisible = false;
        }

        /// <summary>
        /// InClass and OutClass are set although their fields stay hidden, because OnLookupWageCode
        /// and the save step rely on the absence class. A wage code is required through the lookup
        /// field.
        /// </summary>
        private void SetupAbsenceForm()
        {
            InClass = TimePersClass.Absence;
            OutClass = TimePersClass.Absence;

            ClockResult.InTime = PresenceScheduleInTime;
            InTime = ClockResult.InTime.GetValueOrDefault();
            ClockResult.InPersClass = TimePersClass.Absence;

            ClockResult.OutTime = PresenceScheduleOutTime;
            OutTime = ClockResult.OutTime.GetValueOrDefault();
            ClockResult.OutPersClass = TimePersClass.Absence;

            _inTimeField.Name = Resources.ClockingsStartTime;
            _outTimeField.Name = Resources.ClockingsEndTime;

            _inClassField.IsVisible = false;
            _outClassField.IsVisible = false;
            _inSubsetClassField.IsVisible = false;
            _outSubsetClassField.IsVisible = false;
            _wageGroupField.IsVisible = false;
            _wageCodeField.IsVisible = false;
            _wageCodeLookupField.IsRequired = true;
            _wageNameField.IsReadOnly = true;
            _notesField.IsVisible = true;
        }

        /// <summary>
        /// Loads every form property from the stored row and shows both class fields.
        /// SingleOrDefault throws when the day's list holds the wage code more than once.
        /// </summary>
        private void SetupEditForm()
        {
            InTime = ClockResult.InTime;
            InClass = ClockResult.InPersClass;

            OutTime = ClockResult.OutTime;
            OutClass = ClockResult.OutPersClass;

            WageCode = ClockResult.WageCode;

            if (WageCode != null)
            {
                WageGroup = _parameters.Single.WageCodes.FirstOrDefault(
                    i => i.WageCode == this.WageCode).DefWageGrp;
            }

            _wageNameField.Value = _parameters.Single.WageCodes.SingleOrDefault(i => i.WageCode == this.ClockResult.WageCode)?.WageName;

            _outTimeField.IsVisible = true;
            _inClassField.IsVisible = true;
            _outClassField.IsVisible = true;

            _inClassField.Name = Resources.ClockingsTimeType;
            _outClassField.Name = Resources.ClockingsTimeType;
            _wageGroupField.Name = Resources.WageType;

            _inSubsetClassField.IsVisible = false;
            _outSubsetClassField.IsVisible = false;

            SetupWageCodeAndNoteVisibility();
        }

        /// <summary>
        /// Runs on load and on every class change. An absence on either end hides the wage group,
        /// makes the wage code required and shows the notes field, and otherwise those are
        /// reversed. The lookup and wage name stay visible.
        /// </summary>
        private void SetupWageCodeAndNoteVisibility()
        {
            _wageCodeField.IsVisible = false;
            _wageGroupField.IsVisible = !(InClass == TimePersClass.Absence || OutClass == TimePersClass.Absence);
            _wageCodeLookupField.IsVisible = true;
            _wageCodeLookupField.IsRequired = InClass == TimePersClass.Absence || OutClass == TimePersClass.Absence;
            _wageNameField.IsVisible = _wageCodeLookupField.IsVisible;
            _wageNameField.IsReadOnly = true;
            _notesField.IsVisible = InClass == TimePersClass.Absence || OutClass == TimePersClass.Absence;
        }

        /// <summary>
        /// Runs as the lookup field's command. Only InClass decides the list: absence clockings get
        /// terminal absence codes, and others get clocking codes for the current wage group.
        /// Cancelling leaves the values unchanged, a confirmed empty choice clears both, and a
        /// chosen code also resets the wage group to its default.
        /// </summary>
        private async void OnLookupWageCode()
        {
            if (ClockResult == null)
            {
                return;
            }

            LookupResult<WageCodeRow> result;

            if (InClass == TimePersClass.Absence)
            {
                result = await _lookupService.LookupWageCode(_data, ClockResult.WageCode, _parameters.Single.GetTerminalAbsenceWageCodes());
            }
            else
            {
                result = await _lookupService.LookupWageCode(_data, ClockResult.WageCode, _parameters.Single.GetClockingWageCodes(WageGroup));
            }

            if (!result.Canceled)
            {
                if (result.Item != null)
                {
                    WageCode = result.Item.WageCode;
                    WageName = result.Item.WageName;

                    if (WageCode != null)
                    {
                        WageGroup = _parameters.Single.WageCodes.FirstOrDefault(
                            i => i.WageCode == this.WageCode).DefWageGrp;
                    }
                }
                else
                {
                    WageCode = null;
                    WageName = null;
                }
            }
        }

        /// <summary>
        /// Builds a day view for each date the parent returns for the range, based on the start
        /// day.
        /// </summary>
        private IEnumerable<DayVM> GetDaysInRange(DateTime from, DateTime to)
        {
            return _parameters.Start.Parent.GetDaysInRange(from, to).Select(i => _parameters.Start.NewForDay(i));
        }

        /// <summary>
        /// Keeps only the days that have schedule data.
        /// </summary>
        private IEnumerable<DayVM> GetDaysWithPresenceInRange(DateTime from, DateTime to)
        {
            return GetDaysInRange(from, to).Where(i => i.HasScheduleData);
        }

        /// <summary>
        /// Uses a fresh data context and matches schedule info by calendar date alone. When no info
        /// exists for the row's account date, nothing is written; otherwise the found entity is
        /// attached, its sync-required flag set and the change submitted at once.
        /// </summary>
        private void SetSyncRequiredResultsFlag()
        {
            var dataContext = _db.CreateDataContext();
            var employeeInfo =
           dataContext.EmpDailyScheduleInfos.FirstOrDefault(
               i =>
                   i.CalDate == ClockResult.AccountDate);

            if (employeeInfo == null)
            {
                return;
            }

            dataContext.EmpDailyScheduleInfos.Attach(employeeInfo);
            employeeInfo.SyncRequiredRes = "TRUE";
            dataContext.SubmitChanges();
        }
    }
}
