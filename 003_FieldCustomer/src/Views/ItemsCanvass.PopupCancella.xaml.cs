/*
 * Builds the horizontal footer of a confirmation popup on the ItemsCanvass page, with a "Si"
 * button wired to the page's Conferma_Delete handler and a "No" button wired to Close_Popup2.
 * Button fonts and styles are resolved by key, first from the elements in parentValues and then
 * from the application resources, before the handlers are attached to the page held in root.
 */
namespace FieldCustomer.Views {
    using System;
    using Syncfusion.XForms.Buttons;
    using Xamarin.Forms;
    
    
    public partial class ItemsCanvass : FieldCustomer.General.CoolContentPage {
        
        private sealed partial class PiedeCancella {
            
            internal object LoadDataTemplate() {
                // Checks each entry of parentValues in order; the first VisualElement whose
                // Resources contains the key wins, and entries that are not VisualElements are
                // skipped.
                object FindResource(string key) {
                    if (parentValues != null) {
                        foreach (var parent in parentValues) {
                            if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                                return value;
                        }
                    }
                    if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                        return appValue;
                    // A miss yields null, which the casts below pass through, leaving FontFamily
                    // or Style unset; a value of the wrong type throws InvalidCastException.
                    return null;
                }
                
                var stackLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 5, 0, 5)
                };
                
                var SfButton1 = new SfButton {
                    WidthRequest = 120,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CornerRadius = new Thickness(10),
                    FontFamily = (string)FindResource("Montserrat-SemiBold"),
                    Style = (Style)FindResource("SfGradientButtonStyle"),
                    Text = " Si "
                };
                // Handlers run on the page referenced by root, so root must be set before this
                // method is called.
                SfButton1.Clicked += new EventHandler<EventArgs>(root.Conferma_Delete);
                stackLayout.Children.Add(SfButton1);
                
                var SfButton2 = new SfButton {
                    WidthRequest = 120,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CornerRadius = new Thickness(10),
                    FontFamily = (string)FindResource("Montserrat-SemiBold"),
                    Style = (Style)FindResource("SfGradientButtonStyle"),
                    Text = "No"
                };
                SfButton2.Clicked += new EventHandler<EventArgs>(root.Close_Popup2);
                stackLayout.Children.Add(SfButton2);
                
                return stackLayout;
            }
        }
    }
}
