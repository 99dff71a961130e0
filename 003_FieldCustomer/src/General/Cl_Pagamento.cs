/*
 * Collects an order's items and card details and passes them to the IPaypal dependency service to
 * charge the order. The constructor stores the data and reads the endpoint and merchant ID from
 * the customer parameters, replacing both in demo mode. Call_Payment drives the service in a fixed
 * order: it creates the order, adds the items, sets the card data, and creates the transaction
 * only if the card data is accepted.
 */
using FieldCustomer.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public class Cl_Pagamento
    {
        string webservice;
        List<TableArticoli> lsarticoli;
        string email;
        string string_typecard;
        string numbercard;
        string cvw;
        string name;
        DateTime expired;
        string snumeroordine;
        string MerchantID = "";
        string TransId = "";
        decimal TotSpedizione;
        string IntestatarioCardNome;
        string IntestatarioCardCognome;
        public Cl_Pagamento(List<TableArticoli> _list, string _typecard, string _numbercard, string _cvw, DateTime _expired, string _surnamename, string _name, string _email, decimal _TotSpedizione,string _snumeroordine)
        {
            webservice = App.MyApplication.MyParametryCustomer.TIPOMARKETPLACE;
            IntestatarioCardCognome = _surnamename;
            IntestatarioCardNome = _name;
            lsarticoli = _list;
            string_typecard = _typecard;
            // Dashes are stripped, so 1234-5678 reaches the service as 12345678.
            numbercard = _numbercard.Replace("-", "");
            cvw = _cvw;
            expired = _expired;
            name = _name;
            email = _email;
            TotSpedizione = _TotSpedizione;
           snumeroordine= _snumeroordine;
            MerchantID = App.MyApplication.MyParametryCustomer.USERMARKETPLACE;
            // Demo mode overwrites the endpoint and merchant ID read just above, so these steps
            // must stay after those reads.
            if (App.MyApplication.Demo)
            {
                webservice = "https://203.0.113.10:8082/ClientService.asmx";
                MerchantID = "YOUR_SANDBOX_MERCHANT_ID";
            }
        }
        public string Call_Payment()
        {
            string paypalessionid = "";
            string message = "";

            Xamarin.Forms.DependencyService.Get<IPaypal>().CreateOrder(0);
            Xamarin.Forms.DependencyService.Get<IPaypal>().AddItems(lsarticoli);
            // If the card data is rejected, no transaction is created and the caller gets an empty
            // session ID.
            if (Xamarin.Forms.DependencyService.Get<IPaypal>().SetCreditCardData(string_typecard, IntestatarioCardCognome,IntestatarioCardNome, numbercard, cvw, expired.Year, expired.Month, email,snumeroordine))
            {

                paypalessionid = Xamarin.Forms.DependencyService.Get<IPaypal>().CreateTransaction(MerchantID, out message, webservice, TotSpedizione, snumeroordine);
            }

            return paypalessionid;

        }
    }
}
