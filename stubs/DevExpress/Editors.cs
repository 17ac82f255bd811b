// Stand-in for DevExpress WPF editors (BaseEdit, TextEdit, ButtonEdit, SpinEdit, ComboBoxEdit, DateEdit, CheckEdit): only the members CallaDor calls, plain WPF underneath.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DevExpress.Xpf.Editors
{
    public enum EditMode
    {
        Standalone,
        InplaceInactive
    }

    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public EditValueChangedEventArgs(object oldValue, object newValue)
            : base(BaseEdit.EditValueChangedEvent)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    /// <summary>
    /// An editor: its value is EditValue (binds two-way by default), and every change of it raises
    /// the bubbling routed event EditValueChanged. The editor part comes from a template built in
    /// code (named PART_Editor); the editor itself is no tab stop, its part is.
    /// </summary>
    public abstract class BaseEdit : Control
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            "EditValue", typeof(object), typeof(BaseEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty EditModeProperty = DependencyProperty.Register(
            "EditMode", typeof(EditMode), typeof(BaseEdit),
            new PropertyMetadata(EditMode.Standalone, OnPartsChanged));

        public static readonly DependencyProperty ShowBorderProperty = DependencyProperty.Register(
            "ShowBorder", typeof(bool), typeof(BaseEdit), new PropertyMetadata(true, OnPartsChanged));

        public static readonly RoutedEvent EditValueChangedEvent = EventManager.RegisterRoutedEvent(
            "EditValueChanged", RoutingStrategy.Bubble, typeof(EditValueChangedEventHandler), typeof(BaseEdit));

        static BaseEdit()
        {
            IsTabStopProperty.OverrideMetadata(typeof(BaseEdit), new FrameworkPropertyMetadata(false));
        }

        public event EditValueChangedEventHandler EditValueChanged
        {
            add { AddHandler(EditValueChangedEvent, value); }
            remove { RemoveHandler(EditValueChangedEvent, value); }
        }

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public EditMode EditMode
        {
            get { return (EditMode)GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }

        public bool ShowBorder
        {
            get { return (bool)GetValue(ShowBorderProperty); }
            set { SetValue(ShowBorderProperty, value); }
        }

        /// <summary>The template part that edits, once the template is applied.</summary>
        protected Control Editor { get; private set; }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Editor = GetTemplateChild("PART_Editor") as Control;
            UpdateParts();
        }

        protected virtual void OnEditValueChanged(object oldValue, object newValue)
        {
            RaiseEvent(new EditValueChangedEventArgs(oldValue, newValue));
        }

        /// <summary>
        /// Brings the template parts in line with EditMode, ShowBorder and the like: outside
        /// Standalone mode the part only shows the value and takes no mouse input.
        /// </summary>
        protected virtual void UpdateParts()
        {
            if (Editor == null)
                return;
            Editor.BorderThickness = ShowBorder ? new Thickness(1) : new Thickness(0);
            Editor.IsHitTestVisible = EditMode == EditMode.Standalone;
        }

        protected static void OnPartsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BaseEdit)d).UpdateParts();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (e.OriginalSource == this && Editor != null)
                Editor.Focus();
        }

        /// <summary>A template whose root is the given element tree.</summary>
        protected static ControlTemplate CreateTemplate(Type owner, FrameworkElementFactory root)
        {
            var template = new ControlTemplate(owner) { VisualTree = root };
            template.Seal();
            return template;
        }

        /// <summary>A TextBox named PART_Editor whose text is the editor's Text.</summary>
        protected static FrameworkElementFactory CreateTextBox()
        {
            var box = new FrameworkElementFactory(typeof(TextBox), "PART_Editor");
            box.SetBinding(TextBox.TextProperty, new Binding("Text")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            return box;
        }
    }

    /// <summary>
    /// A text box. Text and EditValue are kept in step: typing sets EditValue from the text
    /// (ParseText), and a new EditValue rewrites the text, in the current culture.
    /// </summary>
    public class TextEdit : BaseEdit
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TextEdit),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((TextEdit)d).OnTextChanged((string)e.NewValue)));

        private static ControlTemplate template;
        private bool syncing;

        public TextEdit()
        {
            Template = GetDefaultTemplate();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        protected virtual ControlTemplate GetDefaultTemplate()
        {
            return template ?? (template = CreateTemplate(typeof(TextEdit), CreateTextBox()));
        }

        /// <summary>The value typed text stands for; here the text itself.</summary>
        protected virtual object ParseText(string text)
        {
            return text;
        }

        protected virtual string FormatValue(object value)
        {
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (!syncing)
                Sync(() => Text = FormatValue(newValue));
            base.OnEditValueChanged(oldValue, newValue);
        }

        private void OnTextChanged(string text)
        {
            if (!syncing)
                Sync(() => EditValue = ParseText(text ?? string.Empty));
        }

        // While one side updates the other, the other does not write back (so typing "1." is not
        // rewritten to "1").
        private void Sync(Action update)
        {
            syncing = true;
            try
            {
                update();
            }
            finally
            {
                syncing = false;
            }
        }

        protected override void UpdateParts()
        {
            base.UpdateParts();
            var box = Editor as TextBox;
            if (box != null)
                box.IsReadOnly = !IsTextEditableNow;
        }

        /// <summary>Whether the text can be typed in now: only in Standalone mode.</summary>
        protected virtual bool IsTextEditableNow
        {
            get { return EditMode == EditMode.Standalone; }
        }
    }

    /// <summary>
    /// A text box with a "..." button on its right (PART_Buttons) that raises DefaultButtonClick.
    /// The buttons show while ShowEditorButtons and AllowDefaultButton are true and the mode is
    /// Standalone.
    /// </summary>
    public class ButtonEdit : TextEdit
    {
        public static readonly DependencyProperty ShowEditorButtonsProperty = DependencyProperty.Register(
            "ShowEditorButtons", typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true, OnPartsChanged));

        public static readonly DependencyProperty AllowDefaultButtonProperty = DependencyProperty.Register(
            "AllowDefaultButton", typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true, OnPartsChanged));

        public static readonly DependencyProperty IsTextEditableProperty = DependencyProperty.Register(
            "IsTextEditable", typeof(bool), typeof(ButtonEdit), new PropertyMetadata(true, OnPartsChanged));

        public static readonly RoutedEvent DefaultButtonClickEvent = EventManager.RegisterRoutedEvent(
            "DefaultButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ButtonEdit));

        private static ControlTemplate template;

        public event RoutedEventHandler DefaultButtonClick
        {
            add { AddHandler(DefaultButtonClickEvent, value); }
            remove { RemoveHandler(DefaultButtonClickEvent, value); }
        }

        public bool ShowEditorButtons
        {
            get { return (bool)GetValue(ShowEditorButtonsProperty); }
            set { SetValue(ShowEditorButtonsProperty, value); }
        }

        public bool AllowDefaultButton
        {
            get { return (bool)GetValue(AllowDefaultButtonProperty); }
            set { SetValue(AllowDefaultButtonProperty, value); }
        }

        public bool IsTextEditable
        {
            get { return (bool)GetValue(IsTextEditableProperty); }
            set { SetValue(IsTextEditableProperty, value); }
        }

        protected override ControlTemplate GetDefaultTemplate()
        {
            if (template == null)
            {
                var button = new FrameworkElementFactory(typeof(Button), "PART_DefaultButton");
                button.SetValue(ContentControl.ContentProperty, "...");
                button.SetValue(MinWidthProperty, 20.0);
                template = CreateTemplate(typeof(ButtonEdit), WithButtons(button, CreateTextBox()));
            }
            return template;
        }

        /// <summary>A DockPanel: the buttons (PART_Buttons) on the right, the editor filling the rest.</summary>
        protected static FrameworkElementFactory WithButtons(FrameworkElementFactory buttons, FrameworkElementFactory editor)
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel), "PART_Buttons");
            panel.SetValue(DockPanel.DockProperty, Dock.Right);
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.AppendChild(buttons);
            var root = new FrameworkElementFactory(typeof(DockPanel));
            root.AppendChild(panel);
            root.AppendChild(editor);
            return root;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var button = GetTemplateChild("PART_DefaultButton") as ButtonBase;
            if (button != null)
                button.Click += (s, e) => RaiseEvent(new RoutedEventArgs(DefaultButtonClickEvent, this));
        }

        protected override bool IsTextEditableNow
        {
            get { return base.IsTextEditableNow && IsTextEditable; }
        }

        protected override void UpdateParts()
        {
            base.UpdateParts();
            var buttons = GetTemplateChild("PART_Buttons") as UIElement;
            if (buttons != null)
                buttons.Visibility = ShowEditorButtons && AllowDefaultButton && EditMode == EditMode.Standalone
                    ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>
    /// A number box with up and down buttons that add or take 1. Text that reads as a number
    /// gives a double EditValue; empty text gives null; other text stays a string.
    /// </summary>
    public class SpinEdit : ButtonEdit
    {
        private static ControlTemplate template;

        protected override ControlTemplate GetDefaultTemplate()
        {
            if (template == null)
            {
                var buttons = new FrameworkElementFactory(typeof(UniformGrid));
                buttons.SetValue(UniformGrid.ColumnsProperty, 1);
                buttons.AppendChild(SpinButton("PART_SpinUp", "\u25B2"));
                buttons.AppendChild(SpinButton("PART_SpinDown", "\u25BC"));
                template = CreateTemplate(typeof(SpinEdit), WithButtons(buttons, CreateTextBox()));
            }
            return template;
        }

        private static FrameworkElementFactory SpinButton(string name, string glyph)
        {
            var button = new FrameworkElementFactory(typeof(RepeatButton), name);
            button.SetValue(ContentControl.ContentProperty, glyph);
            button.SetValue(FontSizeProperty, 7.0);
            button.SetValue(MinWidthProperty, 16.0);
            return button;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var up = GetTemplateChild("PART_SpinUp") as ButtonBase;
            var down = GetTemplateChild("PART_SpinDown") as ButtonBase;
            if (up != null)
                up.Click += (s, e) => Spin(1);
            if (down != null)
                down.Click += (s, e) => Spin(-1);
        }

        private void Spin(double step)
        {
            double value = 0;
            if (EditValue != null)
            {
                try
                {
                    value = Convert.ToDouble(EditValue, CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
            }
            EditValue = value + step;
        }

        protected override object ParseText(string text)
        {
            if (text.Trim().Length == 0)
                return null;
            double number;
            if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number))
                return number;
            return text;
        }
    }

    /// <summary>
    /// An editable WPF ComboBox. Its items are the values of EditValue's enum type, filled the
    /// first time an enum value is set (the project sets no items itself); text that matches an
    /// item's text selects that item as EditValue, other text stays a string. SelectedIndex is the
    /// index of EditValue among the items (-1 when it is none of them); its changes raise
    /// SelectedIndexChanged.
    /// </summary>
    public class ComboBoxEdit : ButtonEdit
    {
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
            "SelectedIndex", typeof(int), typeof(ComboBoxEdit),
            new PropertyMetadata(-1, (d, e) => ((ComboBoxEdit)d).OnSelectedIndexChanged((int)e.NewValue)));

        public static readonly RoutedEvent SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedIndexChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ComboBoxEdit));

        private static ControlTemplate template;
        private readonly ObservableCollection<object> items = new ObservableCollection<object>();

        public event RoutedEventHandler SelectedIndexChanged
        {
            add { AddHandler(SelectedIndexChangedEvent, value); }
            remove { RemoveHandler(SelectedIndexChangedEvent, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        protected override ControlTemplate GetDefaultTemplate()
        {
            if (template == null)
            {
                var box = new FrameworkElementFactory(typeof(ComboBox), "PART_Editor");
                box.SetValue(ComboBox.IsEditableProperty, true);
                box.SetBinding(ComboBox.TextProperty, new Binding("Text")
                {
                    RelativeSource = RelativeSource.TemplatedParent,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                template = CreateTemplate(typeof(ComboBoxEdit), box);
            }
            return template;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var box = Editor as ComboBox;
            if (box != null)
                box.ItemsSource = items;
        }

        protected override void UpdateParts()
        {
            base.UpdateParts();
            var box = Editor as ComboBox;
            if (box != null)
                box.IsReadOnly = !IsTextEditableNow;
        }

        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (items.Count == 0 && newValue is Enum)
            {
                foreach (var value in Enum.GetValues(newValue.GetType()))
                    items.Add(value);
            }
            base.OnEditValueChanged(oldValue, newValue);
            SelectedIndex = newValue == null ? -1 : items.IndexOf(newValue);
        }

        protected override object ParseText(string text)
        {
            foreach (var item in items)
            {
                if (FormatValue(item) == text)
                    return item;
            }
            return text;
        }

        private void OnSelectedIndexChanged(int index)
        {
            if (index >= 0 && index < items.Count && !Equals(EditValue, items[index]))
                EditValue = items[index];
            RaiseEvent(new RoutedEventArgs(SelectedIndexChangedEvent, this));
        }
    }

    /// <summary>A ButtonEdit whose text gives a DateTime EditValue when it reads as a date; there is no calendar.</summary>
    public class DateEdit : ButtonEdit
    {
        protected override object ParseText(string text)
        {
            DateTime date;
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                return date;
            return text.Length == 0 ? null : text;
        }
    }

    /// <summary>A WPF CheckBox whose IsChecked is the EditValue (true, false, or null for neither).</summary>
    public class CheckEdit : BaseEdit
    {
        private static ControlTemplate template;

        public CheckEdit()
        {
            if (template == null)
            {
                var box = new FrameworkElementFactory(typeof(CheckBox), "PART_Editor");
                box.SetBinding(ToggleButton.IsCheckedProperty, new Binding("EditValue")
                {
                    RelativeSource = RelativeSource.TemplatedParent,
                    Mode = BindingMode.TwoWay
                });
                template = CreateTemplate(typeof(CheckEdit), box);
            }
            Template = template;
        }
    }
}
