/*
 * A Xamarin.Forms button that animates between three looks: default, selected and inactive. It
 * also plays a short press effect. The default colors are recorded in OnParentSet. Any change to
 * IsSelected or IsActive runs UpdateVisualState, which picks a color set and tweens to it while
 * shrinking and fading the button, then restores scale and opacity. A press runs a quicker shrink
 * and fade, then chains Revert to undo it.
 */
using System;
using System.Threading.Tasks;
using Luxmeter.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Luxmeter.Controls
{
    public class SelectableButton : Xamarin.Forms.Button
    {
        /// <summary>
        /// Milliseconds for each leg of the press effect: 100 to shrink and 100 to revert, about
        /// 200 ms per press.
        /// </summary>
        private const uint PressAnimationDuration = 100;
        /// <summary>
        /// Milliseconds for each of the two sequential phases in UpdateVisualState, so a state
        /// change takes about 400 ms.
        /// </summary>
        private const uint AnimationDuration = 200;
        
        /// <summary>
        /// Defaults to false. Because the change callback recomputes the look from current values,
        /// the order in which IsSelected and IsActive are set does not change the final colors.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(SelectableButton), false, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnIsSelectedPropertyChanged);

        /// <summary>
        /// Defaults to true, so a new button starts active. Setting it false overrides the selected
        /// look.
        /// </summary>
        public static readonly BindableProperty IsActiveProperty =
            BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(SelectableButton), true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnIsActivePropertyChanged);

        /// <summary>
        /// The Disabled* colors are applied only while IsActive is false.
        /// </summary>
        public static readonly BindableProperty DisabledBackgroundColorProperty =
            BindableProperty.Create(nameof(DisabledBackgroundColor), typeof(Color), typeof(SelectableButton), Color.Gray);

        public static readonly BindableProperty DisabledBorderColorProperty =
            BindableProperty.Create(nameof(DisabledBorderColor), typeof(Color), typeof(SelectableButton), Color.Gray);
        
        public static readonly BindableProperty DisabledTextColorProperty =
            BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(SelectableButton), Color.White);

        /// <summary>
        /// The Selected* colors are applied only while IsActive is true and IsSelected is true.
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(SelectableButton), Color.LightGray);
        
        public static readonly BindableProperty SelectedBorderColorProperty =
            BindableProperty.Create(nameof(SelectedBorderColor), typeof(Color), typeof(SelectableButton), Color.Gray);

        public static readonly BindableProperty SelectedTextColorProperty =
            BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(SelectableButton), Color.Black);

        /// <summary>
        /// The easing shared by both phases of UpdateVisualState. The press effect passes its own
        /// easings instead.
        /// </summary>
        private readonly Easing _easing = Easing.CubicOut;
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public Color DisabledBackgroundColor
        {
            get => (Color)GetValue(DisabledBackgroundColorProperty);
            set => SetValue(DisabledBackgroundColorProperty, value);
        }

        public Color DisabledBorderColor
        {
            get => (Color)GetValue(DisabledBorderColorProperty);
            set => SetValue(DisabledBorderColorProperty, value);
        }

        public Color DisabledTextColor
        {
            get => (Color)GetValue(DisabledTextColorProperty);
            set => SetValue(DisabledTextColorProperty, value);
        }

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public Color SelectedBorderColor
        {
            get => (Color)GetValue(SelectedBorderColorProperty);
            set => SetValue(SelectedBorderColorProperty, value);
        }

        public Color SelectedTextColor
        {
            get => (Color)GetValue(SelectedTextColorProperty);
            set => SetValue(SelectedTextColorProperty, value);
        }

        /// <summary>
        /// Snapshots used as the active, unselected look. If a state change happens before
        /// OnParentSet runs, these fields still hold their struct defaults.
        /// </summary>
        private Color _defaultBackgroundColor;
        private Color _defaultBorderColor;
        private Color _defaultTextColor;

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Read after base.OnParentSet, so colors set before the button is parented are kept. A
            // later re-parent records whatever colors are current at that moment, including ones
            // UpdateVisualState applied.
            _defaultBackgroundColor = BackgroundColor;
            _defaultBorderColor = BorderColor;
            _defaultTextColor = TextColor;
        }
        
        public SelectableButton()
        {
            // Subscribed once in the constructor, so every press for the button's lifetime reaches
            // OnButtonPressed.
            Pressed += OnButtonPressed;
        }

        /// <summary>
        /// Both callbacks ignore oldValue and newValue and recompute the look from the current
        /// property values.
        /// </summary>
        private static void OnIsSelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SelectableButton).UpdateVisualState();
        }

        private static void OnIsActivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SelectableButton).UpdateVisualState();
        }

        /// <summary>
        /// Being async void, callers cannot await it, so quick successive changes start overlapping
        /// animation runs.
        /// </summary>
        private async void UpdateVisualState()
        {
            var backgroundColor = _defaultBackgroundColor;
            var borderColor = _defaultBorderColor;
            var textColor = _defaultTextColor;

            // Priority example: with IsActive false and IsSelected true, the disabled colors win
            // and the selected ones are never considered.
            if (!IsActive)
            {
                backgroundColor = DisabledBackgroundColor;
                borderColor = DisabledBorderColor;
                textColor = DisabledTextColor;
            }
            else
            {
                if (IsSelected)
                {
                    backgroundColor = SelectedBackgroundColor;
                    borderColor = SelectedBorderColor;
                    textColor = SelectedTextColor;
                }

            }

            // Phase one runs five tweens in parallel: scale to 0.9, opacity to 0.7 and all three
            // colors. It ends when all of them finish.
            await Task.WhenAll(
                this.ScaleTo(0.9, AnimationDuration, _easing),
                this.FadeTo(0.7, AnimationDuration, _easing),
                this.BackgroundColorToAsync(backgroundColor, AnimationDuration, _easing),
                this.TextColorToAsync(textColor, AnimationDuration, _easing),
                this.BorderColorToAsync(borderColor, AnimationDuration, _easing));

            // Phase two restores only scale and opacity. The colors stay at their new targets.
            await Task.WhenAll(
                this.ScaleTo(1, AnimationDuration, _easing),
                this.FadeTo(1, AnimationDuration, _easing));

        }

        private async void OnButtonPressed(object sender, EventArgs e)
        {
            // IsActive only gates the visual effect here. It does not stop the Pressed event
            // itself from being raised.
            if (!IsActive || !IsEnabled)
            {
                return;
            }
            
            // Shrinks to 0.85 scale and 0.5 opacity. The continuation then starts Revert once both
            // tweens complete.
            await Task.WhenAll(
                this.ScaleTo(0.85, PressAnimationDuration, Easing.CubicOut),
                this.FadeTo(0.5, PressAnimationDuration, Easing.CubicOut))
                .ContinueWith(async t => await Revert());
        }

        /// <summary>
        /// Returns the button to scale 1 and opacity 1, using CubicIn to mirror the CubicOut press.
        /// </summary>
        private async Task Revert()
        {
            await Task.WhenAll(
                this.ScaleTo(1, PressAnimationDuration, Easing.CubicIn),
                this.FadeTo(1, PressAnimationDuration, Easing.CubicIn));
        }
        
    }
}
