/*
 * Shows one holiday or absence request row in a form, and lets the user create, edit, save, cancel
 * or delete it. The constructor stores the services and builds the form. LoadAsync must be called
 * next, because most members read `_parameters`, which it sets. InitializeData either takes the
 * supplied row or creates a new one. It then sets the form's edit state and assigns the row
 * through the HolidayRequestResult setter, which attaches the row to the update handler. Saving
 * and deleting go through that handler. Transition edits also ask the parent view model to sync.
 */
#region Using directives

using Ifs.Uma.Controls.CalendarControl;
using Ifs.Uma.Database;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Framework.UI;
using Ifs.Uma.UI;
using Ifs.Uma.UI.Commands;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.UI.Services;
using Ifs.Uma.UI.Tables;
using Ifs.Uma.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;
using TimeTracker.Core.Fields;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Parameters;
using TimeTracker.Core.Services;
using TimeTracker.Data;
using TimeTracker.Localisation;
using Resources = Ifs.Uma.UI.Properties.Resources;
using Ifs.Uma.Utility.Compatibility;
using TimeTracker.Core.Helpers;

#endregion


namespace TimeTracker.Core.Forms
{
   public class AbsenceRequestFormData : FormData, IDisposable
   {
      #region Events

      /// <summary>
      /// Raised by OnDeleteAsync only after the user confirms and the delete has finished.
      /// </summary>
      public EventHandler OnAfterDelete;

      #endregion


      #region Member vars

      private readonly IUiController _uiController;
      private readonly IDataHandler _data;
      private readonly IUpdateHandler _updateHandler;
      private readonly IDialogService _dialogService;
      private ILookupService _lookupService;
      private bool _syncMismatch;
      /// <summary>
      /// Stays null until LoadAsync runs, so any member that reads it before then will throw.
      /// </summary>
      private AbsenceRequestParameters _parameters;

      #endregion


      #region Constructors

      /// <summary>
      /// The form is built here, but no row exists yet; LoadAsync supplies the data.
      /// </summary>
      public AbsenceRequestFormData(IDataHandler data, IUiController uiController, IUpdateHandler updateHandler, IDialogService dialogService, ILookupService lookupService)
      {
         _data = data;
         _uiController = uiController;
         _updateHandler = updateHandler;
         _dialogService = dialogService;
         _lookupService = lookupService;

         SetupForm();
      }

      #endregion


      #region Properties

      /// <summary>
      /// Only one row is tracked at a time. The setter detaches the old row from the update handler
      /// and its PropertyChanged before attaching the new one. Assigning the same instance again
      /// does nothing, and assigning null simply detaches.
      /// </summary>
      public HolidayRequestRow HolidayRequestResult
      {
         get
         {
            return _holidayRequestResult;
         }

         set
         {
            if (_holidayRequestResult != value)
            {
               if (HolidayRequestResult != null)
               {
                  _updateHandler.Detach(HolidayRequestResult);
                  HolidayRequestResult.PropertyChanged -= Result_PropertyChanged;
               }

               _holidayRequestResult = value;

               if (HolidayRequestResult != null)
               {
                  _updateHandler.Attach(HolidayRequestResult);
                  HolidayRequestResult.PropertyChanged += Result_PropertyChanged;
               }

               OnPropertyChanged(() => HolidayRequestResult);
            }
         }
      }

      /// <summary>
      /// Wraps the entry in the view model's absence type list whose id matches the row's
      /// AbsenceTypeId. With no row the result is null; with no matching id, FirstOrDefault passes
      /// null into the summary.
      /// </summary>
      private AbsenceTypeSummary AbsenceTypeLookup
      {
         get
         {
            return HolidayRequestResult != null ? new AbsenceTypeSummary(_parameters.VM.AbsenceTypes.FirstOrDefault(i => i.AbsenceTypeId == HolidayRequestResult.AbsenceTypeId)) : null;
         }
      }

      /// <summary>
      /// Same lookup as AbsenceTypeLookup, but keyed on the row's OnDemandAbsenceTypeId.
      /// </summary>
      private AbsenceTypeSummary OnDemandAbsenceTypeLookup
      {
         get
         {
            return HolidayRequestResult != null ? new AbsenceTypeSummary(_parameters.VM.AbsenceTypes.FirstOrDefault(i => i.AbsenceTypeId == HolidayRequestResult.OnDemandAbsenceTypeId)) : null;
         }
      }

