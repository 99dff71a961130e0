// Confirm and send from the cart: the order exported and uploaded to the FTP server (pyftpdlib), or held by the stock check (company server stand-in).
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using FieldCustomer.General;
using FieldCustomer.Stubs;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Sends an order from the cart over real network services. The shared FtpServer fixture
    /// receives the exported order. For the stock check, a CompanyServer is started on a free port
    /// with a stock file. Carrello builds the cart through CarrelloTests.Carrello and writes the
    /// FTP and stock-check settings into PARAMETRI before the catalogue opens.
    /// </summary>
    [Collection("App")]
    public class CarrelloInvioTests : IClassFixture<FtpServer>
    {
        readonly FtpServer ftp;

        public CarrelloInvioTests(FtpServer ftp) { this.ftp = ftp; }

        /// <summary>
        /// verifica turns the stock check on (Blocca_APIDISPO), and api is the address it calls.
        /// The empty SOTTODIRECTORY_FTP makes uploads land in the server root.
        /// </summary>
        Xamarin.Forms.Platform.Text.Screen Carrello(bool verifica, string api = "") => CarrelloTests.Carrello(db =>
            db.ExecuteAsync("UPDATE PARAMETRI SET HOST_FTP = ?, USER_FTP = ?, PASSWORD_FTP = ?, SOTTODIRECTORY_FTP = '', TERMINALE = 'T01', Blocca_APIDISPO = ?, WEB_APIDISPO = ?",
                ftp.Host, FtpServer.Utente, FtpServer.Password, verifica, api).Wait());

        [Fact]
        public void Conferma_e_trasmetti_esporta_e_carica_l_ordine_sul_server_ftp()
        {
            var s = Carrello(false);
            s.Do("tap \"carrello\"");
            s.Do("tap btnconferma");
            s.Do("tap btntrssmet");
            // The upload runs in the background, so the test waits before reading the outcome.
            Assert.Contains("Trasmissione ordine completata con successo", s.Do("wait 2"));
            // After Ok the home page shows an empty open-orders counter, so no kept order is left.
            Assert.Contains("lbltotordini \"\"", s.Do("tap \" Ok \""));
            // The uploaded file is a zip whose name carries terminal T01 and customer C1. It holds
            // an ordini.C1 entry listing both articles.
            using (var zip = ZipFile.OpenRead(ftp.Percorso("rxappcust_T01_C1.001")))
            {
                string ordini = new StreamReader(zip.GetEntry("ordini.C1").Open()).ReadToEnd();
                Assert.Contains("A1", ordini);
                Assert.Contains("A2", ordini);
            }
            // Both sent lines are moved to the history table.
            Assert.Equal(2, CarrelloTests.Conta("SELECT count(*) FROM Righe_Ordini_Sto"));
        }

        [Fact]
        public void Verifica_giacenze_segna_le_righe_non_disponibili_e_blocca_l_ordine()
        {
            // Temporary folder with the stock file the company server reads.
            var dati = Directory.CreateTempSubdirectory("fc-stock-").FullName;
            // A1 has 10 in stock, enough for the 2 ordered. A2 has 1, fewer than the 5 ordered.
            File.WriteAllText(Path.Combine(dati, "stock.txt"), "A1;10\nA2;1\n");
            // Binding to port 0 makes the system pick a free port, which is read and released for
            // CompanyServer.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var server = new CompanyServer();
            server.Start(porta, dati);
            try
            {
                // With verifica set, sending first asks the stock service at this address.
                var s = Carrello(true, "http://127.0.0.1:" + porta + "/api/dispo");
                s.Do("tap \"carrello\"");
                s.Do("tap btnconferma");
                s.Do("tap btntrssmet");
                var bloccato = s.Do("wait 2");
                Assert.Contains("L'ordine é stato bloccato controllare la disponibilità dei prodotti", bloccato);
                // Only A2 gets the alert icon, and A1's icon stays blank.
                Assert.Matches("\"A1\"(.|\\n)*imgbloccato <img >(.|\\n)*\"A2\"(.|\\n)*imgbloccato <img Icon_Alert.png>", bloccato);
                Assert.Equal("X", App.MyApplication.MyOrder.MyHeaderOrderTemp.Bloccato);
                // A blocked order is marked "X" in its header and is neither kept nor sent.
                Assert.Equal(0, CarrelloTests.Conta("SELECT count(*) FROM Testata_Ordine") + CarrelloTests.Conta("SELECT count(*) FROM Testata_Ordine_Sto"));
            }
            finally { server.Stop(); }
        }
    }
}
