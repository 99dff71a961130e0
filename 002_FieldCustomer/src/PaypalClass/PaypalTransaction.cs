/*
 * Builds a direct credit-card sale request and sends it as JSON to a remote client service,
 * returning either a transaction id or an error text. Calls must run in order: CreateOrder resets
 * currency, totals and the VAT table, then SetCreditCardData, any AddItem calls, optional
 * SetAddresses, and finally CreateTransaction. AddItem builds up the item and tax sums in private
 * fields, and CreateTransaction turns them, or the caller's own totals, into the item, tax and
 * order totals. Failures come back as strings rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CommonTypes;
using FieldCustomer.iOS.GatewayTestWin;
using Newtonsoft.Json;
using FieldCustomer.Droid.n81_174_46_52;

namespace PaypalClass {
    public class PaypalTransaction {

        public enum Environments {
            Sandbox,
            Live
        };
        private TPaymentDetailsType paymentDetails;
        private TCreditCardDetailsType creditCard;
        private TCurrencyCodeType currencyCode;

        /// <summary>
        /// The first item that carries VAT fixes the mode for the whole order, and later items of
        /// the other kind are rejected.
        /// </summary>
        enum VatMode {
            Undefined,
            Percent,
            Value
        }
        private VatMode vatMode;
        /// <summary>
        /// Maps a VAT percent to the unrounded tax summed over all items at that rate, so each rate
        /// is rounded once when the transaction is built.
        /// </summary>
        private Dictionary<decimal, decimal> vatAmounts;

        private decimal totalItemPrice;
        private decimal totalTaxPrice;

        /// <summary>
        /// Totals passed to CreateOrder; a nonzero item total blocks AddItem, and nonzero values
        /// replace the computed sums in CreateTransaction.
        /// </summary>
        private decimal totalCallerItem;
        private decimal totalCallerTax;

        /// <summary>
        /// Rounds half away from zero to two places, so 2.345 gives "2.35"; the Replace forces a
        /// dot where the culture writes a comma.
        /// </summary>
        private string getStringValue(decimal v) {
            v = decimal.Round(v, 2, MidpointRounding.AwayFromZero);
            return v.ToString("#0.00").Replace(",", ".");
        }
        private TBasicAmountType getAmount(decimal v) {
            TBasicAmountType amt = new TBasicAmountType();
            amt.Currency = currencyCode;
            amt.Amount = getStringValue(v);
            return amt;
        }
        /// <summary>
        /// An empty endpoint uses the default constructor, and any construction exception yields
        /// null, which CreateTransaction reports as a channel error.
        /// </summary>
        private ClientService getServiceReference(string endpoint = "") {
            ClientService svc = null;
            try {
                if (endpoint.Length == 0) {
                    svc = new ClientService();
                }
                else {
                    svc = new ClientService(endpoint);
                }
            }
            catch { svc = null; }
            return svc;
        }

        /// <summary>
        /// Must run before AddItem and SetAddresses, which dereference paymentDetails and
        /// vatAmounts; calling it again discards earlier items and VAT sums.
        /// </summary>
        public void CreateOrder(TCurrencyCodeType currCode, decimal totalOrder = 0, decimal totalTax = 0, string orderDesc = "", string note = "") {
            currencyCode = currCode;
            paymentDetails = new TPaymentDetailsType();
            paymentDetails.PaymentAction = TPaymentActionCodeType.SALE;
            totalItemPrice = totalTaxPrice = 0.0M;
            totalCallerItem = totalOrder;
            totalCallerTax = totalTax;
            if (orderDesc.Length > 0) {
                paymentDetails.OrderDescription = orderDesc;
            }

            if (note.Length > 0) {
                paymentDetails.NoteText = note;
            }
            vatMode = VatMode.Undefined;
            vatAmounts = new Dictionary<decimal, decimal>();

        }

        public bool SetCreditCardData(TCreditCardTypeType cType, string firstName, string lastName, string number, string cvv, int expiryYear, int expiryMonth, string buyerEmail = "") {
            TPersonNameType person = new TPersonNameType { FirstName = firstName, LastName = lastName };
            TPayerInfoType payer = new TPayerInfoType { PayerName = person };
            if (buyerEmail.Length > 0) {
                payer.Payer = buyerEmail;
            }
            creditCard = new TCreditCardDetailsType {
                CreditCardType = cType,
                CreditCardNumber = number,
                CardOwner = payer,
                CVV2 = cvv,
                ExpYear = expiryYear,
                ExpMonth = expiryMonth
            };
            return true;
        }

        public bool AddItem(string code, string desc, int quantity, decimal price, decimal vatPercent = 0M, decimal vatAmount = 0M) {
            // When the caller fixed the item total, no items can be added.
            if (totalCallerItem != 0.0M) { return false; }
            // An item may carry a VAT percent or a VAT amount, not both.
            if (vatAmount > 0 && vatPercent > 0) { return false; }

            if (vatPercent > 0 || vatAmount > 0) {
                if (vatMode == VatMode.Undefined) {
                    if (vatPercent > 0) { vatMode = VatMode.Percent; }
                    if (vatAmount > 0) { vatMode = VatMode.Value; }
                }
                // Mixing modes within one order rejects the item without adding it.
                if (vatPercent > 0 && vatMode == VatMode.Value) return false;
                if (vatAmount > 0 && vatMode == VatMode.Percent) return false;
            }
            if (vatPercent > 0) {
                // Price 10 at 22% gives 2.2 per unit, and quantity 3 adds 6.6 under key 22.
                vatAmount = price * vatPercent / 100.00M;
                if (vatAmounts.ContainsKey(vatPercent)) {
                    vatAmounts[vatPercent] += vatAmount * quantity;
                }
                else {
                    vatAmounts.Add(vatPercent, vatAmount * quantity);
                }
            }

            TPaymentDetailsItemType item = new TPaymentDetailsItemType {
                Number = code,
                Name = desc,
                Description = desc,
                Quantity = quantity,
                Amount = getAmount(price)
            };
            if (paymentDetails.PaymentDetailsItem == null) { paymentDetails.PaymentDetailsItem = new List<TPaymentDetailsItemType>(); }
            paymentDetails.PaymentDetailsItem.Add(item);
            totalItemPrice += price * quantity;
            // In Value mode vatAmount is per unit; Percent-mode tax is totalled later from
            // vatAmounts instead.
            if (vatMode == VatMode.Value) { totalTaxPrice += vatAmount * quantity; }
            return true;
        }

        /// <summary>
        /// The billing address goes on the card owner, so SetCreditCardData must have run first;
        /// the shipping address needs CreateOrder.
        /// </summary>
        public void SetAddresses(TAddressType billAddress, TAddressType shipAddress) {
            if (billAddress != null) {
                creditCard.CardOwner.Address = billAddress;
            }
            if (shipAddress != null) {
                paymentDetails.ShipToAddress = shipAddress;
            }
        }

        /// <summary>
        /// Returns the transaction id on success or a message otherwise; res is set only when a
        /// response is deserialized.
        /// </summary>
        public string CreateTransaction(string merchantId, out DirectPaymentResponseType res, string ordNumber, string endpoint = "", decimal shipCost = 0, decimal handlingCost = 0) {
            res = null;
            if (paymentDetails == null) { return "Ordine non inizializzato"; }
            if (creditCard == null) { return "Dati della carta di credito non impostati"; }
            // An order with no items is accepted only when the caller supplied an item total.
            if (paymentDetails.PaymentDetailsItem == null || paymentDetails.PaymentDetailsItem.Count == 0) {
                if (totalCallerItem == 0.0M) { return "Nessun item aggiunto all'ordine e nessun importo totale specificato"; }
            }
            // Each rate is rounded before summing, so 6.605 and 1.125 give 6.61 + 1.13 = 7.74.
            if (vatMode == VatMode.Percent) {
                totalTaxPrice = 0.0M;
                foreach (KeyValuePair<decimal, decimal> vat in vatAmounts) {
                    totalTaxPrice += Math.Round(vat.Value, 2, MidpointRounding.AwayFromZero);
                }
            }
            // If either caller total is nonzero, both caller values replace the computed sums;
            // shipping and handling are added to the order total in both branches.
            if (totalCallerItem + totalCallerTax == 0.0M) {
                paymentDetails.ItemTotal = getAmount(totalItemPrice);
                paymentDetails.TaxTotal = getAmount(totalTaxPrice);
                paymentDetails.OrderTotal = getAmount(totalItemPrice + totalTaxPrice + shipCost + handlingCost);
            }
            else {
                paymentDetails.ItemTotal = getAmount(totalCallerItem);
                paymentDetails.TaxTotal = getAmount(totalCallerTax);
                paymentDetails.OrderTotal = getAmount(totalCallerItem + totalCallerTax + shipCost + handlingCost);
            }
            paymentDetails.OrderNumber = ordNumber;
            // Shipping and handling fields are filled only when positive.
            if (shipCost > 0) { paymentDetails.ShippingTotal = getAmount(shipCost); }
            if (handlingCost > 0) { paymentDetails.HandlingTotal = getAmount(handlingCost); }
            DirectPaymentRequestType request = new DirectPaymentRequestType {
                CreditCard = creditCard,
                PaymentDetails = paymentDetails
            };

            ClientService svc = getServiceReference(endpoint);
            if (svc == null) { return "CHANNEL ERROR"; }
            string trans = JsonConvert.SerializeObject(request);
            try {
                AuthenticationHeader header = new AuthenticationHeader {
                    merchantId = FieldCustomer.iOS.GatewayTestWin.Crypto.Encrypt(merchantId, FieldCustomer.iOS.GatewayTestWin.Crypto.REMOTE_KEY),
                    authPwd = FieldCustomer.iOS.GatewayTestWin.Crypto.Encrypt("<MERCHANT_AUTH_PASSWORD>", FieldCustomer.iOS.GatewayTestWin.Crypto.REMOTE_KEY)
                };
                // The reply is a JSON string shaped like DirectPaymentResponseType.
                string remRes = svc.CreateTransaction(merchantId, trans);
                res = JsonConvert.DeserializeObject<DirectPaymentResponseType>(remRes);
                // A reply without a transaction id returns "ERROR", while res still holds the
                // reply for the caller.
                if (res.TransactionID != null) { return res.TransactionID; }
                return "ERROR";
            }
            catch (Exception ex) {
                // Exceptions from the remote call or from deserialization come back as text with
                // their message.
                return "REQUEST ERROR" + Environment.NewLine + ex.Message;
            }
        }

    }
}
