/*
 * Backs an edit form for one work-order hours row belonging to an employee's day. The constructor
 * stores its services and builds the fields, and LoadAsync must then run before anything else,
 * because every getter, lookup, save and delete reads the parameters it stores. InitializeData
 * loads an existing row or creates a blank one, picks the form's edit state and assigns
 * WorkOrderResult, which attaches that row to the update handler and watches it for changes.
 * Lookup commands open pickers and copy the chosen keys and descriptions into the row. Save and
 * delete go through the update handler (or the transition, for transition edits), mark the day as
 * changed and then reload or raise OnAfterDelete.
 */
using System;
using System.Globalization;
using System.Linq;
using Ifs.Uma.Controls.Calendar;
using Ifs.Uma.Controls.Calendar.Extensions;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Framework.Messages.Services;
using Ifs.Uma.Framework.Profiles;
using Ifs.Uma.Framework.UI;
using Ifs.Uma.UI;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Services;
using Ifs.Uma.UI.Summaries;
using TimeTracker.Core.Helpers;
using Ifs.Uma.Database;
using TimeTracker.Core.Interfaces;
using System.Threading.Tasks;
using TimeTracker.Core.Parameters;
using TimeTracker.Data;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.Data;
using Command = Ifs.Uma.UI.Command;
using resources = TimeTracker.Localisation.Resources;

namespace TimeTracker.Core.Forms
{
    public class WorkOrderHoursFormData : FormData, IDisposable
    {
        /// <summary>
        /// Raised by OnDeleteAsync with this form as sender, only after the delete has gone through
        /// and the day has been marked changed.
        /// </summary>
        public EventHandler OnAfterDelete;

        readonly IUiController _uiController;
        readonly IDataHandler _data;
        readonly IUpdateHandler _updateHandler;
        readonly IDialogService _dialogService;
        readonly ILookupService _lookupService;
        readonly IRoamingProfile _roamingProfile;

        bool _syncMismatch;  // set to true if we selecting records which have been modified since previous sync
        /// <summary>
        /// Assigned only by LoadAsync, so lookups, validation, save and delete all depend on
        /// LoadAsync having run first.
        /// </summary>
        WorkOrderHoursParameters _parameters;
        const string FormName = "WorkOrderHours";

        /// <summary>
        /// Shows the day's long title, set in LoadAsync.
        /// </summary>
        HeaderField _header;
        /// <summary>
        /// Kept so OnValidate can mark the hours field and name it in the required-field message.
        /// </summary>
        DoubleField _hoursField;
        public WorkOrderHoursFormData(
            IDataHandler data,
            IUiController uiController,
            IUpdateHandler updateHandler,
            IDialogService dialogService,
            ILookupService lookupService,
            IRoamingProfile roamingProfile)
        {
            _data = data;
            _uiController = uiController;
            _updateHandler = updateHandler;
            _dialogService = dialogService;
            _lookupService = lookupService;
            _roamingProfile = roamingProfile;

            SetupForm();
        }
       
        /// <summary>
        /// Passed as the filter to the sales part lookup.
        /// </summary>
        private string _contract;
        /// <summary>
        /// Holds the work order number from the last confirmed work order pick.
        /// </summary>
        private long _WoNo;
        /// <summary>
        /// Passed as the filter to the work order lookup.
        /// </summary>
        private string _MaintOrg;

        /// <summary>
        /// Only the current row is attached to the update handler and watched for changes.
        /// Assigning the same reference does nothing, so no detach or reattach happens for it.
        /// </summary>
        public WorkOrderCodingRow WorkOrderResult
        {
            get { return _workOrderResult; }
            set
            {
                if (_workOrderResult != value)
                {
                    // At this point the getter still returns the old row, so the detach and the
                    // unsubscribe act on the row being replaced.
                    if (WorkOrderResult != null)
                    {
                        _updateHandler.Detach(WorkOrderResult);
                        WorkOrderResult.PropertyChanged -= Result_PropertyChanged;
                    }

                    _workOrderResult = value;

                    // Now the getter returns the new row, so it is the one attached. Its later
                    // edits go through SubmitChangesAsync and set HasChanges.
                    if (WorkOrderResult != null)
                    {
                        _updateHandler.Attach(WorkOrderResult);
                        WorkOrderResult.PropertyChanged += Result_PropertyChanged;
                    }

                    OnPropertyChanged(() => WorkOrderResult);
                }
            }
        }

