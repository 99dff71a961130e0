/*
 * Holds a customer's destination and invoice records, both created empty at construction, plus
 * optional extra data that stays null until assigned.
 */
using System;

namespace FieldCustomer.General 
{
    public class Cl_Customer : IDisposable
    {
        private AltriDatiCustomer _altridati;
        public AnagraficaClienti MyCustomerDestination { get; set; }
        public AnagraficaClienti MyCustomerInvoice { get; set; }
        public AltriDatiCustomer AltriDati 
        { 
            get { return _altridati; }
            set { _altridati = value; }
        }

        public Cl_Customer()
        {
            MyCustomerDestination = new AnagraficaClienti();
            MyCustomerInvoice = new AnagraficaClienti();
        }

        /// <summary>
        /// Dispose only drops the two record references; AltriDati is left as is.
        /// </summary>
        public void Dispose()
        {
            MyCustomerDestination = null;
            MyCustomerInvoice = null;
        }
    }
}
