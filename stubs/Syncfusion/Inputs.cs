// Stand-in for Syncfusion's Xamarin.Forms controls: SfNumericUpDown, SfComboBox, SfCalendar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public enum SpinButtonAlignment { Both }

    public class ValueEventArgs : EventArgs
    {
        public object Value { get; internal set; }
    }

    // Holds a double not under Minimum, rounded to MaximumDecimalDigits; raises ValueChanged.
    public class SfNumericUpDown : View
    {
        /// <summary>
        /// This stub has no Maximum and no spin buttons, so values are clamped only from below.
        /// Syncfusion's SfNumericUpDown has both a Maximum bound and up/down buttons.
        /// </summary>
        public static readonly BindableProperty ValueProperty = Bp.Of<SfNumericUpDown, object>("Value", 0d,
            (n, o, v) => n.ValueChanged?.Invoke(n, new ValueEventArgs { Value = v }), BindingMode.TwoWay, (n, v) => n.Coerce(v));
        public static readonly BindableProperty MinimumProperty = Bp.Of<SfNumericUpDown, double>("Minimum", double.MinValue);
        public static readonly BindableProperty AllowNullProperty = Bp.Of<SfNumericUpDown, bool>("AllowNull", true);
        public static readonly BindableProperty MaximumDecimalDigitsProperty = Bp.Of<SfNumericUpDown, int>("MaximumDecimalDigits", 2);
        public static readonly BindableProperty FormatStringProperty = Bp.Of<SfNumericUpDown, string>("FormatString", "n");
        public static readonly BindableProperty FontSizeProperty = Bp.Of<SfNumericUpDown, double>("FontSize", 14d);
        public static readonly BindableProperty TextColorProperty = Bp.Of<SfNumericUpDown, Color>("TextColor");
        public static readonly BindableProperty TextAlignmentProperty = Bp.Of<SfNumericUpDown, TextAlignment>("TextAlignment");
        public static readonly BindableProperty SpinButtonAlignmentProperty = Bp.Of<SfNumericUpDown, SpinButtonAlignment>("SpinButtonAlignment");
        public static readonly BindableProperty SelectAllOnFocusProperty = Bp.Of<SfNumericUpDown, bool>("SelectAllOnFocus");
        public static readonly BindableProperty WatermarkProperty = Bp.Of<SfNumericUpDown, string>("Watermark");

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public bool AllowNull { get => (bool)GetValue(AllowNullProperty); set => SetValue(AllowNullProperty, value); }
        public int MaximumDecimalDigits { get => (int)GetValue(MaximumDecimalDigitsProperty); set => SetValue(MaximumDecimalDigitsProperty, value); }
        public string FormatString { get => (string)GetValue(FormatStringProperty); set => SetValue(FormatStringProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public TextAlignment TextAlignment { get => (TextAlignment)GetValue(TextAlignmentProperty); set => SetValue(TextAlignmentProperty, value); }
        public SpinButtonAlignment SpinButtonAlignment { get => (SpinButtonAlignment)GetValue(SpinButtonAlignmentProperty); set => SetValue(SpinButtonAlignmentProperty, value); }
        public bool SelectAllOnFocus { get => (bool)GetValue(SelectAllOnFocusProperty); set => SetValue(SelectAllOnFocusProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }

        public event EventHandler<ValueEventArgs> ValueChanged;

        object Coerce(object value)
        {
            if (value == null) return AllowNull ? null : (object)Math.Max(0d, Minimum);
            var d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (MaximumDecimalDigits >= 0) d = Math.Round(d, Math.Min(MaximumDecimalDigits, 15), MidpointRounding.AwayFromZero);
            return Math.Max(Minimum, d);
        }

        public override string ScreenDescribe() =>
            "SfNumericUpDown: " + (Value is double d ? d.ToString(FormatString == "n" ? "n" + MaximumDecimalDigits : FormatString) : $"({Watermark})");

        public override bool ScreenType(string value)
        {
            if (!IsEnabled || !double.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return false;
            Value = d;
            return true;
        }
    }
}

namespace Syncfusion.XForms.ComboBox
{
    public class SelectionChangedEventArgs : EventArgs { }

    // Selects one item of DataSource (shown through DisplayMemberPath) and raises SelectionChanged.
    public class SfComboBox : View
    {
        public static readonly BindableProperty DataSourceProperty = Bp.Of<SfComboBox, IEnumerable>("DataSource");
        public static readonly BindableProperty DisplayMemberPathProperty = Bp.Of<SfComboBox, string>("DisplayMemberPath");
        public static readonly BindableProperty SelectedIndexProperty = Bp.Of<SfComboBox, int>("SelectedIndex", -1, (c, o, n) => c.OnSelected((int)n), BindingMode.TwoWay);
        public static readonly BindableProperty TextProperty = Bp.Of<SfComboBox, string>("Text", "", mode: BindingMode.TwoWay);

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        /// <summary>
        /// The event arguments are empty here, while Syncfusion's carry the selected Value. A
        /// handler here must read SelectedIndex or Text, since this stub also has no SelectedItem.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        IList<string> Choices => Items().Select(Display).ToList();

        IList<object> Items() => DataSource?.Cast<object>().ToList() ?? new List<object>();

        string Display(object item) =>
            (string.IsNullOrEmpty(DisplayMemberPath) ? item : item?.GetType().GetProperty(DisplayMemberPath)?.GetValue(item))?.ToString() ?? "";

        void OnSelected(int index)
        {
            var items = Items();
            var item = index >= 0 && index < items.Count ? items[index] : null;
            Text = item == null ? "" : Display(item);
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }

        public override string ScreenDescribe() => $"SfComboBox: {Text} {{{string.Join("|", Choices)}}}";

        // `type NAME VALUE` picks the choice with that text, else the one at that index.
        public override bool ScreenType(string value)
        {
            var i = Choices.IndexOf(Choices.FirstOrDefault(c => string.Equals(c, value, StringComparison.OrdinalIgnoreCase)));
            return ScreenSelect(i >= 0 ? i : int.TryParse(value, out var n) ? n : -1);
        }

        public override bool ScreenSelect(int index) => IsEnabled && Bp.Select(DataSource, index, i => SelectedIndex = i);
    }
}

namespace Syncfusion.SfCalendar.XForms
{
    public class MonthViewSettings : BindableObject
    {
        public static readonly BindableProperty HeaderBackgroundColorProperty = Bp.Of<MonthViewSettings, Color>("HeaderBackgroundColor");
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }
    }

    // Selects one date up to MaxDate; a blackout date is refused (the selection stays).
    public class SfCalendar : View
    {
        /// <summary>
        /// This stub has no MinDate and raises no SelectionChanged event, unlike Syncfusion's
        /// SfCalendar, so only MaxDate and BlackoutDates limit a selection. A refused date leaves
        /// the previous SelectedDate in place.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = Bp.Of<SfCalendar, DateTime?>("SelectedDate",
            mode: BindingMode.TwoWay, coerce: (c, v) => v == null || c.Selectable(((DateTime)v).Date) ? v : c.SelectedDate);
        public static readonly BindableProperty MaxDateProperty = Bp.Of<SfCalendar, DateTime>("MaxDate", DateTime.MaxValue);
        public static readonly BindableProperty BlackoutDatesProperty = Bp.Of<SfCalendar, List<DateTime>>("BlackoutDates");
        public static readonly BindableProperty MonthViewSettingsProperty = Bp.Of<SfCalendar, MonthViewSettings>("MonthViewSettings");

        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public DateTime MaxDate { get => (DateTime)GetValue(MaxDateProperty); set => SetValue(MaxDateProperty, value); }
        public List<DateTime> BlackoutDates { get => (List<DateTime>)GetValue(BlackoutDatesProperty); set => SetValue(BlackoutDatesProperty, value); }
        public MonthViewSettings MonthViewSettings { get => (MonthViewSettings)GetValue(MonthViewSettingsProperty); set => SetValue(MonthViewSettingsProperty, value); }

        public override string ScreenDescribe() =>
            $"SfCalendar: {SelectedDate?.ToString("dd/MM/yyyy") ?? "no date"} (up to {MaxDate:dd/MM/yyyy}, {BlackoutDates?.Count ?? 0} blackout dates)";

        // `type NAME dd/MM/yyyy` selects that date; a blackout date or one out of range is refused.
        public override bool ScreenType(string value)
        {
            if (!DateTime.TryParseExact(value, new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)) return false;
            SelectedDate = date;
            return SelectedDate == date;
        }

        bool Selectable(DateTime date) =>
            date <= MaxDate.Date && BlackoutDates?.Any(b => b.Date == date) != true;
    }
}
