// Stand-in for the app framework's UI model (Ifs.Uma.UI.*, Ifs.Uma.Framework.UI), written from
// the project's calls: forms and fields bound to their property paths, validation, the form
// builder, summaries, and plain dialog and lookup services that answer from queued answers.
// Nothing is rendered.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ifs.Uma.Data;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.UI.Model;
using Ifs.Uma.UI.Observables;
using Ifs.Uma.UI.Summaries;
using Ifs.Uma.Utility;

namespace Ifs.Uma.UI
{
    public class Command
    {
        private readonly Action _execute;

        private Command(Action execute)
        {
            _execute = execute;
        }

        public static Command FromMethod(Action execute) => new Command(execute);

        /// <summary>Runs the command, as a tap on its field does.</summary>
        public void Execute() => _execute();
    }
}

namespace Ifs.Uma.UI.Properties
{
    public static class Resources
    {
        public static string FieldIsRequired => "{0} is required";
    }
}

namespace Ifs.Uma.UI.Observables
{
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; }

        public object NewValue { get; }
    }
}

namespace Ifs.Uma.UI.Controls
{
    public enum LabelLocation
    {
        Left,
        Right,
        Inline,
        Above,
        OnTop,
        Top
    }
}

namespace Ifs.Uma.UI.Model
{
    public interface IUiMetaModel
    {
    }

    /// <summary>
    /// The UI meta model: field labels per table column, read from XML of the form
    /// &lt;UiMetaModel&gt;&lt;Table name="t"&gt;&lt;Column name="c" label="..."/&gt;&lt;/Table&gt;&lt;/UiMetaModel&gt;.
    /// </summary>
    public class UiMetaModel : IUiMetaModel
    {
        private readonly Dictionary<string, string> _labels = new Dictionary<string, string>();

        internal static UiMetaModel Current { get; private set; }

        public static IUiMetaModel FromStream(Stream xml, IMetaModel metaModel, ILogger logger)
        {
            var model = new UiMetaModel();
            if (xml != null)
            {
                foreach (var table in XDocument.Load(xml).Root.Elements("Table"))
                    foreach (var column in table.Elements("Column"))
                        model._labels[(string)table.Attribute("name") + "." + (string)column.Attribute("name")] = (string)column.Attribute("label");
            }
            Current = model;
            return model;
        }

        /// <summary>The label of a row property: the meta model's, else the property name.</summary>
        internal static string DisplayName(Type rowType, string propertyName)
        {
            if (Current != null && typeof(RowBase).IsAssignableFrom(rowType))
            {
                if (Current._labels.TryGetValue(MetaTable.ServerName(rowType) + "." + MetaModel.ToServerName(propertyName), out var label)) return label;
            }
            return propertyName;
        }
    }
}

namespace Ifs.Uma.UI.Fields
{
    public enum FieldEditability
    {
        All,
        Editable,
        Lock,
        ReadOnly
    }

    /// <summary>A form field bound to a property path of the form.</summary>
    public class Field
    {
        private readonly object _owner;
        private readonly string _path;
        private object _value;
        private object _last;
        private bool _setting;

        internal Field(string id, object owner, string path)
        {
            Id = id;
            _owner = owner;
            _path = path;
            // A field over a property of the form itself follows it: a change the form makes to
            // that property raises ValueChanged, as the user's entry does.
            if (owner is INotifyPropertyChanged form && path != null && !path.Contains('.'))
                form.PropertyChanged += (s, e) => { if (!_setting && e.PropertyName == path) Changed(_last); };
        }

        public string Id { get; }

        public string Name { get; set; }

        public string Label { get; set; }

        public string FieldType { get; set; }

        public string StringFormat { get; set; }

        public bool IsRequired { get; set; }

        public bool IsVisible { get; set; } = true;

        public bool IsReadOnly { get; set; }

        public FieldEditability Editability { get; set; }

        /// <summary>The message of the last failed validation, or null.</summary>
        public string ValidationMessage { get; internal set; }

