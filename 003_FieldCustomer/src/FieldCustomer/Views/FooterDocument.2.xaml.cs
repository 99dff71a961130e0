using System;
using DataServiceLibrary;
using FieldCustomer.General;
using FieldCustomer.ModelTables;
using FieldCustomer.Services.RebexManagement;
using Syncfusion.SfBusyIndicator.XForms;
using FieldCustomer.ViewModels.ViewModelPopup;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ListView;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FooterDocument : ContentPage
    {
        private DataTemplate CreateNoRigheFooterTemplate()
        {
            return new DataTemplate(() => CreateCloseFooter(SfButton_NoRighe_Clicked));
        }

        private DataTemplate CreateCloseNoTrasmFooterTemplate()
        {
            return new DataTemplate(() => CreateCloseFooter(SfButton_CloseNoTrasm_Clicked));
        }

        private StackLayout CreateCloseFooter(EventHandler<EventArgs> clicked)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 5, 0, 5)
            };

            var button = new SfButton
            {
                WidthRequest = 120,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            button.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10));
            button.Clicked += clicked;
            button.FontFamily = (string)FindResource("Montserrat-SemiBold");
            button.Style = (Style)FindResource("SfGradientButtonStyle");
            button.Text = "Chiudi";

            layout.Children.Add(button);
            return layout;
        }

        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
