/*
 * sqlite-net row keyed by Articolo that holds the Vendibile and Novita flags, one row per article.
 */
using SQLite;


namespace FieldCustomer.General
{
    public class VENDITAARTICOLI
    {
        [PrimaryKey]
        public string Articolo { get; set; }
        public bool Vendibile { get; set; }
        public bool Novita { get; set; }
    }
}