      public bool CanDelete => false;

      /// <summary>
      /// With no schedule info both times fall back to the current time. With schedule info but no
      /// normal in or out value, the result is default(DateTime), whose time of day is midnight.
      /// </summary>
      private DateTime ScheduleInTime => _parameters.VM.EmpDailyScheduleInfo != null ? _parameters.VM.EmpDailyScheduleInfo.InNormal ?? default(DateTime) : DateTime.Now;
      private DateTime ScheduleOutTime => _parameters.VM.EmpDailyScheduleInfo != null ? _parameters.VM.EmpDailyScheduleInfo.OutNormal ?? default(DateTime) : DateTime.Now;

      #endregion


      #region Overriden methods

      /// <summary>
      /// ValidateRequiredFields is evaluated before `result` in the final expression, so
      /// required-field errors are shown even when the hours check has already failed.
      /// </summary>
      protected override bool OnValidate()
      {
         Form.ClearValidation();
         var result = true;

         if(HolidayRequestResult.Hours <= 0)
         {
            Form.SetFieldInvalid(_hoursField, string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.FieldIsRequired, _hoursField.Name));
            result = false;
         }

         return Form.ValidateRequiredFields() && result;
      }

      /// <summary>
      /// Submits every change held by the update handler; for a transition edit the parent is then
      /// asked to sync.
      /// </summary>
      protected override async Task OnSaveChangesAsync()
      {
         await _updateHandler.SubmitChangesAsync();

         if(_parameters.IsTransitionEdit)
         {
            _parameters.VM.Parent.RequestSync();
         }
      }

      /// <summary>
      /// Reloads the original line; InitializeData calls ForgetChanges, which drops pending edits
      /// and resets HasChanges.
      /// </summary>
      protected override async Task OnCancelChangesAsync()
      {
         await InitializeData(_parameters.HolidayRequestLine);
      }

      protected override async Task<bool> OnDeleteAsync()
      {
         if(!await CanDeleteItem())
         {
            return false;
         }

         // Pending edits are dropped first so they are not submitted along with the delete.
         _updateHandler.ForgetChanges();

         // A transition is deleted through its own object and then synced. Otherwise the row is
         // deleted through the update handler and recorded in the parent's data as a deleted row.
         if(_parameters.IsTransitionEdit)
         {
            await _parameters.Transition.Delete();
            _parameters.VM.Parent.RequestSync();
         }
         else
         {
            _updateHandler.DeleteOnSubmit(HolidayRequestResult);
            await _updateHandler.SubmitChangesAsync();
            _parameters.VM.Parent.Data.AddDeletedRow(HolidayRequestResult);
         }

         OnAfterDelete?.Invoke(this, EventArgs.Empty);

         return true;
      }

      /// <summary>
      /// Returns true only when the user chooses OK in the confirmation dialog.
      /// </summary>
      private async Task<bool> CanDeleteItem()
      {
         return await _dialogService.Confirm(null, TimeTracker.Localisation.Resources.DeleteEntryConfirm, TimeTracker.Localisation.Resources.Delete, ConfirmationType.OKCancel);
      }

