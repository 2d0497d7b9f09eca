// Stand-in for DevExpress.XamarinForms.Charts (not served here): the chart model that RawDataPage.xaml declares,
// as bindable objects whose binding context flows from the ChartView down to the data adapter; the host has no
// drawing surface, so the ChartView draws nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/charts", "DevExpress.XamarinForms.Charts")]

namespace DevExpress.XamarinForms.Charts
{
    public enum AxisNavigationMode { None, Scrolling, Zooming, ScrollingAndZooming }

    public enum AxisTitleAlignment { Near, Center, Far, Outside }

    public enum AxisLabelPosition { Outside, Inside }

    /// <summary>
    /// This stub's ValueType has only Value, while the DevExpress enum also has members such as
    /// High, Low, Open and Close, which series that take more than one value per point use.
    /// </summary>
    public enum ValueType { Value }

    /// <summary>Hands a parent's binding context to the chart parts it holds, as views do for their children.</summary>
    internal static class Parts
    {
        public static BindableProperty Create<TOwner>(string name, System.Type type) =>
            BindableProperty.Create(name, type, typeof(TOwner), null, propertyChanged: (owner, oldValue, newValue) => Adopt(owner, newValue));

        public static void Adopt(BindableObject owner, object part)
        {
            if (part is BindableObject child)
            {
                BindableObject.SetInheritedBindingContext(child, owner.BindingContext);
            }
        }

