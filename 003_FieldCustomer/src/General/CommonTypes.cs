// The gateway's request and response types (namespace CommonTypes), with the members PaypalTransaction uses.
using System.Collections.Generic;

namespace CommonTypes {
    /// <summary>
    /// Only one currency is defined, so every order created through IPaypal.CreateOrder is in EUR.
    /// </summary>
    public enum TCurrencyCodeType {
        EUR
    }

    /// <summary>
    /// Paypal.SetCreditCardData parses its text into this enum ignoring case, so "visa" gives Visa
    /// and "1" gives MasterCard. A name that is not defined throws.
    /// </summary>
    public enum TCreditCardTypeType {
        Visa,
        MasterCard,
        Amex
    }

    /// <summary>
    /// SALE is the only payment action.
    /// </summary>
    public enum TPaymentActionCodeType {
        SALE
    }

    /// <summary>
    /// This type has no members, so an address here carries no data.
    /// </summary>
    public class TAddressType {
    }

    public class TBasicAmountType {
        public TCurrencyCodeType Currency { get; set; }
        /// <summary>
        /// The amount is text, not a number, and nothing in these types sets its format.
        /// </summary>
        public string Amount { get; set; }
    }

    public class TPersonNameType {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    /// <summary>
    /// Payer and the name object sit beside an address that carries no fields.
    /// </summary>
    public class TPayerInfoType {
        public string Payer { get; set; }
        public TPersonNameType PayerName { get; set; }
        public TAddressType Address { get; set; }
    }

    public class TCreditCardDetailsType {
        public TCreditCardTypeType CreditCardType { get; set; }
        public string CreditCardNumber { get; set; }
        /// <summary>
        /// Month and year are plain ints, with no range check in these types.
        /// </summary>
        public int ExpMonth { get; set; }
        public int ExpYear { get; set; }
        public TPayerInfoType CardOwner { get; set; }
        public string CVV2 { get; set; }
    }

    /// <summary>
    /// Quantity holds whole units only, beside a name, a number, a description and an amount.
    /// </summary>
    public class TPaymentDetailsItemType {
        public string Name { get; set; }
        public string Number { get; set; }
        public int Quantity { get; set; }
        public TBasicAmountType Amount { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Five separate amounts (order, item, shipping, handling, tax), each with its own currency.
    /// </summary>
    public class TPaymentDetailsType {
        public TBasicAmountType OrderTotal { get; set; }
        public TBasicAmountType ItemTotal { get; set; }
        public TBasicAmountType ShippingTotal { get; set; }
        public TBasicAmountType HandlingTotal { get; set; }
        public TBasicAmountType TaxTotal { get; set; }
        public string OrderDescription { get; set; }
        public string OrderNumber { get; set; }
        public string NoteText { get; set; }
        public TAddressType ShipToAddress { get; set; }
        /// <summary>
        /// The line items of the order, listed next to the totals above.
        /// </summary>
        public List<TPaymentDetailsItemType> PaymentDetailsItem { get; set; }
        public TPaymentActionCodeType PaymentAction { get; set; }
    }

    /// <summary>
    /// A request pairs the card details with the payment details.
    /// </summary>
    public class DirectPaymentRequestType {
        public TCreditCardDetailsType CreditCard { get; set; }
        public TPaymentDetailsType PaymentDetails { get; set; }
    }

    /// <summary>
    /// The only thing the response carries is TransactionID.
    /// </summary>
    public class DirectPaymentResponseType {
        public string TransactionID { get; set; }
    }
}
