/*
 * Backs a form for adding, editing or deleting one project transaction row for an employee's day,
 * with the row tracked by an update handler. The constructor builds the fields and layouts through
 * OnSetupForm. LoadAsync then stores the parameters and calls InitializeData, which picks the edit
 * state and assigns ProjectResult. The ProjectResult setter attaches the row to the update handler
 * and watches its property changes to set HasChanges. Save, cancel, delete and the activity lookup
 * all act on that current row and on the parent data reached through the parameters; transition
 * edits ask the parent to sync afterwards.
 */
using System;
using System.Threading.Tasks;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.UI.Fields;
using System.ComponentModel;
using Ifs.Uma.Framework.UI;
using Ifs.Uma.Framework.Data;
using TimeTracker.Data;
using Ifs.Uma.Data;
using Ifs.Uma.UI.Services;
using TimeTracker.Core.Helpers;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Parameters;
using Resources = TimeTracker.Localisation.Resources;
using Ifs.Uma.UI;
using System.Globalization;
using Ifs.Uma.Controls;
using Ifs.Uma.UI.Summaries;
using System.Linq;

namespace TimeTracker.Core.Forms
{
    /// <summary>
    /// Holds no row until LoadAsync runs, and Dispose releases the row by clearing ProjectResult.
    /// </summary>
    public class ProjectHoursFormData : FormData, IDisposable
    {
        /// <summary>
        /// Raised only after a delete that the user confirmed and that has completed.
        /// </summary>
        public EventHandler OnAfterDelete;

        private readonly IUiController _uiController;
        private readonly IDataHandler _data;
        private readonly IUpdateHandler _updateHandler;
        private readonly IDialogService _dialogService;
        private ILookupService _lookupService;
        /// <summary>
        /// Reset to false on each InitializeData, then set true only when the data handler finds a
        /// stored row with the same ProjectTransactionSeq.
        /// </summary>
        bool _syncMismatch;

        /// <summary>
        /// Assigned in LoadAsync; most members dereference it, so they rely on LoadAsync having
        /// run.
        /// </summary>
        private ProjectHoursParameters _parameters;
        private const string FormName = "ProjectHours";

        private HeaderField _header;
        private DoubleField _hoursField;
        private LookupField _projectActivityLookupField;

        private ProjectTransactionRow _projectResult;

        public ProjectHoursFormData(IDataHandler data, IUiController uiController, IUpdateHandler updateHandler, IDialogService dialogService, ILookupService lookupService)
        {
            this._data = data;
            this._uiController = uiController;
            this._updateHandler = updateHandler;
            this._dialogService = dialogService;
            this._lookupService = lookupService;

            this.SetupForm();
        }

        public ProjectTransactionRow ProjectResult
        {
            get
            {
                return this._projectResult;
            }
            // Swapping rows detaches the old row from the update handler and unsubscribes from it
            // first, so later edits to a discarded row are neither submitted nor counted as form
            // changes.
            set
            {
                if (this._projectResult != value)
                {
                    if (this.ProjectResult != null)
                    {
                        this._updateHandler.Detach(this.ProjectResult);
                        this.ProjectResult.PropertyChanged -= this.Result_PropertyChanged;
                    }
                    this._projectResult = value;
                    if (this.ProjectResult != null)
                    {
                        this._updateHandler.Attach(this.ProjectResult);
                        this.ProjectResult.PropertyChanged += this.Result_PropertyChanged;
                    }

                    this.OnPropertyChanged(() => this.ProjectResult);
                }
            }
        }

