/*
 * Tab-strip button built on a Grid whose icon and background follow bindable properties. Setting
 * Glyph rebuilds the icon's FontImageSource from the glyph and the current GlyphSize and
 * GlyphColor. Setting IsSelected swaps BackgroundColor between SelectedBackgroundColor and the
 * colour the button had before its first selection change. Both run in propertyChanging callbacks,
 * which receive the incoming value before it is stored.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Luxmeter.Controls
{
    public partial class TabButton : Grid
    {
        public string Glyph
        {
            get { return (string)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }

        /// <summary>
        /// These two are plain properties, not bindable, and are read only when Glyph changes. They
        /// must be set before Glyph, for example earlier in XAML, and changing them later leaves
        /// the current icon unchanged.
        /// </summary>
        public double GlyphSize { get; set; } = 25;

        public Color GlyphColor { get; set; } = Color.White;

        public TabButton()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty GlyphProperty = BindableProperty.Create(
            "Glyph",
            typeof(string),
            typeof(TabButton),
            propertyChanging: OnGlyphChanging);

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            "Title",
            typeof(string),
            typeof(TabButton));

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
            "IsSelected",
            typeof(bool),
            typeof(TabButton),
            propertyChanging: OnIsSelectedChanging);

        /// <summary>
        /// Defaults to Transparent, so selecting a button with no SelectedBackgroundColor set
        /// clears its background.
        /// </summary>
        public static readonly BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(
            "SelectedBackgroundColor",
            typeof(Color),
            typeof(TabButton),
            Color.Transparent);

        /// <summary>
        /// Holds the background colour captured on the first IsSelected change, which is restored
        /// on deselection; it is null until that change.
        /// </summary>
        private Color? _initialBackgroundColor;

        private static void OnGlyphChanging(BindableObject bindable, object oldValue, object newValue)
        {
            // A null glyph fails this pattern, so the previous icon stays in place.
            if (newValue is string glyph)
            {
                var tabButton = bindable as TabButton;

                tabButton.icon.Source = new FontImageSource
                {
                    FontFamily = "FontIcons",
                    Glyph = glyph,
                    Size = tabButton.GlyphSize,
                    Color = tabButton.GlyphColor
                };
            }
        }

        private static void OnIsSelectedChanging(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is bool isSelected)
            {
                var tabButton = bindable as TabButton;

                // The colour is captured only once, so every deselection restores the original.
                // Example: with a Blue background and Red selected colour, true gives Red and
                // false gives Blue again. Any BackgroundColor set after the capture is overwritten
                // on deselection.
                if (!tabButton._initialBackgroundColor.HasValue)
                {
                    tabButton._initialBackgroundColor = tabButton.BackgroundColor;
                }

                if (isSelected)
                {
                    tabButton.BackgroundColor = tabButton.SelectedBackgroundColor;
                }
                else
                {
                    tabButton.BackgroundColor = tabButton._initialBackgroundColor.Value;
                }
            }
        }
    }
}
