// The stock-availability API client (ApiServizio.clsApiServizio): ProductListRequest posted as JSON to PARAMETRI.WEB_APIDISPO, a JSON list of ProductListResponse back.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using FieldCustomer.General;
using Newtonsoft.Json;

namespace FieldCustomer.ApiServizio
{
    public class clsApiServizio
    {
        /// <summary>
        /// One static client serves every call. A request that runs longer than 30 seconds is
        /// cancelled and ends up in the catch.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public List<ProductListResponse> InvokeWebService_ListDispo2(ProductListRequest dati)
        {
            try
            {
                // The call blocks on .Result, so the calling thread waits for the network. The URL
                // is read from the loaded parameters on each call.
                using (var risposta = client.PostAsync(App.MyApplication.MyParametry.WEB_APIDISPO, new StringContent(JsonConvert.SerializeObject(dati), Encoding.UTF8, "application/json")).Result)
                {
                    // A status outside 2xx throws here and, like a timeout or JSON that cannot be
                    // parsed, ends up as null.
                    risposta.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<List<ProductListResponse>>(risposta.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception)
            {
                // Callers get null for every failure, with no reason attached. A body of "[]"
                // gives an empty list instead.
                return null;
            }
        }
    }
}
