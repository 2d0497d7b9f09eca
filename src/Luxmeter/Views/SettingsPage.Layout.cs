/*
 * Lays out the settings screen in code. InitializeComponent fills a scrolling grid with back and
 * accept buttons, the account text fields, a report check box, a filter switch and three link
 * buttons. Each control is bound by property-path strings to the page's binding context, so a
 * renamed view-model property breaks its binding silently at run time rather than failing to
 * compile. CreateTextEdit and CreateLinkButton give their rows a shared look. Every color and
 * style comes from application resources through GetResource.
 */
using DevExpress.XamarinForms.Editors;
using Luxmeter.Controls;
using Luxmeter.Translations;
using Luxmeter.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;

namespace Luxmeter.Views
{
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Builds the page in code, with rows given by index into a 15-row grid; rows 1, 8 and 11
        /// stay empty as spacers, and row 11 is the star row that takes the remaining height.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var background = new LinearGradientBrush { EndPoint = new Point(0, 1) };
            background.GradientStops.Add(new GradientStop { Color = Color.Black, Offset = 0.1f });
            background.GradientStops.Add(new GradientStop { Color = GetResource<Color>("TheEnd"), Offset = 1f });
            Background = background;

            var grid = new Grid
            {
                Padding = new Thickness(15),
                RowSpacing = 5,
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter()
                    .ConvertFromInvariantString("50, 25, 50, Auto, Auto, Auto, Auto, 50, 25, 40, 40, *, 30, 30, 30")
            };

            var backButton = new AnimatedFontImageButton
            {
                Padding = new Thickness(0, 0, 15, 0),
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.Transparent
            };
            backButton.SetValue(AnimatedFontImageButton.GlyphProperty, IconFont.ArrowLeft);
            backButton.SetBinding(ImageButton.CommandProperty, "BackCommand");
            grid.Children.Add(backButton);

            var acceptButton = new AnimatedFontImageButton
            {
                HeightRequest = 42,
                WidthRequest = 42,
                CornerRadius = 21,
                Padding = new Thickness(8),
                GlyphSize = 26,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            acceptButton.GlyphColor = GetResource<Color>("AlarmingSlime");
            acceptButton.BackgroundColor = GetResource<Color>("RhineCastle");
            acceptButton.SetValue(AnimatedFontImageButton.GlyphProperty, IconFont.Check);
            acceptButton.SetBinding(ImageButton.CommandProperty, "AcceptCommand");
            grid.Children.Add(acceptButton);

            var accountLabel = new Label { Text = Translation.AccountInformation };
            Grid.SetRow(accountLabel, 2);
            accountLabel.Style = GetResource<Style>("TitleLabelStyle");
            grid.Children.Add(accountLabel);

            var firstNameEdit = CreateTextEdit(3, LayoutOptions.Start, Translation.YourName, "FirstName", IconFont.User);
            firstNameEdit.SetValue(EditBase.ErrorTextProperty, Translation.YourNameIsNotValid);
            firstNameEdit.SetBinding(EditBase.HasErrorProperty, "FirstNameHasError");
            grid.Children.Add(firstNameEdit);

            var surnameEdit = CreateTextEdit(4, LayoutOptions.Center, Translation.YourSurname, "SurnameName", IconFont.User);
            surnameEdit.SetValue(EditBase.ErrorTextProperty, Translation.YourSurnameIsNotValid);
            surnameEdit.SetBinding(EditBase.HasErrorProperty, "SurnameNameHasError");
            grid.Children.Add(surnameEdit);

            var emailEdit = CreateTextEdit(5, LayoutOptions.Center, Translation.Email, "EmailAddress", IconFont.Email);
            emailEdit.SetValue(TextEditBase.KeyboardProperty, Keyboard.Email);
            emailEdit.SetValue(EditBase.ErrorTextProperty, Translation.EmailIsNotValid);
            emailEdit.SetBinding(EditBase.HasErrorProperty, "EmailAddressHasError");
            grid.Children.Add(emailEdit);

            var phoneEdit = CreateTextEdit(6, LayoutOptions.Center, Translation.PhoneNumber, "PhoneNumber", IconFont.Phone);
            phoneEdit.SetValue(TextEditBase.KeyboardProperty, Keyboard.Telephone);
            grid.Children.Add(phoneEdit);

            var sendReportCheck = new CheckEdit();
            Grid.SetRow(sendReportCheck, 7);
            sendReportCheck.SetValue(CheckEdit.CheckBoxIndentProperty, 10d);
            sendReportCheck.SetValue(CheckEdit.LabelFontSizeProperty, 12d);
            sendReportCheck.SetValue(CheckEdit.LabelFontFamilyProperty, "Segoe");
            sendReportCheck.LabelColor = GetResource<Color>("Nickel");
            sendReportCheck.SetBinding(CheckEdit.IsCheckedProperty, "SendReportAutomatically");
            sendReportCheck.SetValue(CheckEdit.LabelProperty, Translation.SendReportAutomatically);
            grid.Children.Add(sendReportCheck);

            var filterModeLabel = new Label { Text = Translation.ChooseFilterMode };
            Grid.SetRow(filterModeLabel, 9);
            filterModeLabel.Style = GetResource<Style>("TitleLabelStyle");
            grid.Children.Add(filterModeLabel);

            var filterLayout = new StackLayout
            {
                Spacing = 16,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(filterLayout, 10);

            var enhancedFilterLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Text = Translation.UseEnhancedFilter
            };
            enhancedFilterLabel.Style = GetResource<Style>("MainLabelStyle");
            filterLayout.Children.Add(enhancedFilterLabel);

            var enhancedFilterSwitch = new Switch { VerticalOptions = LayoutOptions.Center };
            enhancedFilterSwitch.SetBinding(Switch.IsToggledProperty, "UseNewFilter");
            filterLayout.Children.Add(enhancedFilterSwitch);
            grid.Children.Add(filterLayout);

            grid.Children.Add(CreateLinkButton(12, Translation.SensorManual, "SensorManualCommand"));
            grid.Children.Add(CreateLinkButton(13, Translation.SensorData, "SensorDataCommand"));
            grid.Children.Add(CreateLinkButton(14, Translation.PrivacyPolicy, "PrivacyPolicyCommand"));

            Content = new ScrollView { Content = grid };
        }

