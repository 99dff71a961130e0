// Stand-in for Syncfusion's Xamarin.Forms controls: SfListView (Syncfusion.ListView.XForms) and its DataSource (Syncfusion.DataSource).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Syncfusion
{
    internal static class Bp
    {
        public static BindableProperty Of<TOwner, T>(string name, object def = null, Action<TOwner, object, object> changed = null,
            BindingMode mode = BindingMode.OneWay, Func<TOwner, object, object> coerce = null) =>
            BindableProperty.Create(name, typeof(T), typeof(TOwner), def ?? (typeof(T).IsValueType ? Activator.CreateInstance(typeof(T)) : null), mode,
                propertyChanged: changed == null ? null : (b, o, n) => changed((TOwner)(object)b, o, n),
                coerceValue: coerce == null ? null : (b, v) => coerce((TOwner)(object)b, v));

        // A template's content as a view (a ViewCell gives its View).
        public static View AsView(object content) => content is ViewCell cell ? cell.View : content as View;

        // `tap NAME INDEX` on an items control: selects the item at index.
        public static bool Select(IEnumerable source, int index, Action<int> select)
        {
            if (index < 0 || index >= (source?.Cast<object>().Count() ?? 0)) return false;
            select(index);
            return true;
        }
    }
}

namespace Syncfusion.DataSource
{
    public enum LiveDataUpdateMode { AllowDataShaping }

