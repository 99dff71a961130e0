// The card-payment service (IPaypal) that Cl_Pagamento gets from DependencyService: hands each call to PaypalClass.PaypalTransaction.
using System;
using System.Collections.Generic;
using CommonTypes;
using FieldCustomer.Models;
using PaypalClass;

[assembly: Xamarin.Forms.Dependency(typeof(FieldCustomer.General.Paypal))]

namespace FieldCustomer.General
{
    /// <summary>
    /// Calls must come in order: CreateOrder first, then AddItems and SetCreditCardData, then
    /// CreateTransaction. The implementation keeps state between them.
    /// </summary>
    public interface IPaypal
    {
        void CreateOrder(TCurrencyCodeType valuta);
        void AddItems(List<TableArticoli> articoli);
        bool SetCreditCardData(string tipocarta, string cognome, string nome, string numerocarta, string cvv, int anno, int mese, string email, string numeroordine);
        string CreateTransaction(string merchantId, out string message, string webservice, decimal spedizione, string numeroordine);
    }

    public class Paypal : IPaypal
    {
        /// <summary>
        /// Created only by CreateOrder. Any other method called before it fails on a null
        /// reference, and a new CreateOrder starts with no items.
        /// </summary>
        PaypalTransaction transazione;

        public void CreateOrder(TCurrencyCodeType valuta)
        {
            transazione = new PaypalTransaction();
            transazione.CreateOrder(valuta);
        }

        public void AddItems(List<TableArticoli> articoli)
        {
            foreach (TableArticoli art in articoli)
            {
                // Each article becomes one item. The quantity is truncated to an int, so 2.7
                // becomes 2, and PrNetto and IVA are converted to decimal.
                transazione.AddItem(art.Codice, art.Descrizione, (int)art.QtaOrdinata, Convert.ToDecimal(art.PrNetto), Convert.ToDecimal(art.IVA));
            }
        }

        public bool SetCreditCardData(string tipocarta, string cognome, string nome, string numerocarta, string cvv, int anno, int mese, string email, string numeroordine)
        {
            // Passes nome before cognome, the reverse of this method's parameter order. An unknown
            // card-type name makes Enum.Parse throw.
            return transazione.SetCreditCardData(Enum.Parse<TCreditCardTypeType>(tipocarta, true), nome, cognome, numerocarta, cvv, anno, mese, email);
        }

        public string CreateTransaction(string merchantId, out string message, string webservice, decimal spedizione, string numeroordine)
        {
            DirectPaymentResponseType risposta;
            // The gateway's text is both the out message and the return value. Arguments go in the
            // order numeroordine, webservice, spedizione.
            message = transazione.CreateTransaction(merchantId, out risposta, numeroordine, webservice, spedizione);
            return message;
        }
    }
}
