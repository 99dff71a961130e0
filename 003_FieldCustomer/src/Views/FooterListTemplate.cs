// FooterListTemplate: the fields its code-built InitializeComponent assigns, and the quantity handler it wires (sale line of a canvass, like CanvassOmaTemplate's gift line).
using System;
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class FooterListTemplate
    {
        StackLayout pnlprezzopagato, pnlminimo;
        Label txtimplistino, txtimpscontato, txtimpvisualizza, txtoma, txtqta, txtUV;
        Image imgoff, imgomaggio, imgbloccato, imgnew, imgcarrello;
        SfBorder borderqta;
        SfNumericUpDown edtqta;

        void Handle_ValueChanged(object sender, ValueEventArgs e)
        {
            if (App.MyApplication.FooterCanvass)
            {
                (this.Parent.BindingContext as Models.TableArticoli).QtaOrdinata = Convert.ToDouble(e.Value);
                (this.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent as ItemsCanvass).Verifica_Canvass_Raggiunto();
            }
        }
    }
}