      /// <summary>
      /// Uses the row's fields and replaces the absence type name and on-demand id with lookup
      /// fields whose commands open lookup dialogs. The compact and regular layouts use the same
      /// seven-row order. The lookups, dates and description are marked read-only at field level.
      /// </summary>
      protected override Form OnSetupForm()
      {
         var formBuilder = _uiController.CreateFormBuilder(this, FormName);

         formBuilder.AddRowFields(i => i.HolidayRequestResult);

         _hoursField            = formBuilder.GetField(i => i.HolidayRequestResult.Hours);
         _stateField            = formBuilder.GetField(i => i.HolidayRequestResult.State);
         var descriptionField   = formBuilder.GetField(i => i.HolidayRequestResult.AbsenceTypeName);
         _absenceTypeLookupField = formBuilder.AddLookupField(descriptionField.Name, i => i.AbsenceTypeLookup, _uiController, descriptionField);
         _absenceTypeLookupField.Command = Command.FromMethod(OnLookupAbsenceType);
         _absenceTypeLookupField.IsRequired = true;

         var onDemandAbsenceTypeIdField          = formBuilder.GetField(i => i.HolidayRequestResult.OnDemandAbsenceTypeId);
         _onDemandAbsenceTypeLookupField         = formBuilder.AddLookupField(onDemandAbsenceTypeIdField.Name, i => i.OnDemandAbsenceTypeLookup, _uiController, onDemandAbsenceTypeIdField);
         _onDemandAbsenceTypeLookupField.Command = Command.FromMethod(OnLookupOnDemandAbsenceType);
         _onDemandAbsenceTypeLookupField.IsRequired = false;

         // Keeps DateTo in step whenever DateFrom is edited; see DateFromChanged.
         formBuilder.AddValueChangeListener(i => i.HolidayRequestResult.DateFrom, DateFromChanged);

         formBuilder.GetField(i => i.HolidayRequestResult.AbsenceDescription);

         formBuilder.SetCompactLayout(new[] { _absenceTypeLookupField.Id },
                                      new[] { formBuilder.Path(i => i.HolidayRequestResult.DateFrom) },
                                      new[] { formBuilder.Path(i => i.HolidayRequestResult.DateTo) },
                                      new[] { formBuilder.Path(i => i.HolidayRequestResult.AbsenceDescription) },
                                      new[] { _hoursField.Id },
                                      new[] { _onDemandAbsenceTypeLookupField.Id },
                                      new[] { _stateField.Id });

         formBuilder.SetRegularLayout(new[] { _absenceTypeLookupField.Id },
                                      new[] { formBuilder.Path(i => i.HolidayRequestResult.DateFrom) },
                                      new[] { formBuilder.Path(i => i.HolidayRequestResult.DateTo) },
                                      new[] { formBuilder.Path(i => i.HolidayRequestResult.AbsenceDescription) },
                                      new[] { _hoursField.Id },
                                      new[] { _onDemandAbsenceTypeLookupField.Id },
                                      new[] { _stateField.Id });

         formBuilder.GetField(i => i.HolidayRequestResult.AbsenceTypeName).IsReadOnly = true;
         formBuilder.GetField(i => i.HolidayRequestResult.State).IsReadOnly = true;
         _hoursField.IsRequired = true;
         _stateField.IsReadOnly = true;
         _absenceTypeLookupField.FixName();
         formBuilder.GetField(i => i.HolidayRequestResult.AbsenceDescription).FieldType = typeof(LargeTextEdit).Name;
         formBuilder.GetField(i => i.HolidayRequestResult.DateFrom).IsRequired = true;
         formBuilder.GetField(i => i.HolidayRequestResult.DateTo).IsRequired = true;
         formBuilder.GetField(i => i.HolidayRequestResult.AbsenceDescription).IsRequired = true;
         _absenceTypeLookupField.Editability = FieldEditability.ReadOnly;
         _onDemandAbsenceTypeLookupField.Editability = FieldEditability.ReadOnly;
         formBuilder.GetField(i => i.HolidayRequestResult.DateFrom).Editability = FieldEditability.ReadOnly;
         formBuilder.GetField(i => i.HolidayRequestResult.DateTo).Editability = FieldEditability.ReadOnly;
         formBuilder.GetField(i => i.HolidayRequestResult.AbsenceDescription).Editability = FieldEditability.ReadOnly;
   
         return formBuilder.Form;
      }

      public async Task LoadAsync(AbsenceRequestParameters parameters)
      {
         _parameters = parameters;

         await InitializeData(_parameters.HolidayRequestLine);
      }
      /// <summary>
      /// Clearing the row through the setter detaches it from the update handler and unsubscribes
      /// the change handler.
      /// </summary>
      public void Dispose()
      {
         HolidayRequestResult = null;
      }

      #endregion


      #region Private methods

