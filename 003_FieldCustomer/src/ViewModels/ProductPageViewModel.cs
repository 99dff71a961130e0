// View model of the product detail (DetailProduct): the article, its sales units and the pieces in each.
using System.Collections.Generic;
using FieldCustomer.Models;

namespace FieldCustomer.ViewModels
{
    public class ProductPageViewModel
    {
        public class Voce
        {
            public string DisplayText { get; set; }
        }

        public TableArticoli Articolo { get; set; }
        public List<Voce> UVCollection { get; set; }
        public List<Voce> NPZCollection { get; set; }

        public ProductPageViewModel(TableArticoli art)
        {
            Articolo = art;
            // UVCollection and NPZCollection are parallel by index: entry 0 pairs DesCart with
            // QxcC, and entry 1 pairs DesPezzo with "1". The format shows at most two decimals and
            // drops trailing zeros, so 12 gives "12" and 12.5 gives "12.5".
            UVCollection = new List<Voce> { new Voce { DisplayText = art.DesCart }, new Voce { DisplayText = art.DesPezzo } };
            NPZCollection = new List<Voce> { new Voce { DisplayText = string.Format("{0:0.##}", art.QxcC) }, new Voce { DisplayText = "1" } };
            // The third pair is added to both lists together, only when DesKlu has text, so the
            // two lists keep the same length.
            if (!string.IsNullOrEmpty(art.DesKlu))
            {
                UVCollection.Add(new Voce { DisplayText = art.DesKlu });
                NPZCollection.Add(new Voce { DisplayText = string.Format("{0:0.##}", art.QxcK) });
            }
        }
    }
}