        internal Type ValueType => _path == null ? typeof(object) : Resolve(out _, out var p) ? p.PropertyType : PathType();

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        /// <summary>The bound value; setting it is the user's entry, which raises ValueChanged.</summary>
        public object Value
        {
            get
            {
                if (_path == null) return _value;
                return Resolve(out var target, out var prop) ? prop.GetValue(target) : null;
            }
            set
            {
                var old = Value;
                _setting = true;
                if (_path == null)
                {
                    _value = value;
                }
                else if (Resolve(out var target, out var prop) && prop.CanWrite)
                {
                    prop.SetValue(target, Convert(value, prop.PropertyType));
                }
                _setting = false;
                Changed(old);
            }
        }

        private void Changed(object old)
        {
            _last = Value;
            ValueChanged?.Invoke(this, new ValueChangedEventArgs(old, _last));
        }

        internal bool IsEmpty
        {
            get
            {
                var v = Value;
                if (v == null || (v is string s && string.IsNullOrWhiteSpace(s))) return true;
                var primary = v.GetType().GetProperties().FirstOrDefault(i => i.GetCustomAttribute<SummaryRowItemAttribute>()?.IsPrimary == true);
                return primary != null && primary.GetValue(v) == null;
            }
        }

        private bool Resolve(out object target, out PropertyInfo property)
        {
            target = _owner;
            property = null;
            var parts = _path.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                if (target == null) return false;
                property = target.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (i < parts.Length - 1) target = property.GetValue(target);
            }
            return target != null;
        }

        private Type PathType()
        {
            var type = _owner.GetType();
            foreach (var part in _path.Split('.')) type = type.GetProperty(part, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).PropertyType;
            return type;
        }

        private static object Convert(object value, Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || t.IsInstanceOfType(value)) return value;
            if (value is string s && s.Length == 0 && type != typeof(string)) return null;
            if (t.IsEnum) return value is string e ? Enum.Parse(t, e) : Enum.ToObject(t, value);
            return System.Convert.ChangeType(value, t, CultureInfo.CurrentCulture);
        }
    }

    public class HeaderField : Field
    {
        internal HeaderField(string id) : base(id, null, null) { }
    }

    public class DoubleField : Field
    {
        internal DoubleField(string id, object owner, string path) : base(id, owner, path) { }

        public bool IsSigned { get; set; }
    }

    public class LookupField : Field
    {
        internal LookupField(string id, object owner, string path) : base(id, owner, path) { }

        public Ifs.Uma.UI.Command Command { get; set; }
    }
}

namespace Ifs.Uma.UI.Forms
{
    public enum FieldEditState
    {
        Edit,
        Add,
        ReadOnly
    }

    public class Form
    {
        internal List<Field> FieldList { get; } = new List<Field>();

        public IEnumerable<Field> Fields => FieldList;

        public FieldEditState EditState { get; set; }

        internal string[][] CompactLayout { get; set; }

        internal string[][] RegularLayout { get; set; }

        public void ClearValidation()
        {
            foreach (var f in FieldList) f.ValidationMessage = null;
        }

        /// <summary>Marks the field invalid; with a field name the message is a format for it.</summary>
        public void SetFieldInvalid(Field field, string message, string fieldName = null)
        {
            field.ValidationMessage = fieldName == null ? message : string.Format(CultureInfo.CurrentCulture, message, fieldName);
        }

        /// <summary>True when every visible required field has a value; empty ones are marked unless markFields is false.</summary>
        public bool ValidateRequiredFields(bool markFields = true)
        {
            var valid = true;
            foreach (var f in FieldList.Where(i => i.IsVisible && i.IsRequired && i.IsEmpty))
            {
                valid = false;
                if (markFields) SetFieldInvalid(f, Ifs.Uma.UI.Properties.Resources.FieldIsRequired, f.Name);
            }
            return valid;
        }
    }

    public abstract class FormData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Form Form { get; private set; }

        public bool HasChanges { get; set; }

        protected void SetupForm()
        {
            Form = OnSetupForm() ?? new Form();
        }

        protected virtual Form OnSetupForm() => null;

        protected virtual bool OnValidate() => Form.ValidateRequiredFields();

        protected virtual Task OnSaveChangesAsync() => Task.CompletedTask;

        protected virtual Task OnCancelChangesAsync() => Task.CompletedTask;

        protected virtual Task<bool> OnDeleteAsync() => Task.FromResult(false);

        /// <summary>The save button: validates, then saves; false when the form is refused.</summary>
        public async Task<bool> SaveChangesAsync()
        {
            if (!OnValidate()) return false;
            await OnSaveChangesAsync();
            return true;
        }

