/*
 * Maps SIALISQUANTITA rows through sqlite-net, one column per property, for CODICELISTINO,
 * ARTICOLO, PREZZO, DAQUANTITA and AQUANTITA.
 */
using SQLite;
namespace FieldCustomer.General
{
    public class SIALISQUANTITA
    {
        [PrimaryKey]
        public string CODICELISTINO { get; set; }
        [PrimaryKey]
        public string ARTICOLO { get; set; }
        [PrimaryKey]
        public double PREZZO { get; set; }
        [PrimaryKey]
        public double DAQUANTITA { get; set; }
        [PrimaryKey]
        public double AQUANTITA { get; set; }
    }
}
