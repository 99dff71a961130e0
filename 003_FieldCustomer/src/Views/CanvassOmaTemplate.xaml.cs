/*
 * Grid template whose numeric up-down control, while App.MyApplication.FooterCanvass is true,
 * writes its value into the parent's TableArticoli as QtaOmaggio, then has an enclosing
 * ItemsCanvass run Verifica_Canvass_Raggiunto.
 */
using System;
using Syncfusion.SfNumericUpDown.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.PreserveAttribute (AllMembers = true)]
    public partial class CanvassOmaTemplate : Grid {
        public CanvassOmaTemplate () {
            InitializeComponent ();
        }

        void Handle_ValueChanged (object sender, ValueEventArgs e) {
            // Expects the parent's binding context to be a TableArticoli and the eleventh Parent
            // up to be the ItemsCanvass.
            if (App.MyApplication.FooterCanvass) {
                (this.Parent.BindingContext as Models.TableArticoli).QtaOmaggio = Convert.ToDouble (e.Value);
                (this.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent as ItemsCanvass).
                    Verifica_Canvass_Raggiunto ();
            }
        }
    }
}