        LookupField _workOrderLookupField;
        LookupField _workOrderTaskLookupField;
        LookupField _resourceGroupLookupField;
        LookupField _workOrderPlanningLookupField;
        LookupField _salesPartLookupField;
        LookupField _workOrderTimeTypeLookupField;

        WorkOrderCodingRow _workOrderResult;
        /// <summary>
        /// Each summary getter finds the first parameter row whose key matches the current row,
        /// here TaskSeq. For example, TaskSeq 5 picks the first task row with TaskSeq 5. If nothing
        /// matches, FirstOrDefault hands null to the summary. With no current row the getter
        /// returns null.
        /// </summary>
        private WorkOrderTaskSummary WorkOrderTaskLookup
        {
            get
            {
                if (WorkOrderResult != null)
                {
                    var item = _parameters.Single.WorkOrderTaskRows.FirstOrDefault(i => i.TaskSeq == WorkOrderResult.TaskSeq);
                    return new WorkOrderTaskSummary(item);
                }
                return null;
            }
        }
        /// <summary>
        /// Matches on ResourceGroupSeq against ResourceParentSeq, the key that
        /// OnLookupResourceGroup sets.
        /// </summary>
        private WorkOrderResourceGroupSummary ResourceGroupLookup
        {
            get
            {
                if (WorkOrderResult != null)
                {
                    var item = _parameters.Single.ResourceGroupRows.FirstOrDefault(i => i.ResourceParentSeq == WorkOrderResult.ResourceGroupSeq);
                    return new WorkOrderResourceGroupSummary(item);
                }
                return null;
            }
        }
        /// <summary>
        /// Matches on the row's WoNo.
        /// </summary>
        private WorkOrderSummary WorkOrderLookup
        {
            get
            {
                if (WorkOrderResult != null)
                {
                    var item = _parameters.Single.WorkOrderRows.FirstOrDefault(i => i.WoNo == WorkOrderResult.WoNo);
                    return new WorkOrderSummary(item);
                }
                return null;
            }
        }
        /// <summary>
        /// Matches on SalesPartNo.
        /// </summary>
        private WorkOrderSalesPartSummary SalesPartLookup
        {
            get
            {
                if (WorkOrderResult != null)
                {
                    var item = _parameters.Single.SalesPartRows.FirstOrDefault(i => i.SalesPartNo == WorkOrderResult.SalesPartNo);
                    return new WorkOrderSalesPartSummary(item);
                }
                return null;
            }
        }

        /// <summary>
        /// Matches on PlanLineNo.
        /// </summary>
        private WorkOrderPlanningSummary WorkOrderPlanningLookup
        {
            get
            {
                if (WorkOrderResult != null)
                {
                    var item = _parameters.Single.WorkOrderPlanningRows.FirstOrDefault(i => i.PlanLineNo == WorkOrderResult.PlanLineNo);
                    return new WorkOrderPlanningSummary(item);
                }
                return null;
            }
        }
        /// <summary>
        /// Matches on TimeTypeId.
        /// </summary>
        private WorkOrderTimeTypeSummary TimeTypeLookup
        {
            get
            {
                if (WorkOrderResult != null)
                {
                    var item = _parameters.Single.WorkOrderTimeTypeRows.FirstOrDefault(i => i.TimeTypeId == WorkOrderResult.TimeTypeId);
                    return new WorkOrderTimeTypeSummary(item);
                }
                return null;
            }
        }

