// Stand-in for DevExpress.XamarinForms.Editors (not served here): TextEdit and CheckEdit built from Xamarin.Forms
// views (a label over an Entry with an error line under it; a CheckBox with its label), so the fields show and work
// on any host that shows labels, entries and check boxes. Box styling values are kept, not drawn.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/editors", "DevExpress.XamarinForms.Editors")]

namespace DevExpress.XamarinForms.Editors
{
    /// <summary>An edit box: its label (LabelText) above the editor view, and ErrorText below it while HasError.</summary>
    public abstract class EditBase : ContentView
    {
        public static readonly BindableProperty LabelTextProperty = Create(nameof(LabelText), typeof(string), null);
        public static readonly BindableProperty ErrorTextProperty = Create(nameof(ErrorText), typeof(string), null);
        public static readonly BindableProperty HasErrorProperty = Create(nameof(HasError), typeof(bool), false);
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty LabelColorProperty = Create(nameof(LabelColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FocusedLabelColorProperty = Create(nameof(FocusedLabelColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BoxHeightProperty = Create(nameof(BoxHeight), typeof(double), -1d);
        public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), typeof(CornerRadius), default(CornerRadius));
        public static readonly BindableProperty BorderThicknessProperty = Create(nameof(BorderThickness), typeof(double), 1d);
        public static readonly BindableProperty FocusedBorderColorProperty = Create(nameof(FocusedBorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty CursorColorProperty = Create(nameof(CursorColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ClearIconColorProperty = Create(nameof(ClearIconColor), typeof(Color), Color.Default);
        public static readonly BindableProperty StartIconColorProperty = Create(nameof(StartIconColor), typeof(Color), Color.Default);
        /// <summary>
        /// StartIcon, StartIconColor, CursorColor and ClearIconColor are only stored in this stub,
        /// and no icon or clear button is ever shown, whereas the DevExpress editor can draw a
        /// start icon and a clear icon inside its box.
        /// </summary>
        public static readonly BindableProperty StartIconProperty = Create(nameof(StartIcon), typeof(ImageSource), null);

        private readonly Label _label = new Label { IsVisible = false };
        private readonly Label _error = new Label { IsVisible = false, TextColor = Color.Red };

        protected EditBase(View editor)
        {
            Editor = editor;
            Editor.Focused += (sender, e) => UpdateLabel();
            Editor.Unfocused += (sender, e) => UpdateLabel();
            Content = new StackLayout { Spacing = 2, Children = { _label, Editor, _error } };
        }

        /// <summary>The view the user edits in.</summary>
        protected View Editor { get; }

        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public Color FocusedLabelColor { get => (Color)GetValue(FocusedLabelColorProperty); set => SetValue(FocusedLabelColorProperty, value); }
        public double BoxHeight { get => (double)GetValue(BoxHeightProperty); set => SetValue(BoxHeightProperty, value); }
        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double BorderThickness { get => (double)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public Color FocusedBorderColor { get => (Color)GetValue(FocusedBorderColorProperty); set => SetValue(FocusedBorderColorProperty, value); }
        public Color CursorColor { get => (Color)GetValue(CursorColorProperty); set => SetValue(CursorColorProperty, value); }
        public Color ClearIconColor { get => (Color)GetValue(ClearIconColorProperty); set => SetValue(ClearIconColorProperty, value); }
        public Color StartIconColor { get => (Color)GetValue(StartIconColorProperty); set => SetValue(StartIconColorProperty, value); }
        public ImageSource StartIcon { get => (ImageSource)GetValue(StartIconProperty); set => SetValue(StartIconProperty, value); }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case nameof(LabelText):
                case nameof(LabelColor):
                case nameof(FocusedLabelColor):
                    UpdateLabel();
                    break;
                case nameof(ErrorText):
                case nameof(HasError):
                    _error.Text = ErrorText;
                    _error.IsVisible = HasError && !string.IsNullOrEmpty(ErrorText);
                    break;
                case nameof(BoxHeight):
                    Editor.HeightRequest = BoxHeight;
                    break;
            }
        }

        private void UpdateLabel()
        {
            _label.Text = LabelText;
            _label.IsVisible = !string.IsNullOrEmpty(LabelText);
            _label.TextColor = Editor.IsFocused && FocusedLabelColor != Color.Default ? FocusedLabelColor : LabelColor;
        }

        private static BindableProperty Create(string name, System.Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(EditBase), defaultValue);
    }

    /// <summary>An edit box whose editor is an Entry: Text follows what is typed and what is set (two-way by default).</summary>
    public abstract class TextEditBase : EditBase
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TextEditBase), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((TextEditBase)bindable).Entry.Text = (string)newValue);

        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(TextEditBase), Keyboard.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((TextEditBase)bindable).Entry.Keyboard = (Keyboard)newValue);

        protected TextEditBase() : base(new Entry())
        {
            Entry.TextChanged += (sender, e) => Text = e.NewTextValue;
        }

        protected Entry Entry => (Entry)Editor;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(TextColor))
            {
                Entry.TextColor = TextColor;
            }
        }
    }

    public class TextEdit : TextEditBase
    {
    }

    /// <summary>A CheckBox with its label beside it; IsChecked follows taps and what is set (two-way by default).</summary>
    public class CheckEdit : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckEdit), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckEdit)bindable)._checkBox.IsChecked = (bool)newValue);
        public static readonly BindableProperty LabelProperty = Create(nameof(Label), typeof(string), null);
        public static readonly BindableProperty LabelColorProperty = Create(nameof(LabelColor), typeof(Color), Color.Default);
        public static readonly BindableProperty LabelFontSizeProperty = Create(nameof(LabelFontSize), typeof(double), -1d);
        public static readonly BindableProperty LabelFontFamilyProperty = Create(nameof(LabelFontFamily), typeof(string), null);
        public static readonly BindableProperty CheckBoxIndentProperty = Create(nameof(CheckBoxIndent), typeof(double), 0d);

        private readonly CheckBox _checkBox = new CheckBox { VerticalOptions = LayoutOptions.Center };
        private readonly Xamarin.Forms.Label _label = new Xamarin.Forms.Label { VerticalOptions = LayoutOptions.Center, IsVisible = false };
        private readonly StackLayout _row;

        public CheckEdit()
        {
            _checkBox.CheckedChanged += (sender, e) => IsChecked = e.Value;
            _row = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Children = { _checkBox, _label } };
            Content = _row;
        }

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public Color LabelColor { get => (Color)GetValue(LabelColorProperty); set => SetValue(LabelColorProperty, value); }
        public double LabelFontSize { get => (double)GetValue(LabelFontSizeProperty); set => SetValue(LabelFontSizeProperty, value); }
        public string LabelFontFamily { get => (string)GetValue(LabelFontFamilyProperty); set => SetValue(LabelFontFamilyProperty, value); }

        /// <summary>Space between the check box and its label.</summary>
        public double CheckBoxIndent { get => (double)GetValue(CheckBoxIndentProperty); set => SetValue(CheckBoxIndentProperty, value); }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case nameof(Label):
                    _label.Text = Label;
                    _label.IsVisible = !string.IsNullOrEmpty(Label);
                    break;
                case nameof(LabelColor):
                    _label.TextColor = LabelColor;
                    break;
                case nameof(LabelFontSize):
                    if (LabelFontSize > 0)
                    {
                        _label.FontSize = LabelFontSize;
                    }
                    break;
                case nameof(LabelFontFamily):
                    _label.FontFamily = LabelFontFamily;
                    break;
                case nameof(CheckBoxIndent):
                    _row.Spacing = CheckBoxIndent;
                    break;
            }
        }

        private static BindableProperty Create(string name, System.Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(CheckEdit), defaultValue);
    }
}
