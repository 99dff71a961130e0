// The brand (macro-category) list of the home page, from App.MyApplication.MacroEvents (Cl_Database.Leggi_Macroreparti).
using System.Collections.ObjectModel;
using FieldCustomer.Models;

namespace FieldCustomer.ViewModels
{
    public class MenuListModel
    {
        public ObservableCollection<PdfModel> MoviesList { get; set; }

        public MenuListModel()
        {
            MoviesList = new ObservableCollection<PdfModel>();
            // Builds one PdfModel per macro-category, only at construction: PathFoto as the image,
            // Descrizione as the name and Codice in MovieYear.
            foreach (MacroModel macro in App.MyApplication.MacroEvents)
            {
                MoviesList.Add(new PdfModel { ImageName = macro.PathFoto, MovieName = macro.Descrizione, MovieYear = macro.Codice });
            }
        }

        public void Refresh_list()
        {
            // Replaces only App.MyApplication.MacroEvents from the database; MoviesList is not
            // rebuilt, so it keeps its old entries until a new MenuListModel is created.
            App.MyApplication.MacroEvents = App.myDB.Leggi_Macroreparti();
        }

        public void Dispose_list()
        {
            MoviesList.Clear();
        }
    }
}
