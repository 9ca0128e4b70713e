/*
 * Backs an edit form for one row of wage code hours on a diary day. The constructor builds the
 * form. LoadAsync must then be called with parameters before saving, cancelling, deleting or
 * reading CanDelete, since those use the stored parameters. The current row is attached to the
 * update handler, and any change to its properties sets HasChanges. Saving submits the handler's
 * pending changes and marks the day changed. A confirmed delete goes through the transition or
 * removes the row, then raises OnAfterDelete. Cancelling reloads the line from the parameters.
 */
namespace TimeTracker.Core.Forms
{
    using Ifs.Uma.Framework.Data;
    using Ifs.Uma.Framework.UI;
    using Ifs.Uma.UI.Fields;
    using Ifs.Uma.UI.Forms;
    using Ifs.Uma.UI.Services;
    using Parameters;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using TimeTracker.Core.Helpers;
    using TimeTracker.Core.Interfaces;
    using TimeTracker.Data;
    using TimeTracker.Localisation;

    public class WageCodeHoursFormData : FormData, IDisposable
    {
        /// <summary>
        /// Raised only after a confirmed, completed delete, with EventArgs.Empty as its arguments.
        /// </summary>
        public EventHandler OnAfterDelete;

        private readonly IUiController _uiController;
        private readonly IDataHandler _data;
        private readonly IUpdateHandler _updateHandler;
        private readonly IDialogService _dialogService;
        private ILookupService _lookupService;
        /// <summary>
        /// Reset to false on every InitializeData, and set to true when the data handler finds a
        /// stored row with the same key values as the loaded line.
        /// </summary>
        private bool _syncMismatch;

        private WageCodeHoursParameters _parameters;

        private const string FormName = "Results";

        private HeaderField _header;
        private Field _hoursField;
        private LookupField _wageCodeLookupField;

        public WageCodeHoursFormData(IDataHandler data, IUiController uiController, IUpdateHandler updateHandler, IDialogService dialogService, ILookupService lookupService)
        {
            _data = data;
            _uiController = uiController;
            _updateHandler = updateHandler;
            _dialogService = dialogService;
            _lookupService = lookupService;

            SetupForm();
        }

        /// <summary>
        /// True only for a form in Edit state outside a transition edit. A new row is in Add state,
        /// and a read-only day gives ReadOnly, so neither can be deleted.
        /// </summary>
        public bool CanDelete => this.Form.EditState == FieldEditState.Edit && !_parameters.IsTransitionEdit;

        /// <summary>
        /// Matches the day's wage codes on both WageClass and WageCode of the current row. When
        /// nothing matches, FirstOrDefault yields null and that null is passed to the
        /// WageCodeSummary constructor.
        /// </summary>
        private WageCodeSummary WageCodeLookup
        {
            get
            {
                if (this.DiaryResult != null)
                {
                    return new WageCodeSummary(
                        _parameters.Single.WageCodes.FirstOrDefault(i => i.WageClass == this.DiaryResult.WageClass && i.WageCode == this.DiaryResult.WageCode));
                }
                return null;
            }
        }

        TimePersDiaryResultRow _diaryResult;

        /// <summary>
        /// The selected row.
        /// </summary>
        public TimePersDiaryResultRow DiaryResult
        {
            get
            {
                return _diaryResult;
            }
            set
            {
                // Moves the update handler attachment and the change subscription from the old row
                // to the new one, so only the current row is tracked. Assigning the same row again
                // does nothing and raises no notification.
                if (_diaryResult != value)
                {
                    if (this.DiaryResult != null)
                    {
                        _updateHandler.Detach(this.DiaryResult);
                        this.DiaryResult.PropertyChanged -= Result_PropertyChanged;
                    }

                    _diaryResult = value;

                    if (this.DiaryResult != null)
                    {
                        _updateHandler.Attach(this.DiaryResult);
                        this.DiaryResult.PropertyChanged += Result_PropertyChanged;
                    }

                    this.OnPropertyChanged(() => this.DiaryResult);
                }
            }
        }


