/*
 * sqlite-net row that names a file with a DAL-to-AL date range and a TIPO.
 */
using System;
using SQLite;


namespace FieldCustomer.General
{
    public class PERIODOVOLANTINI
    {
        /// <summary>
        /// sqlite-net assigns MYKEY on insert, so the value set before inserting is not kept.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int MYKEY { get; set; }
        public string NOMEFILE { get; set; }
        public DateTime DAL { get; set; }
        public DateTime AL { get; set; }
        public string TIPO { get; set; }
    }
}