        /// <summary>
        /// True only while an existing record is being edited and the form is not in transition
        /// edit. Add mode and read-only mode both give false.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return Form.EditState == FieldEditState.Edit && !_parameters.IsTransitionEdit;
            }
        }

        /// <summary>
        /// Required-field checking runs first, so it always marks missing fields even when the
        /// hours check fails. Only a quantity of exactly zero is rejected here; negative hours pass
        /// because the field is signed. For example, Quantity 0 with every other required field
        /// filled returns false and marks only the hours field.
        /// </summary>
        protected override bool OnValidate()
        {
            Form.ClearValidation();

            var canSave = true;

            if (WorkOrderResult.Quantity == 0)
            {
                Form.SetFieldInvalid(_hoursField, string.Format(CultureInfo.CurrentCulture, Ifs.Uma.UI.Properties.Resources.FieldIsRequired, _hoursField.Name));
                canSave = false;
            }

            return Form.ValidateRequiredFields() && canSave;
        }

        /// <summary>
        /// New rows get a TransactionId from TempSequenceNumber over the ids already on the day. If
        /// the day has no coding list, the null-conditional passes null to it. After submitting,
        /// the form reloads from the parameters' row, which resets the edit state and HasChanges;
        /// if that row is null, a fresh blank row is started.
        /// </summary>
        protected override async Task OnSaveChangesAsync()
        {
                // generate new TransactionId
                if (Form.EditState == FieldEditState.Add)
                    WorkOrderResult.TransactionId = (_parameters.Single.Parent.Data.WorkOrderCodings?.Select(i => i.TransactionId)).TempSequenceNumber();

                await _updateHandler.SubmitChangesAsync();
                // Marks the day as changed whether or not this was a transition edit. Transition
                // edits also ask the parent to sync.
                _parameters.Single.MarkChanged();
                if (_parameters.IsTransitionEdit)
                    _parameters.Single.Parent.RequestSync();

                await InitializeData(_parameters.WorkOrderCodingRow);
        }

        /// <summary>
        /// Rebuilds the form through InitializeData, which forgets pending changes and assigns the
        /// row again.
        /// </summary>
        protected override async Task OnCancelChangesAsync()
        {
                await InitializeData(_parameters.WorkOrderCodingRow);
        }

        /// <summary>
        /// Returns false without touching anything if the user declines. Pending edits are
        /// forgotten first so they are not submitted along with the delete.
        /// </summary>
        protected override async Task<bool> OnDeleteAsync()
        {
            if (!(await CanDeleteItem()))
                return false;

            _updateHandler.ForgetChanges();

            if (_parameters.IsTransitionEdit)
            {
                await _parameters.Transition.Delete();
                _parameters.Single.Parent.RequestSync();  // ensure regeneration on next Calendar load
            }
            else
            {
                // The delete is queued and submitted, and only then added to the parent's deleted
                // rows.
                _updateHandler.DeleteOnSubmit(WorkOrderResult);
                await _updateHandler.SubmitChangesAsync();
                _parameters.Single.Parent.Data.AddDeletedRow(WorkOrderResult);
            }

            _parameters.Single.MarkChanged();

            OnAfterDelete?.Invoke(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Asks a question-style confirmation with no title; returns the user's answer.
        /// </summary>
        async Task<bool> CanDeleteItem()
        {
            return await _dialogService.Confirm(null, resources.DeleteEntryConfirm, resources.Delete, ConfirmationType.Question);
        }

        /// <summary>
        /// Builds the fields from the row's properties. Each key field is then paired with a lookup
        /// field of the same name, bound to the matching summary getter. Lookup fields are
        /// read-only, so their values change only through their command's picker. Work order and
        /// task are required; resource group, sales part, planning and time type are optional.
        /// </summary>
        protected override Form OnSetupForm()
        {
            var builder = _uiController.CreateFormBuilder(this, "WorkOrderTimeReport");


            builder.AddRowFields(x => x.WorkOrderResult, true, "Work Order");
            _header = builder.AddHeaderField("Header", string.Empty);

            // Same pattern for each key: take the generated field for the property, wrap it in a
            // lookup field bound to the summary, and attach the picker command.
            var woNoField = builder.GetField(builder.Path(x => x.WorkOrderResult.WoNo));
            _workOrderLookupField = builder.AddLookupField(woNoField.Name, x => x.WorkOrderLookup, _uiController, woNoField);
            _workOrderLookupField.Command = Command.FromMethod(OnLookupWorkOrder);
            _workOrderLookupField.IsRequired = true;
            _workOrderLookupField.Editability = FieldEditability.ReadOnly;

            var taskSeqField = builder.GetField(builder.Path(x => x.WorkOrderResult.TaskSeq));
            _workOrderTaskLookupField = builder.AddLookupField(taskSeqField.Name, x => x.WorkOrderTaskLookup, _uiController, taskSeqField);
            _workOrderTaskLookupField.Command = Command.FromMethod(OnLookupWorkOrderTask);
            _workOrderTaskLookupField.IsRequired = true;
            _workOrderTaskLookupField.Editability = FieldEditability.ReadOnly;

            var resourceGroupField = builder.GetField(builder.Path(x => x.WorkOrderResult.ResourceGroup));
            _resourceGroupLookupField = builder.AddLookupField(resourceGroupField.Name, x => x.ResourceGroupLookup, _uiController, resourceGroupField);
            _resourceGroupLookupField.Command = Command.FromMethod(OnLookupResourceGroup);
            _resourceGroupLookupField.IsRequired = false;
            _resourceGroupLookupField.Editability = FieldEditability.ReadOnly;

            var salesPartNoField = builder.GetField(builder.Path(x => x.WorkOrderResult.SalesPartNo));
            _salesPartLookupField = builder.AddLookupField(salesPartNoField.Name, x => x.SalesPartLookup, _uiController, salesPartNoField);
            _salesPartLookupField.Command = Command.FromMethod(OnLookupSalesPart);
            _salesPartLookupField.IsRequired = false;
            _salesPartLookupField.Editability = FieldEditability.ReadOnly;

            var planLineNoField = builder.GetField(builder.Path(x => x.WorkOrderResult.PlanLineNo));
            _workOrderPlanningLookupField = builder.AddLookupField(planLineNoField.Name, x => x.WorkOrderPlanningLookup, _uiController, planLineNoField);
            _workOrderPlanningLookupField.Command = Command.FromMethod(OnLookupWorkOrderPlanning);
            _workOrderPlanningLookupField.IsRequired = false;
            _workOrderPlanningLookupField.Editability = FieldEditability.ReadOnly;

            var timeTypeIdField = builder.GetField(builder.Path(x => x.WorkOrderResult.TimeTypeId));
            _workOrderTimeTypeLookupField = builder.AddLookupField(timeTypeIdField.Name, x => x.TimeTypeLookup, _uiController, timeTypeIdField);
            _workOrderTimeTypeLookupField.Command = Command.FromMethod(OnLookupWorkOrderTimeType);
            _workOrderTimeTypeLookupField.IsRequired = false;
            _workOrderTimeTypeLookupField.Editability = FieldEditability.ReadOnly;

            // Compact layout places one field per row, with each description on its own row under
            // its lookup.
            builder.SetCompactLayout(new[] { _header.Id },                                                  // header row
                                     new[] { _workOrderLookupField.Id },
                                     new[] { builder.Path(x => x.WorkOrderResult.WoDesc) },
                                     new[] { _workOrderTaskLookupField.Id },
                                     new[] { builder.Path(x => x.WorkOrderResult.TaskDesc) },
                                     new[] { _resourceGroupLookupField.Id },
                                     new[] { builder.Path(x => x.WorkOrderResult.ResourceGroupDesc) },
                                     new[] { _workOrderTimeTypeLookupField.Id },
                                     new[] { _workOrderPlanningLookupField.Id },
                                     new[] { builder.Path(x => x.WorkOrderResult.Quantity) }                // hours
                                     );

            // Regular layout puts each lookup beside its description on one row.
            builder.SetRegularLayout(new[] { _header.Id },                                                  // header row
                                     new[] { _workOrderLookupField.Id, builder.Path(x => x.WorkOrderResult.WoDesc)},
                                     new[] { _workOrderTaskLookupField.Id, builder.Path(x => x.WorkOrderResult.TaskDesc)},
                                     new[] { _resourceGroupLookupField.Id, builder.Path(x => x.WorkOrderResult.ResourceGroupDesc)},
                                     new[] { _workOrderTimeTypeLookupField.Id },
                                     new[] { _workOrderPlanningLookupField.Id},
                                     new[] { builder.Path(x => x.WorkOrderResult.Quantity) }                // hours
                                     );


            // Descriptions are filled in by the lookups, not typed, and their empty labels let
            // them sit as captions beside their lookups.
            builder.GetField(builder.Path(x => x.WorkOrderResult.WoDesc)).IsReadOnly = true;
            builder.GetField(builder.Path(x => x.WorkOrderResult.TaskDesc)).IsReadOnly = true;
            builder.GetField(builder.Path(x => x.WorkOrderResult.ResourceGroupDesc)).IsReadOnly = true;
            builder.GetField(builder.Path(x => x.WorkOrderResult.SalesPartDesc)).IsReadOnly = true;

            builder.GetField(builder.Path(x => x.WorkOrderResult.WoDesc)).Label = string.Empty;
            builder.GetField(builder.Path(x => x.WorkOrderResult.TaskDesc)).Label = string.Empty;
            builder.GetField(builder.Path(x => x.WorkOrderResult.ResourceGroupDesc)).Label = string.Empty;
            builder.GetField(builder.Path(x => x.WorkOrderResult.SalesPartDesc)).Label = string.Empty;

            // The hours are typed, so the field is Editable, unlike the lookup fields; edits still
            // rely on the form's edit state.
            builder.GetField(builder.Path(x => x.WorkOrderResult.Quantity)).Editability = FieldEditability.Editable;

            builder.GetField(builder.Path(x => x.WorkOrderResult.WoDesc)).FixName();
            builder.GetField(builder.Path(x => x.WorkOrderResult.TaskDesc)).FixName();

            // The cast requires Quantity to produce a DoubleField; any other field type throws
            // InvalidCastException here. The format shows two decimals, so 7.5 hours displays as
            // 7.50.
            _hoursField = (DoubleField)builder.GetField(builder.Path(x => x.WorkOrderResult.Quantity));
            _hoursField.IsSigned = true;
            _hoursField.StringFormat = "0.00";
            _hoursField.IsRequired = true;

            return builder.Form;
        }


        /// <summary>
        /// Sets the header from the incoming parameters before storing them, then loads either the
        /// given row or a new blank one.
        /// </summary>
        public async Task LoadAsync(WorkOrderHoursParameters parameters)
        {
            _header.Value = parameters.Single.Day.LongTitle;

            _parameters = parameters;
            await InitializeData(_parameters.WorkOrderCodingRow);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Any property change on the current row flags the form as changed. InitializeData clears
        /// the flag after assigning a row, so loading does not count as an edit.
        /// </summary>
        void Result_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            HasChanges = true;
        }

        /// <summary>
        /// _syncMismatch becomes true when the store still returns a coding with this row's
        /// TransactionId. A null row leaves it false.
        /// </summary>
        private async Task InitializeData(WorkOrderCodingRow row)
        {
            _syncMismatch = false;

            if (row != null)  // known record, check wether we should disable editing because other user have synchronized changes
            {
                var codingRow = await _data.GetWorkOrderCodingAsync(row.TransactionId);
                _syncMismatch = codingRow != null;
            }

            var editState = FieldEditState.Edit;

            // A new row is stamped with the day as created and transaction date, and with the
            // employee's company and number.
            if (row == null)  // create new if null
            {
                var single = _parameters.Single;

                row = new WorkOrderCodingRow()
                {
                    CreatedDate = single.Day,
                    Company = single.Employee.CompanyId,
                    EmployeeId = single.Employee.EmpNo,
                    TransactionDate = single.Day,
                };

                editState = FieldEditState.Add;  // keep record even if it is "empty" / reverted back to "initial" state
            }

            // Called before the row is swapped, so changes pending on the previous row are not
            // carried into the next submit.
            _updateHandler.ForgetChanges();

            // Transition edits are always editable. Otherwise the parent decides between the
            // chosen Add/Edit state and read-only.
            Form.EditState = _parameters.IsTransitionEdit ? FieldEditState.Edit :
                             _parameters.Single.Parent.CanEditRecord(row) ? editState : FieldEditState.ReadOnly;

            // The day-level switch overrides everything above. For example, a transition edit on a
            // day with EnableDayEditOptions false ends up read-only.
            Form.EditState = !_parameters.Single.Day.EnableDayEditOptions ? FieldEditState.ReadOnly : Form.EditState;  // "hack" to define state on a department level

            Form.ClearValidation();

            WorkOrderResult = row;

            // Reset last, after the row assignment, so the load itself leaves no pending-change
            // flag.
            HasChanges = false;
        }

        /// <summary>
        /// Pickers run as async void command handlers, so exceptions rethrown here go to the
        /// synchronization context, not to any caller. A canceled pick leaves the row untouched. A
        /// confirmed empty pick sets WoNo to 0 and clears the description.
        /// </summary>
        private async void OnLookupWorkOrder()
        {
            try
            {
                if (WorkOrderResult == null)
                    return;
                var result = await _lookupService.LookupWorkOrder(_data, WorkOrderResult.WoNo, _parameters.Single.WorkOrderRows, _roamingProfile, _MaintOrg);
                if (!result.Canceled)
                {
                    if (result.Item != null)
                    {
                        WorkOrderResult.WoNo = result.Item.WoNo;
                        WorkOrderResult.WoDesc = result.Item.WoDesc;
                        _WoNo = result.Item.WoNo;
                    }
                    else
                    {
                        WorkOrderResult.WoNo = 0;
                        WorkOrderResult.WoDesc = null;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A canceled pick changes nothing. An empty pick sets TaskSeq to 0 and clears TaskDesc.
        /// </summary>
        private async void OnLookupWorkOrderTask()
        {
            try
            {
                if (WorkOrderResult == null)
                    return;
                // Filters by the row's current work order number, none counting as 0.
                var result = await _lookupService.LookupWorkOrderTask(_data, WorkOrderResult.TaskSeq, _parameters.Single.WorkOrderTaskRows, WorkOrderResult.WoNo ?? 0);
                if (!result.Canceled)
                {
                    if (result.Item != null)
                    {
                        WorkOrderResult.TaskSeq = result.Item.TaskSeq;
                        WorkOrderResult.TaskDesc = result.Item.TaskDesc;
                    }
                    else
                    {
                        WorkOrderResult.TaskSeq = 0;
                        WorkOrderResult.TaskDesc = null;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only a non-empty pick is applied; confirming an empty pick keeps the previous sales
        /// part.
        /// </summary>
        private async void OnLookupSalesPart()
        {
            if (WorkOrderResult == null)
                return;
            var result = await _lookupService.LookupSalesPartNo(_data, WorkOrderResult.SalesPartNo, _parameters.Single.SalesPartRows, _contract);
            if (!result.Canceled && result.Item != null)
            {
                WorkOrderResult.SalesPartNo = result.Item.SalesPartNo;
                WorkOrderResult.SalesPartDesc = result.Item.Description;
            }
        }

        /// <summary>
        /// Sets ResourceGroupSeq as well as the displayed group, because the ResourceGroupLookup
        /// summary matches on that sequence.
        /// </summary>
        private async void OnLookupResourceGroup()
        {
            if (WorkOrderResult == null)
                return;
            var result = await _lookupService.LookupResourceGroup(_data, WorkOrderResult.ResourceGroup, _parameters.Single.ResourceGroupRows);
            if (!result.Canceled && result.Item != null)
            {
                WorkOrderResult.ResourceGroupSeq = result.Item.ResourceParentSeq;
                WorkOrderResult.ResourceGroupDesc = result.Item.ResourceGroupDescription;
                WorkOrderResult.ResourceGroup = result.Item.ResourceGroup;
            }
        }
        /// <summary>
        /// A planning line carries its own work order, task and sales part, so picking one
        /// overwrites those keys on the row. TaskResourceSeq is also set from the picked
        /// PlanLineNo.
        /// </summary>
        private async void OnLookupWorkOrderPlanning()
        {
            if (WorkOrderResult == null)
                return;
            var result = await _lookupService.LookupWorkOrderPlanning(_data, WorkOrderResult.PlanLineNo, _parameters.Single.WorkOrderPlanningRows, WorkOrderResult.WoNo ?? 0);
            if (!result.Canceled && result.Item != null)
            {
                WorkOrderResult.PlanLineNo = result.Item.PlanLineNo;
                WorkOrderResult.WoNo = result.Item.WoNo;
                WorkOrderResult.TaskSeq = result.Item.TaskSeq;
                WorkOrderResult.SalesPartNo = result.Item.SalesPartNo;
                WorkOrderResult.TaskResourceSeq = result.Item.PlanLineNo;
            }
        }
        /// <summary>
        /// Copies only the time type id. Its summary follows through TimeTypeLookup.
        /// </summary>
        private async void OnLookupWorkOrderTimeType()
        {
            if (WorkOrderResult == null)
                return;
            var result = await _lookupService.LookupTimeType(_data, WorkOrderResult.TimeTypeId, _parameters.Single.WorkOrderTimeTypeRows);
            if (!result.Canceled && result.Item != null)
            {
                WorkOrderResult.TimeTypeId = result.Item.TimeTypeId;
            }
        }
    }
}