        protected override bool OnValidate()
        {
            bool valid = true;

            this.Form.ClearValidation();

            // WageHours is nullable, so null <= 0 is false and a missing value passes this check;
            // it is left to the required-field check. A value of 0 or -1 is flagged here.
            if (this.DiaryResult.WageHours <= 0)
            {
                Form.SetFieldInvalid(_hoursField, string.Format(CultureInfo.CurrentCulture, Ifs.Uma.UI.Properties.Resources.FieldIsRequired, _hoursField.Name));
                valid = false;
            }

            // ValidateRequiredFields is evaluated before the && short-circuits, so its messages
            // are set even when the hours check has already failed.
            return this.Form.ValidateRequiredFields(false) && valid;
        }

        protected override async Task OnSaveChangesAsync()
        {

            await _updateHandler.SubmitChangesAsync();
            _parameters.Single.MarkChanged();

            // Only a transition edit asks the parent to sync after saving.
            if (_parameters.IsTransitionEdit)
            {
                _parameters.Single.Parent.RequestSync();
            }
        }

        protected override async Task OnCancelChangesAsync()
        {
            // Reloads the original line and discards the handler's pending changes. A null line
            // rebuilds a blank new row.
            await this.InitializeData(_parameters.WageHoursLine);            
        }

        protected override async Task<bool> OnDeleteAsync()
        {
            if (!await this.CanDeleteItem())
            {
                return false;
            }
            // Pending edits are dropped first so they are not submitted together with the delete.
            _updateHandler.ForgetChanges();

            if (_parameters.IsTransitionEdit)
            {
                await _parameters.Transition.Delete();

                _parameters.Single.Parent.RequestSync();
            }
            else
            {
                _updateHandler.DeleteOnSubmit(this.DiaryResult);
                await _updateHandler.SubmitChangesAsync();

                // Records the removed row in the parent's data after the delete has been
                // submitted.
                _parameters.Single.Parent.Data.AddDeletedRow(this.DiaryResult);
            }


            _parameters.Single.MarkChanged();

            if (OnAfterDelete != null)
            {
                OnAfterDelete(this, EventArgs.Empty);
            }

            return true;
        }

        private async Task<bool> CanDeleteItem()
        {
            // A Cancel answer makes OnDeleteAsync return false without changing anything.
            return await _dialogService.Confirm(null, Resources.DeleteEntryConfirm, Resources.Delete, ConfirmationType.OKCancel);
        }

        protected override Form OnSetupForm()
        {
            var builder = _uiController.CreateFormBuilder<WageCodeHoursFormData>(this, FormName);

            _header = builder.AddHeaderField("ResultsHeader");
            builder.AddRowFields<TimePersDiaryResultRow>(i => i.DiaryResult, false);
            var wageCodeField = builder.GetField(builder.Path<string>(i => i.DiaryResult.WageCode));
            // The lookup field reuses the generated wage code field's name, is bound to
            // WageCodeLookup, and opens the lookup through its command.
            _wageCodeLookupField = builder.AddLookupField(wageCodeField.Name, i => i.WageCodeLookup, this._uiController, wageCodeField);
            _wageCodeLookupField.Command = Ifs.Uma.UI.Command.FromMethod(this.OnLookupWageCode);
            builder.GetField(builder.Path<string>(i => i.DiaryResult.WageName)).FixName();

            // Compact and regular layouts list the same fields in the same order: header, wage
            // code lookup, wage name, hours.
            builder.SetCompactLayout(
                new [] { _header.Id },
                new [] { _wageCodeLookupField.Id },
                new [] { builder.Path<string>(i => i.DiaryResult.WageName) },
                new [] { builder.Path<double?>(i => i.DiaryResult.WageHours) });
            
            builder.SetRegularLayout(
                new [] { _header.Id },
                new [] { _wageCodeLookupField.Id },
                new [] { builder.Path<string>(i => i.DiaryResult.WageName) },
                new [] { builder.Path<double?>(i => i.DiaryResult.WageHours) });
            
            _hoursField = builder.GetField(builder.Path<double?>(i => i.DiaryResult.WageHours));
            
            builder.GetField(builder.Path<string>(i => i.DiaryResult.WageName)).IsReadOnly = true;
            builder.GetField(builder.Path<double?>(i => i.DiaryResult.WageHours)).Editability = FieldEditability.Editable;
            // Wage code can only be changed through the lookup command; hours stay directly
            // editable.
            _wageCodeLookupField.Editability = FieldEditability.ReadOnly;
            // Shows two decimals, so 7.5 hours display as 7.50.
            builder.GetField(builder.Path<double?>(i => i.DiaryResult.WageHours)).StringFormat = "0.00";

            return builder.Form;
        }

