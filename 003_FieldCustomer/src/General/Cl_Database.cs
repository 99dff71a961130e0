/*
 * Keeps the async SQLite connection shared by this partial class, and closes it by blocking until
 * the close completes.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using SQLite;

namespace FieldCustomer.General
{
    // Metodi di Inizializzazione di Database
    public partial class Cl_Database
    {
        public SQLiteAsyncConnection _database;        
        public void _SalvaLog(string ss)
        {
           
        }
        private string DBFile = "";
        public Cl_Database()
        {            
            DBFile = "";          
        }
        /// <summary>
        /// _database must be assigned before this call, otherwise calling CloseAsync on it throws.
        /// </summary>
        public async Task CloseDB()
        {
            _database.CloseAsync().Wait();
        }


    }

}
