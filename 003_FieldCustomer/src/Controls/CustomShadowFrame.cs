// The project's frame with a border width (used by the card layouts and the list templates).
using Xamarin.Forms;

namespace FieldCustomer.Controls
{
    public class CustomShadowFrame : Frame
    {
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(float), typeof(CustomShadowFrame), 0f);

        public float BorderWidth
        {
            get { return (float)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}
