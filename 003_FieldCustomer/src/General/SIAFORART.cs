/*
 * sqlite-net row keyed by Articolo, so each article has at most one FORNITORE, FORMATO and INIZ.
 */
using SQLite;

namespace FieldCustomer.General
{
    public class SIAFORART
    {
        [PrimaryKey]
        public string Articolo { get; set; }
        public string FORNITORE { get; set; }
        public string FORMATO { get; set; }
        public string INIZ { get; set; }
    }
}
