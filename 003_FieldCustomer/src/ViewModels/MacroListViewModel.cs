// MacroListViewModel: the macro-categories (App.MyApplication.MacroEvents) for ListMacro, filtered by SearchText.
using System.Collections.Generic;
using FieldCustomer.Models;

namespace FieldCustomer.ViewModels
{
    public class MacroListViewModel : BaseViewModelList
    {
        /// <summary>
        /// Taken from App.MyApplication.MacroEvents once, when the view model is created, and
        /// shares that list; a later reassignment of MacroEvents is not seen here.
        /// </summary>
        public List<MacroModel> EventItems { get; set; } = App.MyApplication.MacroEvents;

        string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                NotifyPropertyChanged("SearchText");
            }
        }
    }
}
