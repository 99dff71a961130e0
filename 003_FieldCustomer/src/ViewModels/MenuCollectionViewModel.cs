// The drawer menu of the home page: the items StartView.Handle_ItemTapped handles.
using System.Collections.ObjectModel;
using Xamarin.Forms;
using FieldCustomer.Models;

namespace FieldCustomer.ViewModels
{
    public class MenuCollectionViewModel
    {
        public ObservableCollection<MenuCollectionModel> MenuCollection { get; set; }

        public MenuCollectionViewModel()
        {
            MenuCollection = new ObservableCollection<MenuCollectionModel>();
            // Each string becomes one entry, in the order of this array, which is the order the
            // collection holds them; every entry gets the same grey font colour.
            foreach (string svoce in new[] { "Sincronizza", "Login", "About", "Offerte", "Ordini", "Storico", "Categorie", "Logout", "Account" })
            {
                MenuCollection.Add(new MenuCollectionModel { MenuItem = svoce, FontColor = Color.FromHex("#4A4848") });
            }
        }
    }
}
