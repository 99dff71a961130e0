// ItemsCanvass: the fields the code-built InitializeComponent (ItemsCanvass.Interfaccia.xaml.cs) assigns, and the item and footer views it asks for, from the page's own template builders.
using Xamarin.Forms;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using FieldCustomer.Controls;

namespace FieldCustomer.Views
{
    public partial class ItemsCanvass
    {
        ToolbarItem btnDel, btnReg;
        StackLayout TitleView;
        /// <summary>
        /// The new modifier hides the page's inherited Title, so inside this class Title refers to
        /// this StackLayout, not to the page's title text.
        /// </summary>
        new StackLayout Title;
        Label lbltitoloric, lbltotVen;
        Image img_raggiunto;
        SfTabView tabView;
        SearchableEventList ListcurrentV, ListcurrentO;
        SfPopupLayout popupLayoutClose, popupLayoutBlocco, popupLayoutRegistra, popupLayoutDelete;

        /// <summary>
        /// The sale and gift item views call CreateContent, so each request builds a fresh view
        /// from its template.
        /// </summary>
        object CreateSaleItemView() { return CreateFooterTemplate().CreateContent(); }
        object CreateGiftItemView() { return CreateOmaTemplate().CreateContent(); }
        /// <summary>
        /// The close and block footers come from LoadConfirmTemplate and LoadCloseTemplate
        /// respectively, in that crossed pairing.
        /// </summary>
        object CreateCloseFooterView() { return LoadConfirmTemplate(); }
        object CreateBlockFooterView() { return LoadCloseTemplate(); }
        object CreateRegisterFooterView() { return CreateConfirmFooterTemplate().CreateContent(); }
        /// <summary>
        /// Each request makes a new PiedeCancella tied to this page.
        /// </summary>
        object CreateDeleteFooterView() { return new PiedeCancella { root = this }.LoadDataTemplate(); }

        private sealed partial class PiedeCancella
        {
            /// <summary>
            /// This back-reference lets the nested footer reach the page that created it.
            /// </summary>
            internal ItemsCanvass root;
            internal object[] parentValues;
        }
    }
}
