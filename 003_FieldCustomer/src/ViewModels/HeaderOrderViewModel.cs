// View model of the cart (FooterDocument): its lines, the order's totals and the delivery date picked on the calendar.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FieldCustomer.Models;

namespace FieldCustomer.ViewModels
{
    public class HeaderOrderViewModel : BaseViewModelList
    {
        // EventListViewModel's price and line helpers use no state of it; its constructor (the whole catalogue) isn't run.
        static readonly EventListViewModel righe = (EventListViewModel)RuntimeHelpers.GetUninitializedObject(typeof(EventListViewModel));

        public List<TableArticoli> OrdertItems { get; set; }

        public HeaderOrderViewModel(List<TableArticoli> list)
        {
            OrdertItems = list;
        }

        public DateTime? Data_Consegna
        {
            get { return App.MyApplication.MyOrder.MyHeaderOrderTemp.Data_Consegna; }
            set
            {
                if (value != null) App.MyApplication.MyOrder.MyHeaderOrderTemp.Data_Consegna = (DateTime)value;
                NotifyPropertyChanged("Data_Consegna");
            }
        }

        public void Calcola_Totali()
        {
            var tes = App.MyApplication.MyOrder.MyHeaderOrderTemp;
            var dett = App.MyApplication.MyOrder.MyDetailOrderTemp;
            tes.TOTALE = dett.Sum(r => r.Totale_Riga);
            tes.IVA = dett.Sum(r => r.Totale_Riga * r.IVA / 100);
            tes.TotCauzioni = dett.Sum(r => r.TotCauzioni);
            tes.Abbuono = App.MyApplication.MyParametryCustomer.SPESEFISSE;
            tes.IVAIMPOSTA5 = tes.Differito == "S" ? 0 : App.MyApplication.SpeseSpedizione;
        }

        public void Setting_ItemArticoli(TableArticoli art) => righe.Setting_ItemArticoli(art);

        public void Setting_PrezziVisualizza(TableArticoli myrec) => righe.Setting_PrezziVisualizza(myrec);
    }
}