      /// <summary>
      /// A null row means a new request. The new row gets a temporary request id from the existing
      /// ids, the schedule's in and out times as dates and times, and "FALSE" for the day and
      /// half-day flags, and the form opens in Add state.
      /// </summary>
      private async Task InitializeData(HolidayRequestRow result)
      {
         _syncMismatch = false;

         if(result != null)
         {
            var serverResult = await _data.GetHolidayRequestAsync(result.CompanyId, result.EmpNo, result.RequestId);
            _syncMismatch = serverResult != null;
         }

         var editState = FieldEditState.ReadOnly;

         if(result == null)
         {
            result = new HolidayRequestRow
            {
               CompanyId = _parameters.VM.Employee.CompanyId,
               EmpNo = _parameters.VM.Employee.EmpNo,
               RequestId = (_parameters.VM.HolidayRequests?.Select(i => i.RequestId)).TempSequenceNumber(),
               RegistrationDate = DateTime.Now.Date,
               DateFrom = ScheduleInTime,
               DateTo = ScheduleOutTime,
               DayEnd = "FALSE",
               DayStart = "FALSE",
               HalfDayFrom = "FALSE",
               HalfDayTo = "FALSE",
               TimeFrom = ScheduleInTime,
               TimeTo = ScheduleOutTime
            };
            editState = FieldEditState.Add;
         }

         _updateHandler.ForgetChanges();
         // Hours are shown only for manual-results-based setups; state is hidden while a new row
         // is being added.
         _hoursField.IsVisible = _parameters.VM.IsManualResultsBased;
         _stateField.IsVisible = editState != FieldEditState.Add;
         // For a transition edit the state is Edit. Otherwise, if the parent allows editing, it is
         // editState: Add for a new row, ReadOnly for an existing one. If the parent does not
         // allow editing, it is ReadOnly.
         Form.EditState = _parameters.IsTransitionEdit ? FieldEditState.Edit : _parameters.VM.Parent.CanEditRecord(result) ? editState : FieldEditState.ReadOnly;
         // Confirmed, approved or submitted requests are always read-only, and this overrides the
         // transition-edit case above.
         Form.EditState = result.AbsenceState.In(AbsenceStates.Confirmed, AbsenceStates.Approved, AbsenceStates.Submitted) ? FieldEditState.ReadOnly : Form.EditState;
         Form.ClearValidation();
         // The row is attached only after ForgetChanges has cleared the handler. HasChanges is
         // then reset so the load itself does not count as an edit.
         HolidayRequestResult = result;
         HasChanges           = false;
      }


      private HolidayRequestRow _holidayRequestResult;
      private const string FormName = "AbsenceRequest";
      private Field _hoursField;
      private Field _stateField;
      private LookupField _absenceTypeLookupField;
      private LookupField _onDemandAbsenceTypeLookupField;


      /// <summary>
      /// Every property change on the row, including those made by the lookups and DateFromChanged,
      /// marks the form dirty.
      /// </summary>
      private void Result_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
      {
         HasChanges = true;
      }

      /// <summary>
      /// Declared async void so it can serve as a form command. If the lookup is canceled the row
      /// is left untouched; if the lookup is confirmed with no item, both the id and the name are
      /// cleared.
      /// </summary>
      private async void OnLookupAbsenceType()
      {
         if(HolidayRequestResult == null)
         {
            return;
         }

         var result = await _lookupService.LookupAbsenceType(_data, HolidayRequestResult.AbsenceTypeId, _parameters.VM.AbsenceTypes);

         if(!result.Canceled)
         {
            if(result.Item != null)
            {
               HolidayRequestResult.AbsenceTypeId = result.Item.AbsenceTypeId;
               HolidayRequestResult.AbsenceTypeName = result.Item.AbsenceTypeName;
            }
            else
            {
               HolidayRequestResult.AbsenceTypeId = null;
               HolidayRequestResult.AbsenceTypeName = null;
            }
         }
      }

      /// <summary>
      /// Only the id is stored; the displayed value comes from OnDemandAbsenceTypeLookup, which
      /// resolves the id against the absence type list.
      /// </summary>
      private async void OnLookupOnDemandAbsenceType()
      {
         if(HolidayRequestResult == null)
         {
            return;
         }

         var result = await _lookupService.LookupAbsenceType(_data, HolidayRequestResult.OnDemandAbsenceTypeId, _parameters.VM.AbsenceTypes);

         if(!result.Canceled)
         {
            if(result.Item != null)
            {
               HolidayRequestResult.OnDemandAbsenceTypeId = result.Item.AbsenceTypeId;
            }
            else
            {
               HolidayRequestResult.OnDemandAbsenceTypeId = null;
            }
         }
      }

      /// <summary>
      /// Runs only when both the old and the new value are non-null. The new DateFrom's date is
      /// combined with the schedule's out time: if the schedule ends at 17:00 and DateFrom becomes
      /// any time on day D, DateTo becomes day D at 17:00.
      /// </summary>
      private void DateFromChanged(object sender, Ifs.Uma.UI.Observables.ValueChangedEventArgs args)
      {
         if(HolidayRequestResult != null && args.OldValue != null && args.NewValue != null)
         {
            HolidayRequestResult.DateTo = ((DateTime)args.NewValue).Date.Add(ScheduleOutTime.TimeOfDay);
         }
      }

      #endregion
   }
}