        public Task CancelChangesAsync() => OnCancelChangesAsync();

        public Task<bool> DeleteAsync() => OnDeleteAsync();

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}

namespace Ifs.Uma.Framework.UI
{
    using Ifs.Uma.UI.Controls;

    public interface IUiController
    {
        FormBuilder<T> CreateFormBuilder<T>(T formData, string formName);
    }

    public class UiController : IUiController
    {
        public FormBuilder<T> CreateFormBuilder<T>(T formData, string formName) => new FormBuilder<T>(formData, formName);
    }

    /// <summary>Builds a form of fields bound to the paths of the form data's properties.</summary>
    public class FormBuilder<T>
    {
        private readonly T _formData;

        internal FormBuilder(T formData, string formName)
        {
            _formData = formData;
            FormName = formName;
        }

        public string FormName { get; }

        public Form Form { get; } = new Form();

        public string Path<TValue>(Expression<Func<T, TValue>> property) => PathOf(property.Body);

        internal static string PathOf(Expression e)
        {
            var parts = new List<string>();
            while (e is MemberExpression m)
            {
                parts.Insert(0, m.Member.Name);
                e = m.Expression;
            }
            if (e is UnaryExpression u) return PathOf(u.Operand);
            return string.Join(".", parts);
        }

        public HeaderField AddHeaderField(string id, string value = null)
        {
            var field = new HeaderField(id) { Name = id };
            field.Value = value;
            Form.FieldList.Add(field);
            return field;
        }

        /// <summary>Adds a field for each column of the row the expression names.</summary>
        public void AddRowFields<TRow>(Expression<Func<T, TRow>> row, bool showGroup = false, string groupName = null)
        {
            var rowPath = Path(row);
            foreach (var p in typeof(TRow).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var column = p.GetCustomAttribute<ColumnAttribute>();
                if (column == null || p.DeclaringType == typeof(RowBase)) continue;
                var path = rowPath + "." + p.Name;
                Field field = p.PropertyType == typeof(double?) || p.PropertyType == typeof(double)
                    ? new DoubleField(path, _formData, path)
                    : new Field(path, _formData, path);
                field.Name = UiMetaModel.DisplayName(typeof(TRow), p.Name);
                field.IsRequired = column.Mandatory;
                Form.FieldList.Add(field);
            }
        }

        /// <summary>Adds a field over a property of the form itself.</summary>
        public Field AddField<TValue>(Expression<Func<T, TValue>> property, string name = null)
        {
            var path = Path(property);
            var field = typeof(TValue) == typeof(double?) ? new DoubleField(path, _formData, path) : new Field(path, _formData, path);
            field.Name = name ?? path;
            Form.FieldList.Add(field);
            return field;
        }

        /// <summary>Adds a lookup over the summary the expression names, in place of the given field,
        /// which stays in the form, hidden, so that GetField still finds it by its path; the lookup takes its required flag.</summary>
        public LookupField AddLookupField<TSummary>(string name, Expression<Func<T, TSummary>> summary, IUiController uiController, Field replacedField)
        {
            var path = Path(summary);
            var field = new LookupField(path, _formData, path) { Name = name, IsRequired = replacedField?.IsRequired ?? false };
            var index = replacedField == null ? -1 : Form.FieldList.IndexOf(replacedField);
            if (index >= 0) { replacedField.IsVisible = false; Form.FieldList.Insert(index, field); }
            else Form.FieldList.Add(field);
            return field;
        }

        public void AddValueChangeListener<TValue>(Expression<Func<T, TValue>> property, EventHandler<ValueChangedEventArgs> handler)
        {
            GetField(property).ValueChanged += handler;
        }

        /// <summary>The field over the path; a field that a lookup took the place of is still found.</summary>
        public Field GetField(string path) => Form.FieldList.FirstOrDefault(i => i.Id == path);

        public Field GetField<TValue>(Expression<Func<T, TValue>> property) => GetField(Path(property));

        public void SetCompactLayout(params string[][] rows) => Form.CompactLayout = rows;

        public void SetRegularLayout(params string[][] rows) => Form.RegularLayout = rows;
    }
}

namespace Ifs.Uma.UI.Services
{
    public enum ConfirmationType
    {
        OK,
        OKCancel,
        DeleteCancel,
        Question
    }