        /// <summary>
        /// Rebuilt on every get by searching the day's ProjectActivities for the current row's
        /// ActivityLinkPseudoId; it feeds the activity lookup field.
        /// </summary>
        private ProjectActivitySummary ProjectActivityLookup
        {
            get
            {
                if (this.ProjectResult != null)
                {
                    // When no activity matches the row's ActivityLinkPseudoId, FirstOrDefault
                    // yields null and that null is wrapped in the summary.
                    return new ProjectActivitySummary(this._parameters.Single.ProjectActivities.FirstOrDefault(i => i.ActivityLinkPseudoId == ProjectResult.ActivityLinkPseudoId));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Deleting needs the form in Edit state and a non-transition edit, so new rows, read-only
        /// rows and transition edits cannot be deleted here.
        /// </summary>
        public Boolean CanDelete => (this.Form.EditState == FieldEditState.Edit) && !this._parameters.IsTransitionEdit;

        protected override bool OnValidate()
        {
            this.Form.ClearValidation();
            var valid = true;

            // Only an explicit zero is flagged here; a null quantity passes this check and is left
            // to required-field validation, and negative hours pass because the field is signed.
            if (this.ProjectResult.InternalQuantity != null && this.ProjectResult.InternalQuantity == 0)
            {
                Form.SetFieldInvalid(this._hoursField, string.Format(CultureInfo.CurrentCulture, Ifs.Uma.UI.Properties.Resources.FieldIsRequired, this._hoursField.Name));
                valid = false;
            }
            // Both checks run even if hours already failed, so every invalid field is marked at
            // once.
            var requiredFieldsValid = base.Form.ValidateRequiredFields();
            return requiredFieldsValid && valid;
        }

        protected override async Task OnSaveChangesAsync()
        {
            // A new row needs a sequence number before submit; it is derived from the sequences
            // already in the parent's transactions, and ?. passes null when that list is null.
            if (this.Form.EditState == FieldEditState.Add)
                this.ProjectResult.ProjectTransactionSeq = (this._parameters.Single.Parent.Data.ProjectTransactions?.Select(i => i.ProjectTransactionSeq)).TempSequenceNumber();

            await this._updateHandler.SubmitChangesAsync();

            // Marks the day as changed only after the submit succeeds; an exception from
            // SubmitChangesAsync skips this and the sync request.
            this._parameters.Single.MarkChanged();

            if (this._parameters.IsTransitionEdit)
                this._parameters.Single.Parent.RequestSync();
        }

        protected override async Task OnCancelChangesAsync()
        {
            // Cancelling reloads from the original ProjectHoursLine, which discards pending
            // changes and resets edit state and HasChanges.
            await this.InitializeData(this._parameters.ProjectHoursLine);
        }

        protected override async Task<bool> OnDeleteAsync()
        {
            // Returns false without changes when the user cancels the confirmation.
            if (!await CanDeleteItem()) return false;

            // Pending unsaved edits are dropped first so they are not submitted along with the
            // delete.
            _updateHandler.ForgetChanges();

            // A transition edit deletes through the transition object and asks the parent to sync;
            // otherwise the row is deleted through the update handler and then recorded in the
            // parent's deleted rows.
            if (this._parameters.IsTransitionEdit)
            {
                await this._parameters.Transition.Delete();
                this._parameters.Single.Parent.RequestSync();
            }
            else
            {
                _updateHandler.DeleteOnSubmit(this.ProjectResult);
                await _updateHandler.SubmitChangesAsync();
                this._parameters.Single.Parent.Data.AddDeletedRow(this.ProjectResult);
            }

            _parameters.Single.MarkChanged();

            OnAfterDelete?.Invoke(this, EventArgs.Empty);

            return true;
        }

        private async Task<bool> CanDeleteItem()
        {
            return await _dialogService.Confirm(message: Resources.DeleteEntryConfirm, caption: Resources.Delete, confirm: ConfirmationType.OKCancel);
        }

        protected override Form OnSetupForm()
        {
            // Builds the fields, both layouts and field properties in one pass; the constructor
            // calls this through SetupForm before any row exists.
            var formbuilder = this._uiController.CreateFormBuilder(this, FormName);

            this._header = formbuilder.AddHeaderField("Header", string.Empty);

            formbuilder.AddRowFields(i => i.ProjectResult);
            var activityShortNameField = formbuilder.GetField(p => p.ProjectResult.ActivityShortName);
            // The lookup field is created with the ActivityShortName field passed in, and it reads
            // its value from ProjectActivityLookup.
            this._projectActivityLookupField = formbuilder.AddLookupField(activityShortNameField.Name, i => i.ProjectActivityLookup, this._uiController, activityShortNameField);
            this._projectActivityLookupField.Command = Command.FromMethod(this.OnLookupProjectActivity);
            _projectActivityLookupField.IsRequired = true;

            // Each array is one layout row; cost code and its description share a row. The regular
            // layout uses the same arrays in the same order.
            formbuilder.SetCompactLayout(
            new[] { this._header.Id }, new[] { this._projectActivityLookupField.Id },
            new[] { formbuilder.Path(i => i.ProjectResult.ProjectName) }, new[] { formbuilder.Path(i => i.ProjectResult.ActivityDesc) },
            new[] { formbuilder.Path(i => i.ProjectResult.ReportCostCode), formbuilder.Path(i => i.ProjectResult.ReportCodeDesc) },
            new[] { formbuilder.Path(i => i.ProjectResult.InternalQuantity) },
            new[] { formbuilder.Path(i => i.ProjectResult.InternalComments) },
            new[] { formbuilder.Path(i => i.ProjectResult.InvoiceComments) });

            formbuilder.SetRegularLayout(
            new[] { this._header.Id }, new[] { this._projectActivityLookupField.Id }, new[] { formbuilder.Path(i => i.ProjectResult.ProjectName) }, new[] { formbuilder.Path(i => i.ProjectResult.ActivityDesc) },
            new[] { formbuilder.Path(i => i.ProjectResult.ReportCostCode), formbuilder.Path(i => i.ProjectResult.ReportCodeDesc) },
            new[] { formbuilder.Path(i => i.ProjectResult.InternalQuantity) },
            new[] { formbuilder.Path(i => i.ProjectResult.InternalComments) },
            new[] { formbuilder.Path(i => i.ProjectResult.InvoiceComments) }
            );

            // The cast requires InternalQuantity to be generated as a DoubleField. The field is
            // kept so OnValidate can mark it invalid.
            this._hoursField = (DoubleField)formbuilder.GetField(i => i.ProjectResult.InternalQuantity);
            this._hoursField.IsSigned = true;
            this._hoursField.StringFormat = "0.00";
            // Project, activity and report-cost fields are read-only because
            // OnLookupProjectActivity fills them from the chosen activity.
            formbuilder.GetField(i => i.ProjectResult.ActivityDesc).IsReadOnly = true;
            formbuilder.GetField(i => i.ProjectResult.ProjectName).IsReadOnly = true;
            formbuilder.GetField(i => i.ProjectResult.ReportCostCode).IsReadOnly = true;
            formbuilder.GetField(i => i.ProjectResult.ReportCodeDesc).IsReadOnly = true;

            formbuilder.GetField(i => i.ProjectResult.ActivityDesc).FixName();
            formbuilder.GetField(i => i.ProjectResult.ProjectName).FixName();
            formbuilder.GetField(i => i.ProjectResult.ReportCodeDesc).Name = Resources.Description;

            this._projectActivityLookupField.Editability = FieldEditability.Lock;
            formbuilder.GetField(i => i.ProjectResult.ActivityShortName).Editability = FieldEditability.Lock;
            formbuilder.GetField(i => i.ProjectResult.InternalQuantity).Editability = FieldEditability.Lock;
            formbuilder.GetField(i => i.ProjectResult.InternalComments).Editability = FieldEditability.Lock;
            formbuilder.GetField(i => i.ProjectResult.InvoiceComments).Editability = FieldEditability.Lock;
            formbuilder.GetField(i => i.ProjectResult.InternalQuantity).Name = Resources.Hours;
            return formbuilder.Form;
        }

        public async Task LoadAsync(ProjectHoursParameters parameters)
        {
            // The header is set from the day title before the parameters are stored;
            // InitializeData must run after _parameters is assigned because it reads them.
            this._header.Value = parameters.Single.Day.LongTitle;

            this._parameters = parameters;
            await this.InitializeData(this._parameters.ProjectHoursLine);
        }

        public void Dispose()
        {
            ProjectResult = null;
        }

        private async Task InitializeData(ProjectTransactionRow result)
        {
            _syncMismatch = false;

            // For an existing row, checks whether the data handler can find a stored row with the
            // same sequence.
            if (result != null)
            {
                var row = await _data.GetProjectTransactionAsync(result.ProjectTransactionSeq);
                _syncMismatch = row != null ? true : false;
            }

            FieldEditState editState = FieldEditState.Edit;

            // No line means a new entry: a fresh row is seeded with the day's date, company,
            // employee and the schedule's org code (null when no schedule info), and the form
            // opens in Add state.
            if (result == null)
            {
                var day = this._parameters.Single;
                result = new ProjectTransactionRow()
                {
                    AccountDate = (DateTime)day.Day,
                    CompanyId = day.Employee.CompanyId,
                    EmpNo = day.Employee.EmpNo,
                    OrgCode = day.EmpDailyScheduleInfo?.OrgCode
                };
                editState = FieldEditState.Add;
            }

            _updateHandler.ForgetChanges();
            // Example: a transition edit is always Edit; otherwise Add or Edit is used if the
            // parent allows editing the row, else ReadOnly. The next line then forces ReadOnly
            // whenever the day disables edit options, overriding all of these.
            this.Form.EditState = this._parameters.IsTransitionEdit ? FieldEditState.Edit : this._parameters.Single.Parent.CanEditRecord(result) ? editState : FieldEditState.ReadOnly;
            this.Form.EditState = !this._parameters.Single.Day.EnableDayEditOptions ? FieldEditState.ReadOnly : this.Form.EditState;
            this.Form.ClearValidation();

            // Assigned after the edit state is set and pending changes are cleared, so the form
            // binds to the new row in its final state.
            ProjectResult = result;

            // Cleared last so loading a row does not count as a user edit; after this, any
            // property change on the row sets it again.
            this.HasChanges = false;
        }

        private void Result_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.HasChanges = true;
        }

        /// <summary>
        /// async void because it runs as a field command; it does nothing when no row is loaded.
        /// </summary>
        private async void OnLookupProjectActivity()
        {
            if (this.ProjectResult == null)
                return;

            var result = await this._lookupService.LookupProjectActivity(this._data, this.ProjectResult.ActivityLinkPseudoId, this._parameters.Single.ProjectActivities);
            // A cancelled lookup leaves the row unchanged; a lookup that returns no item clears
            // all activity-related fields instead.
            if (!result.Canceled)
            {
                if (result.Item != null)
                {
                    // Copies the chosen activity's project, sub-project and report-cost data onto
                    // the row so the read-only fields show it; any change events these sets raise
                    // mark the form changed.
                    ProjectResult.ActivityLinkPseudoId = result.Item.ActivityLinkPseudoId;
                    ProjectResult.ActivityDesc = result.Item.Description;
                    ProjectResult.ActivityShortName = result.Item.ShortName;
                    ProjectResult.ProjectId = result.Item.ProjectId;
                    ProjectResult.ProjectName = result.Item.ProjectName;
                    ProjectResult.SubProjectId = result.Item.SubProjectId;
                    ProjectResult.SubProjectDesc = result.Item.SubProjDesc;
                    ProjectResult.ReportCodeDesc = result.Item.ReportCostName;
                    ProjectResult.ReportCostCode = result.Item.ReportCostCode;
                }
                else
                {
                    // Without an item, ActivityLinkPseudoId is set to Int32.MinValue and each
                    // descriptive field is cleared to null.
                    ProjectResult.ActivityLinkPseudoId = Int32.MinValue;
                    ProjectResult.ActivityDesc = null;
                    ProjectResult.ActivityShortName = null;
                    ProjectResult.ProjectId = null;
                    ProjectResult.ProjectName = null;
                    ProjectResult.SubProjectId = null;
                    ProjectResult.SubProjectDesc = null;
                    ProjectResult.ReportCodeDesc = null;
                    ProjectResult.ReportCostCode = null;
                }
            }
        }
    }
}