        public static ObservableCollection<T> Collection<T>(BindableObject owner)
        {
            var items = new ObservableCollection<T>();
            items.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        Adopt(owner, item);
                    }
                }
            };
            return items;
        }
    }

    /// <summary>A bindable part of a chart; passes its binding context on to the parts it holds.</summary>
    public abstract class ChartElement : BindableObject
    {
        protected abstract IEnumerable<object> Children { get; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var child in Children)
            {
                Parts.Adopt(this, child);
            }
        }
    }

    public class ChartView : View
    {
        public static readonly BindableProperty AxisXNavigationModeProperty =
            BindableProperty.Create(nameof(AxisXNavigationMode), typeof(AxisNavigationMode), typeof(ChartView), AxisNavigationMode.None);
        public static readonly BindableProperty ChartStyleProperty = Parts.Create<ChartView>(nameof(ChartStyle), typeof(ChartStyle));
        public static readonly BindableProperty AxisXProperty = Parts.Create<ChartView>(nameof(AxisX), typeof(AxisBase));
        public static readonly BindableProperty AxisYProperty = Parts.Create<ChartView>(nameof(AxisY), typeof(AxisBase));

        public ChartView()
        {
            Series = Parts.Collection<Series>(this);
        }

        public AxisNavigationMode AxisXNavigationMode
        {
            get => (AxisNavigationMode)GetValue(AxisXNavigationModeProperty);
            set => SetValue(AxisXNavigationModeProperty, value);
        }

        public ChartStyle ChartStyle
        {
            get => (ChartStyle)GetValue(ChartStyleProperty);
            set => SetValue(ChartStyleProperty, value);
        }

        public AxisBase AxisX
        {
            get => (AxisBase)GetValue(AxisXProperty);
            set => SetValue(AxisXProperty, value);
        }

        public AxisBase AxisY
        {
            get => (AxisBase)GetValue(AxisYProperty);
            set => SetValue(AxisYProperty, value);
        }

        public IList<Series> Series { get; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Parts.Adopt(this, ChartStyle);
            Parts.Adopt(this, AxisX);
            Parts.Adopt(this, AxisY);
            foreach (var series in Series)
            {
                Parts.Adopt(this, series);
            }
        }
    }

    public class ChartStyle : ChartElement
    {
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(ChartStyle), Color.Default);

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        protected override IEnumerable<object> Children => new object[0];
    }

    public abstract class AxisBase : ChartElement
    {
        public static readonly BindableProperty TitleProperty = Parts.Create<AxisBase>(nameof(Title), typeof(AxisTitle));
        public static readonly BindableProperty LabelProperty = Parts.Create<AxisBase>(nameof(Label), typeof(AxisLabel));
        public static readonly BindableProperty StyleProperty = Parts.Create<AxisBase>(nameof(Style), typeof(AxisStyle));

        public AxisTitle Title
        {
            get => (AxisTitle)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public AxisLabel Label
        {
            get => (AxisLabel)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public AxisStyle Style
        {
            get => (AxisStyle)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        protected override IEnumerable<object> Children => new object[] { Title, Label, Style };
    }

    public class NumericAxisX : AxisBase
    {
        public static readonly BindableProperty GridAlignmentProperty =
            BindableProperty.Create(nameof(GridAlignment), typeof(double), typeof(NumericAxisX), 0d);

        /// <summary>Distance between grid lines in axis units; 0 lets the chart choose.</summary>
        public double GridAlignment
        {
            get => (double)GetValue(GridAlignmentProperty);
            set => SetValue(GridAlignmentProperty, value);
        }
    }

    public class NumericAxisY : AxisBase
    {
        public static readonly BindableProperty AlwaysShowZeroLevelProperty =
            BindableProperty.Create(nameof(AlwaysShowZeroLevel), typeof(bool), typeof(NumericAxisY), true);

        public bool AlwaysShowZeroLevel
        {
            get => (bool)GetValue(AlwaysShowZeroLevelProperty);
            set => SetValue(AlwaysShowZeroLevelProperty, value);
        }
    }

    public class AxisStyle : ChartElement
    {
        public static readonly BindableProperty MajorGridlinesColorProperty =
            BindableProperty.Create(nameof(MajorGridlinesColor), typeof(Color), typeof(AxisStyle), Color.Default);

        public Color MajorGridlinesColor
        {
            get => (Color)GetValue(MajorGridlinesColorProperty);
            set => SetValue(MajorGridlinesColorProperty, value);
        }

        protected override IEnumerable<object> Children => new object[0];
    }

    public class AxisTitle : ChartElement
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AxisTitle), null);
        public static readonly BindableProperty AlignmentProperty =
            BindableProperty.Create(nameof(Alignment), typeof(AxisTitleAlignment), typeof(AxisTitle), AxisTitleAlignment.Center);
        public static readonly BindableProperty StyleProperty = Parts.Create<AxisTitle>(nameof(Style), typeof(TitleStyle));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public AxisTitleAlignment Alignment
        {
            get => (AxisTitleAlignment)GetValue(AlignmentProperty);
            set => SetValue(AlignmentProperty, value);
        }

        public TitleStyle Style
        {
            get => (TitleStyle)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        protected override IEnumerable<object> Children => new object[] { Style };
    }

    public class AxisLabel : ChartElement
    {
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(AxisLabelPosition), typeof(AxisLabel), AxisLabelPosition.Outside);
        public static readonly BindableProperty StyleProperty = Parts.Create<AxisLabel>(nameof(Style), typeof(AxisLabelStyle));

        public AxisLabelPosition Position
        {
            get => (AxisLabelPosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public AxisLabelStyle Style
        {
            get => (AxisLabelStyle)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        protected override IEnumerable<object> Children => new object[] { Style };
    }

    /// <summary>Base of the styles that carry a text style (axis titles and axis labels).</summary>
    public abstract class TextElementStyle : ChartElement
    {
        public static readonly BindableProperty TextStyleProperty = Parts.Create<TextElementStyle>(nameof(TextStyle), typeof(TextStyle));

        public TextStyle TextStyle
        {
            get => (TextStyle)GetValue(TextStyleProperty);
            set => SetValue(TextStyleProperty, value);
        }

        protected override IEnumerable<object> Children => new object[] { TextStyle };
    }

    public class TitleStyle : TextElementStyle
    {
    }

    public class AxisLabelStyle : TextElementStyle
    {
    }

    public class TextStyle : ChartElement
    {
        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(double), typeof(TextStyle), 12d);
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(TextStyle), Color.Default);

        public double Size
        {
            get => (double)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        protected override IEnumerable<object> Children => new object[0];
    }

    public abstract class Series : ChartElement
    {
        public static readonly BindableProperty DataProperty = Parts.Create<Series>(nameof(Data), typeof(SeriesDataAdapter));

        /// <summary>Where the series takes its points from.</summary>
        public SeriesDataAdapter Data
        {
            get => (SeriesDataAdapter)GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        protected override IEnumerable<object> Children => new object[] { Data };
    }

    public class LineSeries : Series
    {
        public static readonly BindableProperty StyleProperty = Parts.Create<LineSeries>(nameof(Style), typeof(LineSeriesStyle));

        public LineSeriesStyle Style
        {
            get => (LineSeriesStyle)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        protected override IEnumerable<object> Children => new object[] { Data, Style };
    }

    public class LineSeriesStyle : ChartElement
    {
        public static readonly BindableProperty StrokeProperty =
            BindableProperty.Create(nameof(Stroke), typeof(Color), typeof(LineSeriesStyle), Color.Default);

        public Color Stroke
        {
            get => (Color)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        protected override IEnumerable<object> Children => new object[0];
    }

    /// <summary>Says where a series' points come from: the items of DataSource (bound to the page's data), with the
    /// argument and the values read from the named members.</summary>
    [ContentProperty(nameof(ValueDataMembers))]
    public class SeriesDataAdapter : ChartElement
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(object), typeof(SeriesDataAdapter), null);
        public static readonly BindableProperty ArgumentDataMemberProperty =
            BindableProperty.Create(nameof(ArgumentDataMember), typeof(string), typeof(SeriesDataAdapter), null);

        public SeriesDataAdapter()
        {
            ValueDataMembers = Parts.Collection<ValueDataMember>(this);
        }

        public object DataSource
        {
            get => GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public string ArgumentDataMember
        {
            get => (string)GetValue(ArgumentDataMemberProperty);
            set => SetValue(ArgumentDataMemberProperty, value);
        }

        public IList<ValueDataMember> ValueDataMembers { get; }

        protected override IEnumerable<object> Children => ValueDataMembers;
    }

    /// <summary>Names the member of a data item that gives one kind of value of a point.</summary>
    public class ValueDataMember : ChartElement
    {
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(ValueType), typeof(ValueDataMember), ValueType.Value);
        public static readonly BindableProperty MemberProperty =
            BindableProperty.Create(nameof(Member), typeof(string), typeof(ValueDataMember), null);

        public ValueType Type
        {
            get => (ValueType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public string Member
        {
            get => (string)GetValue(MemberProperty);
            set => SetValue(MemberProperty, value);
        }

        protected override IEnumerable<object> Children => new object[0];
    }
}