    public interface IDialogService
    {
        Task<bool> Confirm(string title = null, string message = null, string caption = null, ConfirmationType confirm = ConfirmationType.OK);
    }

    /// <summary>The platform's dialog, answered from the answers the caller queues; with none queued it cancels.</summary>
    public class DialogService : IDialogService
    {
        private readonly Queue<bool> _answers = new Queue<bool>();

        public void QueueAnswer(bool answer) => _answers.Enqueue(answer);

        public Task<bool> Confirm(string title = null, string message = null, string caption = null, ConfirmationType confirm = ConfirmationType.OK)
        {
            return Task.FromResult(_answers.Count > 0 && _answers.Dequeue());
        }
    }

    public class LookupRequest<T>
    {
        public LookupRequest(string title, IEnumerable<T> items, T selected)
        {
            Title = title;
            Items = items.ToList();
            Selected = selected;
        }

        public string Title { get; }

        public IList<T> Items { get; }

        public T Selected { get; }

        public Func<T, string> GroupSelector { get; set; }

        public bool AllowNull { get; set; }
    }

    public class LookupResult<T>
    {
        internal LookupResult(bool canceled, T item)
        {
            Canceled = canceled;
            Item = item;
        }

        public bool Canceled { get; }

        public T Item { get; }

        public LookupResult<TOut> Map<TOut>(Func<T, TOut> map) =>
            new LookupResult<TOut>(Canceled, Item == null ? default(TOut) : map(Item));
    }

    public interface ILookupService
    {
        Task<LookupResult<T>> OpenLookup<T>(LookupRequest<T> request);
    }

    /// <summary>The platform's pick list, answered from the picks the caller queues; with none queued it cancels.</summary>
    public class LookupService : ILookupService
    {
        private readonly Queue<Func<IEnumerable<object>, object>> _answers = new Queue<Func<IEnumerable<object>, object>>();

        /// <summary>The items each lookup offered, in order.</summary>
        public List<IList<object>> Offered { get; } = new List<IList<object>>();

        /// <summary>Queues a pick of the first offered item that matches; null picks "none".</summary>
        public void QueuePick<T>(Func<T, bool> pick) => _answers.Enqueue(items => pick == null ? null : (object)items.OfType<T>().First(pick));

        public Task<LookupResult<T>> OpenLookup<T>(LookupRequest<T> request)
        {
            Offered.Add(request.Items.Cast<object>().ToList());
            if (_answers.Count == 0) return Task.FromResult(new LookupResult<T>(true, default(T)));
            return Task.FromResult(new LookupResult<T>(false, (T)_answers.Dequeue()(request.Items.Cast<object>())));
        }
    }
}

namespace Ifs.Uma.UI.Summaries
{
    using Ifs.Uma.UI.Controls;

    [AttributeUsage(AttributeTargets.Class)]
    public class SummaryAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SummaryItemAttribute : Attribute
    {
        public Type NameResourceType { get; set; }

        public string NameResourceKey { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SummaryRowItemAttribute : Attribute
    {
        public bool IsPrimary { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class SummaryLayoutAttribute : Attribute
    {
        public string Name { get; set; }

        public string Variant { get; set; }
    }

    public interface ISummaryKey
    {
        string KeyForSummary { get; }
    }

    public interface ISummaryLayoutBuilder
    {
        void AddRow(params string[] paths);

        void SetLabelLocation(string path, LabelLocation location);
    }

    /// <summary>Records the rows and label places a summary layout gives.</summary>
    public class SummaryLayoutBuilder : ISummaryLayoutBuilder
    {
        public List<string[]> Rows { get; } = new List<string[]>();

        public Dictionary<string, LabelLocation> LabelLocations { get; } = new Dictionary<string, LabelLocation>();

        public void AddRow(params string[] paths) => Rows.Add(paths);

        public void SetLabelLocation(string path, LabelLocation location) => LabelLocations[path] = location;
    }

    public abstract class SummaryBase<T> : INotifyPropertyChanged where T : SummaryBase<T>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected static string Path<TValue>(Expression<Func<T, TValue>> property) => Ifs.Uma.Framework.UI.FormBuilder<T>.PathOf(property.Body);

        protected void OnPropertyChanged<TValue>(Expression<Func<TValue>> property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }
    }
}
