/*
 * Shapes for a product availability exchange: a request with magCode, an optional dispType and
 * product codes, a per-product response, and a count wrapper.
 */
using System.Net.Sockets;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace FieldCustomer.General
{
    public class ProductListResponse
    {
        public string codiceprodotto { get; set; }
        public decimal giacenza { get; set; }
        public string controllodisp { get; set; }

    }

    public class ListCount
    {

        public int tot { get; set; }

    }

    public class ProductListRequest
    {
        /// <summary>
        /// Explicit 0 and 1 fix the numbers written when the enum is serialized as an integer.
        /// </summary>
        public enum DispType { Calculated = 0, Stock = 1 };

        public string magCode { get; set; }
        public DispType? dispType { get; set; }
        public string[] productList { get; set; }

    }
}
