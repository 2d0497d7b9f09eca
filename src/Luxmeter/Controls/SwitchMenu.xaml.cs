/*
 * A two-option toggle control. Bindable properties give each side a title and a command. Tapping a
 * side slides a selection indicator under it, fades the two titles' colors, and then runs that
 * side's command. Both colors are looked up from the application resources by key on every tap.
 * Titles and commands bind one-way by default, so the control reads them but never writes them
 * back.
 */
using System.Windows.Input;
using Luxmeter.Extensions;
using Xamarin.Forms;

namespace Luxmeter.Controls
{
    public partial class SwitchMenu
    {
        public static readonly BindableProperty LeftOptionTitleProperty = BindableProperty.Create(
                                                                               nameof(LeftOptionTitle),
                                                                               typeof(string),
                                                                               typeof(SwitchMenu),
                                                                               defaultBindingMode: BindingMode
                                                                               .OneWay);

        public static readonly BindableProperty RightOptionTitleProperty = BindableProperty.Create(
                                                                               nameof(RightOptionTitle),
                                                                               typeof(string),
                                                                               typeof(SwitchMenu),
                                                                               defaultBindingMode: BindingMode
                                                                               .OneWay);

        public static readonly BindableProperty LeftOptionCommandProperty
            = BindableProperty.Create(nameof(LeftOptionCommand),
                                      typeof(ICommand),
                                      typeof(SwitchMenu),
                                      defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty RightOptionCommandProperty
            = BindableProperty.Create(nameof(RightOptionCommand),
                                      typeof(ICommand),
                                      typeof(SwitchMenu),
                                      defaultBindingMode: BindingMode.OneWay);

        public string LeftOptionTitle
        {
            get => (string) GetValue(LeftOptionTitleProperty);
            set => SetValue(LeftOptionTitleProperty, value);
        }

        public string RightOptionTitle
        {
            get => (string) GetValue(RightOptionTitleProperty);
            set => SetValue(RightOptionTitleProperty, value);
        }

        public ICommand LeftOptionCommand
        {
            get => (ICommand) GetValue(LeftOptionCommandProperty);
            set => SetValue(LeftOptionCommandProperty, value);
        }

        public ICommand RightOptionCommand
        {
            get => (ICommand) GetValue(RightOptionCommandProperty);
            set => SetValue(RightOptionCommandProperty, value);
        }

        public SwitchMenu()
        {
            // This creates the XAML-named elements selectedOption, leftOptionTitle and
            // rightOptionTitle that both tap handlers animate.
            InitializeComponent();
        }

        private void OnLeftOptionClicked(object sender, System.EventArgs e)
        {
            // TryGetValue leaves the out value null when a key is absent, and the (Color) casts
            // below would then throw. Both keys must exist in the application resources.
            Application.Current.Resources.TryGetValue("WhiteSmoke", out var whiteSmoke);
            Application.Current.Resources.TryGetValue("Dugong", out var dugong);

            // TranslateTo animates TranslationX to an absolute value, so offset 0 returns the
            // indicator to its laid-out position. The animation is not awaited, so the command
            // below runs while the slide still plays.
            selectedOption.TranslateTo(0, 0, 500, Easing.CubicOut);
            // The tapped title turns WhiteSmoke and the other turns Dugong, both over 300 ms,
            // which finishes before the 500 ms slide.
            leftOptionTitle.TextColorTo((Color) whiteSmoke, 300, null);
            rightOptionTitle.TextColorTo((Color) dugong, 300, Easing.CubicOut);

            // A null parameter is passed. If no command is bound, the tap only animates.
            LeftOptionCommand?.Execute(null);
        }

        private void OnRightOptionClicked(object sender, System.EventArgs e)
        {
            Application.Current.Resources.TryGetValue("WhiteSmoke", out var whiteSmoke);
            Application.Current.Resources.TryGetValue("Dugong", out var dugong);

            // The indicator shifts right by its own width, for example 150 units for a 150-wide
            // indicator. Repeated taps don't accumulate because the target offset is absolute.
            selectedOption.TranslateTo(selectedOption.Width, 0, 500, Easing.CubicOut);
            leftOptionTitle.TextColorTo((Color) dugong, 300, Easing.CubicOut);
            rightOptionTitle.TextColorTo((Color) whiteSmoke, 300, null);

            RightOptionCommand?.Execute(null);
        }
    }
}