    public class DataSource
    {
        IEnumerable source;
        internal event EventHandler Changed;

        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged old) old.CollectionChanged -= OnSourceChanged;
                source = value;
                if (source is INotifyCollectionChanged now) now.CollectionChanged += OnSourceChanged;
                Refresh();
            }
        }

        public Predicate<object> Filter { get; set; }
        /// <summary>
        /// This stub stores LiveDataUpdateMode but never reads it, and its DataSource only filters.
        /// Syncfusion's DataSource also sorts and groups, and uses this mode to decide how it
        /// reshapes data as items change.
        /// </summary>
        public LiveDataUpdateMode LiveDataUpdateMode { get; set; }
        public List<object> DisplayItems { get; } = new List<object>();
        public List<object> Items => DisplayItems;

        void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        public void RefreshFilter() => Refresh();

        public void Refresh()
        {
            DisplayItems.Clear();
            if (source != null)
                DisplayItems.AddRange(source.Cast<object>().Where(o => Filter == null || Filter(o)));
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Syncfusion.ListView.XForms
{
    using Syncfusion.DataSource;

    /// <summary>
    /// This SelectionMode has only None, Single and Multiple. Syncfusion's also has SingleDeselect,
    /// in which tapping the selected item deselects it.
    /// </summary>
    public enum SelectionMode { None, Single, Multiple }
    /// <summary>
    /// Syncfusion's AutoFitMode also has None.
    /// </summary>
    public enum AutoFitMode { Height, DynamicHeight }
    /// <summary>
    /// Syncfusion's list Orientation also has Horizontal.
    /// </summary>
    public enum Orientation { Vertical }

    public abstract class LayoutBase : BindableObject { }

    public class GridLayout : LayoutBase
    {
        public static readonly BindableProperty SpanCountProperty = Bp.Of<GridLayout, int>("SpanCount", 1);
        public int SpanCount { get => (int)GetValue(SpanCountProperty); set => SetValue(SpanCountProperty, value); }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; internal set; }
    }

    public class ItemAppearingEventArgs : EventArgs
    {
        public object ItemData { get; internal set; }
    }

    public class ItemSelectionChangingEventArgs : CancelEventArgs
    {
        public IList<object> AddedItems { get; } = new List<object>();
        public IList<object> RemovedItems { get; } = new List<object>();
    }

    // The row a list shows for one item: the item template's view, with the item as BindingContext.
    public class ListViewItem : ContentView
    {
        internal int Index;
        internal SfListView List;
        public override string ScreenDescribe() => $"[{Index}]";
        public override bool ScreenTap() => List.ScreenSelect(Index);
    }

    // Between a row and its list, as in Syncfusion's own tree: ListViewItem, VisualContainer, ExtendedScrollView, SfListView.
    internal sealed class VisualContainer : View { }
    internal sealed class ExtendedScrollView : View { }

    public class SelectionController
    {
        readonly SfListView listView;

        public SelectionController(SfListView listView) { this.listView = listView; }

        internal void Select(int index)
        {
            var mode = listView.SelectionMode;
            var item = listView.DataSource.DisplayItems[index];
            var selected = listView.SelectedItems;
            if (mode == SelectionMode.None || (mode == SelectionMode.Single && selected.Contains(item))) return;
            var e = new ItemSelectionChangingEventArgs();
            if (selected.Contains(item)) e.RemovedItems.Add(item);
            else
            {
                e.AddedItems.Add(item);
                if (mode != SelectionMode.Multiple) foreach (var o in selected) e.RemovedItems.Add(o);
            }
            listView.RaiseSelectionChanging(e);
            if (e.Cancel) return;
            foreach (var o in e.RemovedItems.ToList()) selected.Remove(o);
            foreach (var o in e.AddedItems.ToList()) if (!selected.Contains(o)) selected.Add(o);
            listView.SelectedItem = selected.LastOrDefault();
            foreach (var o in e.AddedItems.ToList())
            {
                var i = listView.DataSource.DisplayItems.IndexOf(o);
                if (i >= 0) AnimateSelectedItem(listView.GetRow(i));
            }
        }

        protected virtual void AnimateSelectedItem(ListViewItem selectedListViewItem) { }
    }

    public class SfListView : View
    {
        readonly List<ListViewItem> rows = new List<ListViewItem>();
        readonly VisualContainer container = new VisualContainer();
        SelectionController selectionController;

        public static readonly BindableProperty ItemsSourceProperty = Bp.Of<SfListView, IEnumerable>("ItemsSource", changed: (l, o, n) => l.DataSource.Source = (IEnumerable)n);
        public static readonly BindableProperty ItemTemplateProperty = Bp.Of<SfListView, DataTemplate>("ItemTemplate", changed: (l, o, n) => l.rows.Clear());
        public static readonly BindableProperty SelectedItemProperty = Bp.Of<SfListView, object>("SelectedItem", changed: (l, o, n) => l.OnSelectedItem(n), mode: BindingMode.TwoWay);
        public static readonly BindableProperty SelectionModeProperty = Bp.Of<SfListView, SelectionMode>("SelectionMode", SelectionMode.Single);
        public static readonly BindableProperty TapCommandProperty = Bp.Of<SfListView, ICommand>("TapCommand");
        /// <summary>
        /// ItemSize, ItemSpacing, AutoFitMode, Orientation, IsScrollBarVisible, AllowSwiping and
        /// SelectionBackgroundColor are only stored here and change nothing. In Syncfusion's
        /// SfListView they set row size and spacing, direction, the scroll bar, swiping and the
        /// selection highlight.
        /// </summary>
        public static readonly BindableProperty ItemSizeProperty = Bp.Of<SfListView, double>("ItemSize", 40d);
        public static readonly BindableProperty ItemSpacingProperty = Bp.Of<SfListView, Thickness>("ItemSpacing");
        public static readonly BindableProperty AutoFitModeProperty = Bp.Of<SfListView, AutoFitMode>("AutoFitMode");
        public static readonly BindableProperty OrientationProperty = Bp.Of<SfListView, Orientation>("Orientation");
        public static readonly BindableProperty IsScrollBarVisibleProperty = Bp.Of<SfListView, bool>("IsScrollBarVisible", true);
        public static readonly BindableProperty AllowSwipingProperty = Bp.Of<SfListView, bool>("AllowSwiping");
        public static readonly BindableProperty SelectionBackgroundColorProperty = Bp.Of<SfListView, Color>("SelectionBackgroundColor");
        /// <summary>
        /// LayoutManager defaults to null here, and a GridLayout set on it changes nothing on the
        /// screen. Syncfusion's SfListView defaults to a LinearLayout and lays rows out by the
        /// manager it is given.
        /// </summary>
        public static readonly BindableProperty LayoutManagerProperty = Bp.Of<SfListView, LayoutBase>("LayoutManager");

        public SfListView()
        {
            DataSource = new DataSource();
            DataSource.Changed += (s, e) => { rows.Clear(); SelectedItems.Clear(); };
            selectionController = new SelectionController(this);
            container.Parent = new ExtendedScrollView { Parent = this };
        }

        public DataSource DataSource { get; }
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
        public SelectionController SelectionController { get => selectionController; set => selectionController = value ?? new SelectionController(this); }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }
        public bool AllowSwiping { get => (bool)GetValue(AllowSwipingProperty); set => SetValue(AllowSwipingProperty, value); }
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public LayoutBase LayoutManager { get => (LayoutBase)GetValue(LayoutManagerProperty); set => SetValue(LayoutManagerProperty, value); }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemAppearingEventArgs> ItemAppearing;
        public event EventHandler<ItemSelectionChangingEventArgs> SelectionChanging;

        internal void RaiseSelectionChanging(ItemSelectionChangingEventArgs e) => SelectionChanging?.Invoke(this, e);

        void OnSelectedItem(object item)
        {
            if (item == null) SelectedItems.Clear();
            else if (!SelectedItems.Contains(item))
            {
                if (SelectionMode != SelectionMode.Multiple) SelectedItems.Clear();
                SelectedItems.Add(item);
            }
        }

        public void RefreshView() => DataSource.Refresh();

        public void RefreshListViewItem(int startIndex = -1, int endIndex = -1, bool canReload = false)
        {
            if (startIndex < 0) { rows.Clear(); return; }
            for (var i = startIndex; i <= Math.Min(endIndex < 0 ? startIndex : endIndex, rows.Count - 1); i++) rows[i] = null;
        }

        // The row of the item at index, made through ItemTemplate when it first appears.
        internal ListViewItem GetRow(int index)
        {
            while (rows.Count < DataSource.DisplayItems.Count) rows.Add(null);
            if (rows[index] != null) return rows[index];
            var item = DataSource.DisplayItems[index];
            // ItemAppearing is raised here when a row is first built, which happens when the
            // screen lists it or a selection animates it. Syncfusion's list raises it as an item
            // comes into view.
            ItemAppearing?.Invoke(this, new ItemAppearingEventArgs { ItemData = item });
            var row = new ListViewItem { Index = index, List = this };
            row.Parent = container;
            // the template's view joins the row first, then takes the item as BindingContext (handlers its bindings fire find their page)
            row.Content = Bp.AsView(ItemTemplate?.SelectDataTemplate(item, this).CreateContent(null, this) ?? new Label { Text = item?.ToString() });
            row.BindingContext = item;
            return rows[index] = row;
        }

        // The screen shows the first rows; `tap LIST INDEX` raises ItemTapped, runs TapCommand, then selects.
        const int ShownRows = 50;

        public override string ScreenDescribe() => DataSource.DisplayItems.Count > ShownRows
            ? $"list, {DataSource.DisplayItems.Count} items, first {ShownRows} shown" : $"list, {DataSource.DisplayItems.Count} items";

        public override IEnumerable<Element> ScreenChildren() =>
            Enumerable.Range(0, Math.Min(ShownRows, DataSource.DisplayItems.Count)).Select(GetRow).ToList();

        public override bool ScreenSelect(int index)
        {
            if (index < 0 || index >= DataSource.DisplayItems.Count) return false;
            var e = new ItemTappedEventArgs { ItemData = DataSource.DisplayItems[index] };
            ItemTapped?.Invoke(this, e);
            if (TapCommand?.CanExecute(e) == true) TapCommand.Execute(e);
            if (index < DataSource.DisplayItems.Count) SelectionController.Select(index);
            return true;
        }
    }
}
