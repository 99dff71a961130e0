/*
 * sqlite-net row pairing CLIENTE with ARTICOLO; CLIENTE alone is the primary key, so the table
 * holds one row per CLIENTE.
 */
using SQLite;

namespace FieldCustomer.General
{
    public class CLIENTIARTICOLIBtoB
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        public string ARTICOLO { get; set; }
        public string ABILITATO { get; set; }
    }
}
