// Order history (OrdersHistory, OrderListTemplate) and the order PDF (PdfViewer), from the drawer's "Ordini".
using System;
using System.Diagnostics;
using System.Linq;
using FieldCustomer.General;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so tests in the "App" collection do
    /// not run in parallel while they share App.myDB and App.MyApplication.
    /// </summary>
    [Collection("App")]
    public class OrdersHistoryTests
    {
        readonly Screen s;

        /// <summary>
        /// Each test gets a new instance, so every test starts from a fresh TestApp.Start with one
        /// open order and one sent order, and with the drawer entry at index 4 already opened.
        /// </summary>
        public OrdersHistoryTests()
        {
            TestApp.Start();
            // An open order in Testata_Ordine with one line in Righe_Ordini, 6 × 0.45 = 2.7; the
            // delete test removes these rows.
            App.myDB._database.InsertOrReplaceAsync(new Testata_Ordine { NumeroOrdine = 10170001, Data_Ordine = new DateTime(2024, 3, 5), Data_Consegna = new DateTime(2024, 3, 7), Codice_Cliente = "C1", Nome_Cliente1 = "Bar Centrale" }).Wait();
            App.myDB._database.InsertOrReplaceAsync(new Righe_Ordini { NumeroOrdine = 10170001, NumeroRiga = "1", Codice_Articolo_ordine = "ACQ001", Descrizione_Articolo_ordine = "Acqua minerale 1L", Quantita_ordine = 6, Prezzo_Unitario_ordine = 0.45, Totale_Riga = 2.7 }).Wait();
            // The sent order is stored in the _Sto tables with Trasmetti "S", and it appears only
            // on the second tab.
            App.myDB._database.InsertOrReplaceAsync(new Testata_Ordine_Sto { NumeroOrdine = 10160002, Data_Ordine = new DateTime(2024, 2, 5), Data_Consegna = new DateTime(2024, 2, 7), Trasmetti = "S", Codice_Cliente = "C1", Nome_Cliente1 = "Bar Centrale" }).Wait();
            App.myDB._database.InsertOrReplaceAsync(new Righe_Ordini_Sto { NumeroOrdine = 10160002, NumeroRiga = "1", Codice_Articolo_ordine = "BIR022", Descrizione_Articolo_ordine = "Birra chiara 33cl", Quantita_ordine = 24, Prezzo_Unitario_ordine = 0.9, Totale_Riga = 21.6 }).Wait();
            s = new Screen(Application.Current);
            s.Do("tap Menu");
            s.Do("tap navigationList 4");
        }

        [Fact]
        public void Lists_open_and_sent_orders()
        {
            // The first tab of the history page lists the orders still in Testata_Ordine.
            Assert.Contains("Ordine N. 10170001", s.Do("show"));
            string inviati = s.Do("tap tabView 1");
            Assert.Contains("Ordine N. 10160002", inviati);
            // Sent orders have no delete button, so "btndel" must not appear anywhere on the
            // sent-orders screen.
            Assert.DoesNotContain("btndel", inviati);
        }

        [Fact]
        public void Delete_asks_then_removes_the_order()
        {
            // Tapping delete only opens the confirmation; answering "No" must leave the order in
            // the list.
            Assert.Contains("Confermi la cancellazione", s.Do("tap btndel"));
            Assert.Contains("Ordine N. 10170001", s.Do("tap \"No\""));
            s.Do("tap btndel");
            // After "Si" the open-orders list is empty, and the order's lines are gone from
            // Righe_Ordini as well, not only its header.
            Assert.Contains("OrdiniDaTrasmettereList list, 0 items", s.Do("tap \"Si\""));
            Assert.Empty(App.myDB._database.QueryAsync<Righe_Ordini>("SELECT * FROM Righe_Ordini").Result);
        }

        [Fact]
        public void Pdf_of_a_sent_order_opens_in_the_viewer_and_is_shared()
        {
            s.Do("tap tabView 1");
            // The PDF button of the sent order opens the viewer on a one-page document.
            Assert.Contains("PDF document, 1 pages", s.Do("tap btnpdf"));
            // The share output has a line "(shared: <path>)"; Substring(9) drops the 9-character
            // prefix "(shared: ", and TrimEnd strips the closing parenthesis and any carriage
            // return.
            string file = s.Do("tap btnmail").Split('\n').First(l => l.StartsWith("(shared: ")).Substring(9).TrimEnd(')', '\r');
            // Needs the pdftotext program on the PATH; "-layout" keeps the columns and "-" sends
            // the text to standard output.
            var p = Process.Start(new ProcessStartInfo("pdftotext", new[] { "-layout", file, "-" }) { RedirectStandardOutput = true });
            string testo = p.StandardOutput.ReadToEnd();
            // The output is read to the end before WaitForExit, so the child process cannot block
            // on a full output pipe.
            p.WaitForExit();
            // The PDF writes "Ordine n." with a lowercase n, while the history list shows "N.".
            Assert.Contains("Ordine n. 10160002", testo);
            Assert.Contains("Birra chiara 33cl", testo);
        }
    }
}
