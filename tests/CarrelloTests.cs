// Cart (FooterDocument) and order notes (OrderNotes) from the catalogue with an order in progress, through the text screen.
using System;
using System.Linq;
using FieldCustomer.General;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Exercises the cart and the order notes on a catalogue with an order in progress. Carrello
    /// adds delivery charges, a price for article SP and the delivery rounds to the catalogue data.
    /// It then orders 2 of the first product and 5 of the second. The tests check totals, delivery
    /// date rules, pickup, keeping, clearing and cancelling the order, and that a note is saved
    /// with the kept order. Conta reads single counts straight from the database to confirm what
    /// was stored.
    /// </summary>
    [Collection("App")]
    public class CarrelloTests
    {
        // Two lines (2 x A1 at 8.00, 5 x A2 at 1.90, VAT 22%); fixed invoice charges 2.00 and delivery 5.00 (article SP); deliveries on Tuesdays and Thursdays.
        internal static Screen Carrello(Action<SQLite.SQLiteAsyncConnection> dati = null)
        {
            // The extra data has to go in through Apri's callback, because Apri reads the data
            // into the app before the catalogue opens.
            var s = CatalogoTests.Apri(() =>
            {
                var db = App.myDB._database;
                db.ExecuteAsync("UPDATE DRANELIO SET SPESEFISSE = 2, CODICESPESECONSEGNA = 'SP'").Wait();
                db.InsertAsync(new LISTINO { Codice = "L1", Codicearticolo = "SP", Prezzo = 5 }).Wait();
                db.InsertAllAsync(new[] { new GIRICONSEGNA { Cliente = "C1", Giorno = 2, NumeroGiro = "01" }, new GIRICONSEGNA { Cliente = "C1", Giorno = 4, NumeroGiro = "02" } }).Wait();
                // The optional callback lets other tests change settings on the same connection
                // before start-up.
                dati?.Invoke(db);
            });
            // List positions 0 and 1 are A1 and A2, at net 8.00 and 1.90.
            foreach (var c in new[] { "tap ProductsListAll 0", "type edtqta 2", "tap btnconferma", "tap ProductsListAll 1", "type edtqta 5", "tap btnconferma" })
                s.Do(c);
            return s;
        }

        /// <summary>
        /// Runs the query synchronously and reads the first column of the first row as int.
        /// </summary>
        internal static int Conta(string sql) => App.myDB._database.ExecuteScalarAsync<int>(sql).Result;

        [Fact]
        public void Carrello_totali_data_di_consegna_ritiro_conferma_e_conserva()
        {
            var s = Carrello();
            // Finds the Thursday of next week, always 7 to 13 days ahead. On a Monday, (4 − 1 + 7)
            // % 7 = 3, so 7 + 3 = 10 days.
            var giovedi = DateTime.Today.AddDays(7 + ((int)DayOfWeek.Thursday - (int)DateTime.Today.DayOfWeek + 7) % 7);
            var carrello = s.Do("tap \"carrello\"");
            Assert.Contains("btncarrello [Hai 2 prodotti nel carrello]", carrello);
            // 2 × 8.00 = 16.00 and 5 × 1.90 = 9.50.
            Assert.Matches("Listordered list, 2 items(.|\\n)*\"Acqua naturale\"(.|\\n)*txtimpvisualizza \"16.00\"(.|\\n)*txtqta \"2\"(.|\\n)*\"Aranciata\"(.|\\n)*txtimpvisualizza \"9.50\"(.|\\n)*txtqta \"5\"", carrello);
            // The total 39.65 is 25.50 goods plus 2.00 invoice charges plus 5.00 delivery, all at
            // 22% VAT: 31.11 + 2.44 + 6.10.
            Assert.Contains("lblTotale \"39.65\"", carrello);
            // This first date is a Monday, which is not a delivery day, so the calendar keeps a
            // date set by the page.
            s.Do("type sfcalendar " + giovedi.AddDays(4).ToString("dd/MM/yyyy"));
            Assert.Contains("sfcalendar SfCalendar: " + giovedi.ToString("dd/MM/yyyy"), s.Do("type sfcalendar " + giovedi.ToString("dd/MM/yyyy")));
            // Typing the Monday again leaves Thursday selected, so a day off the delivery rounds
            // is rejected.
            Assert.Contains("sfcalendar SfCalendar: " + giovedi.ToString("dd/MM/yyyy"), s.Do("type sfcalendar " + giovedi.AddDays(4).ToString("dd/MM/yyyy")));
            // Pickup drops the 6.10 delivery charge: 39.65 − 6.10 = 33.55.
            Assert.Contains("lblTotale \"33.55\"", s.Do("tap chkritiro"));
            Assert.Contains("[Si e lo conservo]", s.Do("tap btnconferma"));
            Assert.Contains("lbltotordini \"1\"", s.Do("tap \"Si e lo conservo\""));
            var ordine = App.myDB._database.QueryAsync<Testata_Ordine>("SELECT * FROM Testata_Ordine").Result.Single();
            // The Thursday date is stored with round number "02", the round set for day 4.
            Assert.Equal((giovedi, "S", "02"), (ordine.Data_Consegna, ordine.Differito, ordine.Numero_Consegna));
            Assert.Equal(2, Conta("SELECT count(*) FROM Righe_Ordini WHERE NumeroOrdine = " + ordine.NumeroOrdine));
        }

        [Fact]
        public void Carrello_azzera_chiede_e_svuota_vuoto_ha_il_suo_messaggio_annulla_chiede_e_scarta()
        {
            var s = Carrello();
            s.Do("tap \"carrello\"");
            // Clearing asks twice: once to clear the lines, then whether to delete the order too.
            // "No" keeps the order but empties the cart.
            Assert.Contains("Attenzione l'ordine verrà azzerato.Confermi?", s.Do("tap btnazzera"));
            Assert.Contains("Vuoi cancellare anche l'ordine?", s.Do("tap \"Confermo\""));
            var vuoto = s.Do("tap \" No \"");
            Assert.Contains("btncarrello [Hai 0 prodotti nel carrello]", vuoto);
            Assert.Contains("Listordered list, 0 items", vuoto);
            Assert.Equal(0, Conta("SELECT count(*) FROM TEMP_Righe_Ordini"));
            // On an empty cart, cancel and keep only show the empty-cart message.
            Assert.Contains("Il carrello é vuoto", s.Do("tap btnannulla"));
            s.Do("tap \"Chiudi\"");
            s.Do("tap btnconferma");
            Assert.Contains("Il carrello é vuoto", s.Do("tap \"Si e lo conservo\""));
            s.Do("tap \"Chiudi\"");
            // Back on the catalogue the counter is 0, and one line from product position 2 is
            // added to test cancel with changes.
            Assert.Contains("btntot [0]", s.Do("back"));
            s.Do("tap ProductsListAll 2");
            s.Do("tap btnconferma");
            s.Do("tap \"carrello\"");
            Assert.Contains("Attenzione l'ordine verrà chiuso senza le modifiche fatte.Confermi?", s.Do("tap btnannulla"));
            // Answering No keeps the pending line in the cart.
            Assert.Contains("Listordered list, 1 items", s.Do("tap \"No\""));
            s.Do("tap btnannulla");
            // Confirming the cancel drops both the temporary lines and the order header.
            Assert.Contains("lbltotordini \"\"", s.Do("tap \"Si\""));
            Assert.Equal(0, Conta("SELECT count(*) FROM TEMP_Righe_Ordini") + Conta("SELECT count(*) FROM Testata_Ordine"));
        }

        [Fact]
        public void Note_mostrano_il_dettaglio_dei_totali_e_la_nota_resta_con_l_ordine()
        {
            var s = Carrello();
            s.Do("tap \"carrello\"");
            var note = s.Do("tap lblTotale");
            // 31.11 is the 25.50 goods total with 22% VAT.
            Assert.Contains("lblTotaleImponibileiva \"31.11 \"", note);
            // 2.00 × 1.22 = 2.44 and 5.00 × 1.22 = 6.10.
            Assert.Contains("lblTotaleSpeseFattura \"2.44 \"", note);
            Assert.Contains("lblTotaleSpeseConsegna \"6.10 \"", note);
            Assert.Contains("lblTotale \"39.65\"", note);
            s.Do("back");
            s.Do("tap chkritiro");
            note = s.Do("tap \"NOTE\"");
            // With pickup set before opening the notes, delivery shows as free and the total drops
            // to 33.55.
            Assert.Contains("lblTotaleSpeseConsegna \"Gratis \"", note);
            Assert.Contains("lblTotale \"33.55\"", note);
            s.Do("type NotesEntry Suonare al retro");
            // CANCELLA clears the note editor.
            Assert.Contains("NotesEntry Editor: ()", s.Do("tap \"CANCELLA\""));
            s.Do("type NotesEntry Consegnare dopo le 10");
            // CONFERMA returns to the cart, and the note typed after the clear is the one kept
            // with the order.
            Assert.Contains("== Carrello ==", s.Do("tap \"CONFERMA\""));
            s.Do("tap btnconferma");
            s.Do("tap \"Si e lo conservo\"");
            Assert.Equal("Consegnare dopo le 10", App.myDB._database.QueryAsync<Testata_Ordine>("SELECT * FROM Testata_Ordine").Result.Single().Nota);
        }
    }
}
