// Cart (FooterDocument) and order notes (OrderNotes) from the catalogue with an order in progress, through the text screen.
using System;
using System.Linq;
using FieldCustomer.General;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class CarrelloTests
    {
        // Two lines (2 x A1 at 8.00, 5 x A2 at 1.90, VAT 22%); fixed invoice charges 2.00 and delivery 5.00 (article SP); deliveries on Tuesdays and Thursdays.
        internal static Screen Carrello(Action<SQLite.SQLiteAsyncConnection> dati = null)
        {
            var s = CatalogoTests.Apri(db =>
            {
                db.ExecuteAsync("UPDATE DRANELIO SET SPESEFISSE = 2, CODICESPESECONSEGNA = 'SP'").Wait();
                db.InsertAsync(new LISTINO { Codice = "L1", Codicearticolo = "SP", Prezzo = 5 }).Wait();
                db.InsertAllAsync(new[] { new GIRICONSEGNA { Cliente = "C1", Giorno = 2, NumeroGiro = "01" }, new GIRICONSEGNA { Cliente = "C1", Giorno = 4, NumeroGiro = "02" } }).Wait();
                dati?.Invoke(db);
            });
            foreach (var c in new[] { "tap ProductsListAll 0", "type edtqta 2", "tap btnconferma", "tap ProductsListAll 1", "type edtqta 5", "tap btnconferma" })
                s.Do(c);
            return s;
        }

        internal static int Conta(string sql) => App.myDB._database.ExecuteScalarAsync<int>(sql).Result;

        [Fact]
        public void Carrello_totali_data_di_consegna_ritiro_conferma_e_conserva()
        {
            var s = Carrello();
            var giovedi = DateTime.Today.AddDays(7 + ((int)DayOfWeek.Thursday - (int)DateTime.Today.DayOfWeek + 7) % 7);
            var carrello = s.Do("tap \"carrello\"");
            Assert.Contains("btncarrello [Hai 2 prodotti nel carrello]", carrello);
            Assert.Contains("Listordered list, 2 items", carrello);
            Assert.Contains("lblTotale \"39.65\"", carrello);
            s.Do("type sfcalendar " + giovedi.AddDays(4).ToString("dd/MM/yyyy"));
            Assert.Contains("sfcalendar SfCalendar: " + giovedi.ToString("dd/MM/yyyy"), s.Do("type sfcalendar " + giovedi.ToString("dd/MM/yyyy")));
            Assert.Contains("sfcalendar SfCalendar: " + giovedi.ToString("dd/MM/yyyy"), s.Do("type sfcalendar " + giovedi.AddDays(4).ToString("dd/MM/yyyy")));
            Assert.Contains("lblTotale \"33.55\"", s.Do("tap chkritiro"));
            Assert.Contains("[Si e lo conservo]", s.Do("tap btnconferma"));
            Assert.Contains("lbltotordini \"1\"", s.Do("tap \"Si e lo conservo\""));
            var ordine = App.myDB._database.QueryAsync<Testata_Ordine>("SELECT * FROM Testata_Ordine").Result.Single();
            Assert.Equal((giovedi, "S", "02"), (ordine.Data_Consegna, ordine.Differito, ordine.Numero_Consegna));
            Assert.Equal(2, Conta("SELECT count(*) FROM Righe_Ordini WHERE NumeroOrdine = " + ordine.NumeroOrdine));
        }
    }
}
