// Stand-in for the card-payment gateway's SOAP proxy (FieldCustomer.Droid.n81_174_46_52, a billing service): contacts no address, declines every transaction unless a test sets Approva.
using System;
using System.Text.Json;

namespace FieldCustomer.Droid.n81_174_46_52
{
    public class AuthenticationHeader
    {
        public string merchantId { get; set; }
        public string authPwd { get; set; }
    }

    public class ClientService
    {
        public static bool Approva { get; set; }

        public ClientService() { }

        public ClientService(string url) { }

        public string CreateTransaction(string merchantId, string json)
        {
            JsonDocument.Parse(json).Dispose();
            return JsonSerializer.Serialize(new { TransactionID = Approva ? Guid.NewGuid().ToString("N").ToUpperInvariant() : null });
        }
    }
}