        public async Task LoadAsync(WageCodeHoursParameters parameters)
        {
            // Dereferences parameters before storing them, so a null argument fails here.
            _header.Value = parameters.Single.Day.LongTitle;
            _parameters = parameters;
            await this.InitializeData(_parameters.WageHoursLine);
        }

        public void Dispose()
        {
            // Assigning null detaches the row from the update handler and removes the change
            // subscription.
            this.DiaryResult = null;
        }

        private async Task InitializeData(TimePersDiaryResultRow row)
        {
            _syncMismatch = false;
            if (row != null)
            {
                var syncedRow = await _data.GetTimePersDiaryResultAsync(row.AccountDate, row.CompanyId, row.EmpNo, row.OrgCode, row.TransactionType, row.WageCode, row.WageGrp);

                _syncMismatch = syncedRow != null;
            }
            
            FieldEditState state = FieldEditState.Edit;

            // A missing line becomes a new manual entry for the day and employee. OrgCode is null
            // when the day has no schedule info, and the form opens in Add state.
            if (row == null)
            {
                var day = _parameters.Single;
                 
                row = new TimePersDiaryResultRow();
                row.AccountDate = (DateTime)day.Day;
                row.CompanyId = day.Employee.CompanyId;
                row.EmpNo = day.Employee.EmpNo;
                row.OrgCode = day.EmpDailyScheduleInfo != null ? day.EmpDailyScheduleInfo.OrgCode : null;
                row.TransactionType = TimePersResultType.Manually;
                state = FieldEditState.Add;
                
            }

            _updateHandler.ForgetChanges();

            // Example: a new row outside a transition edit gets Add if the parent allows editing
            // it, otherwise ReadOnly. The next line forces ReadOnly whenever the day's edit
            // options are disabled, even for transition edits.
            this.Form.EditState = _parameters.IsTransitionEdit ? FieldEditState.Edit : _parameters.Single.Parent.CanEditRecord(row) ? state : FieldEditState.ReadOnly;
            this.Form.EditState = _parameters.Single.Day.EnableDayEditOptions ? this.Form.EditState : FieldEditState.ReadOnly;
            this.Form.ClearValidation();
            this.DiaryResult = row;
            
            // Cleared last, after the row is assigned, so a freshly loaded form starts without
            // changes.
            this.HasChanges = false;
        }

        /// <summary>
        /// async void because it runs as a field command. It does nothing when no row is loaded.
        /// </summary>
        private async void OnLookupWageCode()
        {
            if (this.DiaryResult == null) { return; }

            var result = await _lookupService.LookupWageCode(_data, this.DiaryResult.WageCode, _parameters.Single.GetPermittedWageCodes(_parameters.Single.PermittedWageGroups));
            if (!result.Canceled)
            {
                if (result.Item != null)
                {
                    // A wage code with no default group gets the enum's default value.
                    this.DiaryResult.WageGrp = result.Item.DefWageGrp.GetValueOrDefault();
                    this.DiaryResult.WageClass = result.Item.WageClass;
                    this.DiaryResult.WageCode = result.Item.WageCode;
                    this.DiaryResult.WageName = result.Item.WageName;
                }
                else
                {
                    // A lookup that is confirmed without a selection clears the wage code and
                    // resets the group to Normal. A cancelled lookup leaves the row untouched.
                    this.DiaryResult.WageGrp = WageGroup.Normal;
                    this.DiaryResult.WageClass = null;
                    this.DiaryResult.WageCode = null;
                    this.DiaryResult.WageName = null;
                }
            }
        }

        private void Result_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Fires for any property of the current row, including values set by the wage code
            // lookup.
            this.HasChanges = true;
        }
    }
}
