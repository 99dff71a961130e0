// Order PDF (OrderListTemplate's PDF button) from an order kept in Testata_Ordine / Righe_Ordini.
using System;
using System.Diagnostics;
using System.IO;
using FieldCustomer;
using FieldCustomer.General;
using Xunit;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class OrdinePdfTests
    {
        public OrdinePdfTests()
        {
            TestApp.Start();
        }

        [Fact]
        public void CreaPdfOrdine_prints_header_and_lines_of_the_order()
        {
            // Societa is written straight into PARAMETRI, and Verifica_Parametri reloads it so
            // that the PDF header can print it.
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET Societa = 'Bevande Nord srl'").Wait();
            App.myDB.Verifica_Parametri();
            App.myDB._database.InsertOrReplaceAsync(new Testata_Ordine { NumeroOrdine = 10170001, Data_Ordine = new DateTime(2024, 3, 5), Data_Consegna = new DateTime(2024, 3, 7), Codice_Cliente = "C1", Nome_Cliente1 = "Bar Centrale" }).Wait();
            App.myDB._database.InsertOrReplaceAsync(new Righe_Ordini { NumeroOrdine = 10170001, NumeroRiga = "1", Codice_Articolo_ordine = "ACQ001", Descrizione_Articolo_ordine = "Acqua minerale 1L", Quantita_ordine = 6, Prezzo_Unitario_ordine = 0.45, Totale_Riga = 2.7 }).Wait();
            App.myDB._database.InsertOrReplaceAsync(new Righe_Ordini { NumeroOrdine = 10170001, NumeroRiga = "2", Codice_Articolo_ordine = "BIR022", Descrizione_Articolo_ordine = "Birra chiara 33cl", Quantita_ordine = 24, Prezzo_Unitario_ordine = 0.9, Totale_Riga = 21.6 }).Wait();

            // The method writes the PDF into DirPF and returns the path of the file, which is then
            // checked on disk.
            string file = new CL_CreaPdfOrdine_Standard().CreaPdfOrdine(new DateTime(2024, 3, 5), "10170001", "T1", App.MyApplication.DirPDF, App.MyApplication.DirPhoto, "", false);

            Assert.True(File.Exists(file));
            var p = Process.Start(new ProcessStartInfo("pdftotext", new[] { "-layout", file, "-" }) { RedirectStandardOutput = true });
            string testo = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // The last value expected is the sum of the line totals, 2.7 + 21.6 = 24.3, formatted
            // with two decimals in the current culture, so its decimal separator follows that
            // culture.
            foreach (string s in new[] { "Bevande Nord srl", "Ordine n. 10170001", "Bar Centrale", "ACQ001", "Acqua minerale 1L", "BIR022", "Birra chiara 33cl", 24.3.ToString("N2") })
                Assert.Contains(s, testo);
        }
    }
}
