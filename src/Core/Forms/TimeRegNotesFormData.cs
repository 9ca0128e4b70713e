/*
 * Drives an editable form for one day's time registration note. The constructor builds the form,
 * and LoadAsync supplies the parameters and loads the note. The FormData overrides then validate,
 * save, cancel or delete. Assigning Note attaches the row to the update handler, and edits to it
 * set HasChanges. Saving and deleting take one of two paths: in transition edit mode they go
 * through the parameters' Transition, otherwise through the update handler's submit. LoadAsync
 * must run first, because CanDelete and the save, delete and load paths all read _parameters.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Cloud.Client;
using Ifs.Uma.Controls;
using Ifs.Uma.Data;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Framework.UI;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Forms;
using Microsoft.Practices.Unity;
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;
using TimeTracker.Localisation;
using TimeTracker.Core.Parameters;
using Ifs.Uma.UI.Services;
namespace TimeTracker.Core.Forms
{
    public class TimeRegNotesFormData : FormData, IDisposable
    {
        /// <summary>
        /// Raised after a confirmed delete finishes, in either mode.
        /// </summary>
        public EventHandler OnAfterDelete;
        private readonly IUiController _uiController;
        private readonly IDataHandler _data;
        private readonly IUpdateHandler _updateHandler;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Set by InitializeData when a note was passed in and a local row also exists for the same
        /// day and employee.
        /// </summary>
        private bool _syncMismatch;
        private Field _noteField;
        private NotesParameters _parameters;
        private const string FormName = "Notes";
        private HeaderField _header;
        private TimeRegNotesRow _note;

        public TimeRegNotesFormData(IDataHandler data,
            IUiController uiController,
            IUpdateHandler updateHandler,
            IDialogService dialogService)
        {
            _data = data;
            _uiController = uiController;
            _updateHandler = updateHandler;
            _dialogService = dialogService;
            SetupForm();
        }

        public bool CanDelete
        {
            // True only for an existing note open for editing (not Add or ReadOnly) outside
            // transition edit mode.
            get { return Form.EditState == FieldEditState.Edit && !_parameters.IsTransitionEdit; }
        }
        public TimeRegNotesRow Note
        {
            get { return _note; }
            set
            {
                if (_note != value)
                {
                    // The previous row is detached and unhooked first, so the handler stops
                    // tracking it and its edits no longer set HasChanges.
                    if (Note != null)
                    {
                        _updateHandler.Detach(Note);
                        Note.PropertyChanged -= Note_PropertyChanged;
                    }
                    _note = value;
                    if (Note != null)
                    {
                        _updateHandler.Attach(Note);
                        Note.PropertyChanged += Note_PropertyChanged;
                    }
                    OnPropertyChanged(() => Note);
                }
            }
        }

        private void Note_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            HasChanges = true;
        }

        protected override bool OnValidate()
        {
            // Messages from the previous run are removed first. ValidateRequiredFields is
            // evaluated before valid, so it runs even when the text check has already failed.
            Form.ClearValidation();
            var valid = true;
            // Whitespace-only text such as "   " counts as empty.
            if (string.IsNullOrWhiteSpace(Note.NoteText))
            {
                Form.SetFieldInvalid(_noteField, String.Format(CultureInfo.CurrentCulture, Ifs.Uma.UI.Properties.Resources.FieldIsRequired, _noteField.Name));
                valid = false;
            }
            return Form.ValidateRequiredFields() && valid;
        }

        protected override async Task OnSaveChangesAsync()
        {
            if (_parameters.IsTransitionEdit)
            {
                // Transition edits resend the changed values instead of submitting the row.
                UpdateTransition();
            }
            else
            {
                await _updateHandler.SubmitChangesAsync();
                _parameters.Single.MarkChanged();
                if (_parameters.IsTransitionEdit)
                {
                    _parameters.Single.Parent.RequestSync();
                }
                // The reload resets HasChanges and recomputes the edit state.
                await InitializeData();
            }
        }

        public void UpdateTransition()
        {
            var changes = _parameters.Transition.GetTransitionChanges();
            // Single throws unless exactly one change's member display name equals the note
            // field's name. That change takes the field's current value before the resend.
            changes.Single(i => i.Member.DisplayName == this._noteField.Name).Value = _noteField.Value;
            _parameters.Transition.Resend(changes);
        }

        protected override async Task OnCancelChangesAsync()
        {
            // Cancelling rebuilds the note from the parameters, and InitializeData also discards
            // pending changes.
            await InitializeData();
        }

        protected override async Task<bool> OnDeleteAsync()
        {
            if (await CanDeleteNote())
            {
                // Pending edits are dropped so the submit below carries only the delete.
                _updateHandler.ForgetChanges();
                if (_parameters.IsTransitionEdit)
                {
                    await _parameters.Transition.Delete();
                    _parameters.Single.Parent.RequestSync();
                }
                else
                {
                    _updateHandler.DeleteOnSubmit(Note);
                    await _updateHandler.SubmitChangesAsync();
                    _parameters.Single.Parent.Data.AddDeletedRow(Note);
                }
                // Runs in both modes, after the delete has completed.
                _parameters.Single.MarkChanged();
                if (OnAfterDelete != null)
                    OnAfterDelete(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        private async Task<bool> CanDeleteNote()
        {
            // A declined prompt leaves the note untouched, and OnDeleteAsync returns false.
            return await _dialogService.Confirm(null, Resources.DeleteEntryConfirm, Resources.Delete, ConfirmationType.DeleteCancel);
        }
        protected override Form OnSetupForm()
        {
            var builder = _uiController.CreateFormBuilder<TimeRegNotesFormData>(this, FormName);
            // Empty until LoadAsync sets the day's title.
            _header = builder.AddHeaderField("NotesHeader", string.Empty);

            builder.AddRowFields(i => i.Note);
            builder.SetCompactLayout(new[] { _header.Id }, new[] { builder.Path<string>(i => i.Note.NoteText) });
            builder.SetRegularLayout(new[] { _header.Id }, new[] { builder.Path<string>(i => i.Note.NoteText) });
            // Kept for validation messages and for matching transition changes by its Name.
            _noteField = builder.GetField(builder.Path<string>(i => i.Note.NoteText));
            _noteField.Editability = FieldEditability.All;
            return builder.Form;
        }

        public async Task LoadAsync(NotesParameters parameters)
        {
            _header.Value = parameters.Single.Day.LongTitle;
            _parameters = parameters;
            await InitializeData();
        }

        public void Dispose()
        {
            // Going through the setter detaches the current note and removes its change handler.
            Note = null;
        }

        private async Task InitializeData()
        {
            var note = _parameters.Note;
            _syncMismatch = false;
            FieldEditState editState;

            if (note != null)
            {
                // The lookup runs only for a passed-in note, and any match sets _syncMismatch.
                var localNote = await _data.GetTimeRegNotesRowAsync(_parameters.Single.Day, _parameters.Single.Employee.CompanyId, _parameters.Single.Employee.EmpNo);
                if (localNote != null)
                    _syncMismatch = true;
            }
            editState = FieldEditState.Edit;
            // With no note, a new row is built for the day and employee and the form opens in Add
            // state.
            if (note == null)
            {
                note = new TimeRegNotesRow()
                {
                    AccountDate = _parameters.Single.Day,
                    CompanyId = _parameters.Single.Employee.CompanyId,
                    EmpNo = _parameters.Single.Employee.EmpNo
                };
                editState = FieldEditState.Add;
            }

            // Pending changes are cleared before the new note is attached, so leftovers from the
            // previous row are not submitted.
            _updateHandler.ForgetChanges();

            // Transition edits are always Edit. Otherwise the parent's CanEditRecord chooses
            // between editState and ReadOnly. The next line then forces ReadOnly whenever the day
            // disables edit options, overriding even transition edit: a transition edit on such a
            // day ends up ReadOnly.
            Form.EditState = _parameters.IsTransitionEdit ? FieldEditState.Edit : _parameters.Single.Parent.CanEditRecord(note) ? editState : FieldEditState.ReadOnly;
            Form.EditState = !_parameters.Single.Day.EnableDayEditOptions ? FieldEditState.ReadOnly : Form.EditState;
            
            Form.ClearValidation();
            Note = note;
            // Cleared after the assignment, so loading a note does not count as an edit.
            HasChanges = false;
        }
    }
}