        /// <summary>
        /// Every field binds its text to the given view-model path; the start icon uses the
        /// FontIcons glyph.
        /// </summary>
        private static TextEdit CreateTextEdit(int row, LayoutOptions verticalOptions, string labelText, string textPath, string glyph)
        {
            var textEdit = new TextEdit();
            // Only sets the attached row; adding the field to the grid's children is left to the
            // caller.
            Grid.SetRow(textEdit, row);
            textEdit.SetValue(EditBase.BoxHeightProperty, 44d);
            // A radius of 22 is half the 44 box height, which rounds both ends into a pill.
            textEdit.SetValue(EditBase.CornerRadiusProperty, new CornerRadius(22));
            textEdit.SetValue(EditBase.BorderThicknessProperty, 0d);
            textEdit.VerticalOptions = verticalOptions;
            textEdit.SetValue(EditBase.ClearIconColorProperty, Color.White);
            textEdit.SetValue(EditBase.CursorColorProperty, Color.White);
            textEdit.SetValue(EditBase.StartIconColorProperty, Color.White);
            textEdit.SetValue(EditBase.TextColorProperty, Color.White);
            textEdit.FocusedLabelColor = GetResource<Color>("WildDove");
            textEdit.LabelColor = GetResource<Color>("WildDove");
            textEdit.FocusedBorderColor = GetResource<Color>("Dugong");
            textEdit.BackgroundColor = GetResource<Color>("OffBlack");
            textEdit.SetValue(EditBase.LabelTextProperty, labelText);
            // The path is resolved against the page's binding context at run time, so a name such
            // as "SurnameName" must match the view-model property exactly or the field stays
            // empty.
            textEdit.SetBinding(TextEditBase.TextProperty, textPath);
            textEdit.SetValue(EditBase.StartIconProperty, new FontImageSource
            {
                Size = 19,
                FontFamily = "FontIcons",
                Glyph = glyph
            });
            return textEdit;
        }

        /// <summary>
        /// Right padding of 100 widens the tappable area past the text while the button stays
        /// start-aligned.
        /// </summary>
        private static AnimatedButton CreateLinkButton(int row, string text, string commandPath)
        {
            var button = new AnimatedButton
            {
                Padding = new Thickness(0, 0, 100, 0),
                FontSize = 15,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(button, row);
            button.TextColor = GetResource<Color>("WhiteSmoke");
            button.Text = text;
            button.SetBinding(Button.CommandProperty, commandPath);
            // The style is applied after TextColor, but values set directly on a control take
            // precedence over style setters, so the color, padding and font size set above are
            // kept.
            button.Style = GetResource<Style>("MainButtonStyle");
            return button;
        }

        /// <summary>
        /// Casts the entry in the application-wide resource dictionary directly, so a missing key
        /// throws when the page is built, and an entry of another type throws InvalidCastException.
        /// </summary>
        private static T GetResource<T>(string key) => (T)Application.Current.Resources[key];
    }
}
