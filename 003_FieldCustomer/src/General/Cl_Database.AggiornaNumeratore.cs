/*
 * Runs write statements on the shared _database connection, blocking on each asynchronous call
 * with Wait and rethrowing any failure to the caller.
 */
using SQLite;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        public void AggiornaINumeroOrdinatore(long inum)
        {
            try
            {
                // Only rows below inum are raised, so the stored number never decreases: stored
                // 120 with inum 100 stays 120.
                _database.ExecuteAsync("UPDATE " + "  " + "PARAMETRI" + "   set " + "Numero_Ordine" + " = " + inum.ToString() + " where " + "Numero_Ordine" + "< " + inum.ToString()).Wait();
            }
            catch (Exception ex)
            {
                String a = ex.Message;
                // Failures surface from Wait as AggregateException, rethrown with the original
                // stack trace.
                throw;
            }
        }
        public void Aggiorna_REcord(string squery)
        {
            try
            {
                // Executes the caller's SQL text exactly as given.
                _database.ExecuteAsync(squery).Wait();
            }
            catch (Exception ex)
            {
                String a = ex.Message;
                throw;
            }
        }
    }
}
