// Attached Margin that follows the reading direction (left to right here, so it is the view's own margin).
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public static class RTLHelper
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.CreateAttached("Margin", typeof(Thickness), typeof(RTLHelper), default(Thickness),
            propertyChanged: (b, o, n) => ((View)b).Margin = (Thickness)n);

        public static Thickness GetMargin(BindableObject view) { return (Thickness)view.GetValue(MarginProperty); }

        public static void SetMargin(BindableObject view, Thickness value) { view.SetValue(MarginProperty, value); }
    }
}
