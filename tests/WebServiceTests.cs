// The web-service synchronisation through Cl_TrasmissioneSQL.Trasmetti, as the Trasmissione page calls it, against the company server stand-in on 127.0.0.1.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FieldCustomer;
using FieldCustomer.General;
using FieldCustomer.Stubs;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Shares the App collection with the data-layer tests, so the two classes never touch the
    /// static App state at the same time.
    /// </summary>
    [Collection("App")]
    public class WebServiceTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own temp folder; the server reads the tables to return from it
        /// and writes the orders it receives and the downloads it serves into it.
        /// </summary>
        readonly string dati = Path.Combine(Path.GetTempPath(), "fcws-" + Guid.NewGuid().ToString("N"));
        readonly int porta;
        /// <summary>
        /// Only the sync theory creates a server; the down test leaves it null, hence the null
        /// check in Dispose.
        /// </summary>
        CompanyServer server;

        public WebServiceTests()
        {
            TestApp.Start();
            // Binding to port 0 lets the OS pick a free port; the listener is stopped straight
            // away so the server can bind that port later.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var p = App.MyApplication.MyParametry;
            p.INDIRIZZO_WEB_SERVER = "http://127.0.0.1:" + porta + "/";
            p.TERMINALE = "T01";
            p.AGENTE = "A1";
            // One open order flagged for sending with one line; this is the order the sync must
            // send and then move out of Testata_Ordine.
            App.myDB._database.InsertAsync(new Testata_Ordine { NumeroOrdine = 7, Data_Ordine = DateTime.Today, Data_Consegna = DateTime.Today.AddDays(1), Codice_Cliente = "C1", Trasmetti = "S", Bloccato = "", TOTALE = 12 }).Wait();
            App.myDB._database.InsertAsync(new Righe_Ordini { NumeroOrdine = 7, NumeroRiga = "1", Codice_Articolo_ordine = "ART1", Quantita_ordine = 3, Prezzo_Unitario_ordine = 4 }).Wait();
        }

        public void Dispose() => server?.Stop();

        static int Conta(string sql) => App.myDB._database.ExecuteScalarAsync<int>(sql).Result;

        /// <summary>
        /// Returns an event that is set when WillUpdateSteps reports step 6, which the tests treat
        /// as the end of the sync; the caller chooses whether to wait on it.
        /// </summary>
        ManualResetEventSlim Trasmetti()
        {
            var fine = new ManualResetEventSlim();
            using (var ws = new Cl_TrasmissioneSQL())
            {
                ws.WillUpdateSteps += (s, e) => { if ((int)s == 6) fine.Set(); };
                // Passes the stored parameters the way the page does, with fresh Editor and
                // progress bar controls in place of the page's own.
                ws.Trasmetti(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER, App.MyApplication.MyParametry.TERMINALE, App.MyApplication.MyParametry.Data_Aggiornamento, "", !App.MyApplication.MyParametry.Inizializzato, App.MyApplication.s_datafiltro, true, true, -1, App.MyApplication.MyParametry.Cliente_Codice_Fittizio, new Xamarin.Forms.Editor(), new Syncfusion.XForms.ProgressBar.SfStepProgressBar());
            }
            return fine;
        }

        /// <summary>
        /// Runs the same sync once with plain responses and once with zipped ones.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Web_service_sync_sends_open_orders_and_imports_returned_tables(bool zip)
        {
            var tabelle = new DataSet("Tabelle");
            var t = tabelle.Tables.Add("LANLENOR_TABELLE");
            foreach (var c in new[] { "TIPO", "CODICE", "DESCRIZIONE", "VALORE" }) t.Columns.Add(c);
            t.Rows.Add("PAG", "001", "Rimessa diretta", "0");
            var partite = tabelle.Tables.Add("LANLENOR_PARTITE");
            foreach (var c in new[] { "Agente", "Cliente", "Tipo", "DataScadenza", "DataDoc", "NumeroDoc", "Prog", "DataFattRiepilogo", "DataScadRed", "GiorniRitardo", "Importo", "TotaleDoc", "NumeroFattRiepilogo", "Pagamento", "Rischio", "banca1", "banca2" }) partite.Columns.Add(c);
            partite.Rows.Add("A1", "C1", "0", "2025-01-31", "2025-01-01", "FT100", "1", "2025-01-01", "2025-01-31", "0", "120", "120", "", "001", "", "", "");
            partite.Rows.Add("A1", "C1", "0", "2025-02-28", "2025-01-15", "FT130", "1", "2025-01-15", "2025-02-28", "0", "300", "300", "", "001", "", "", "");
            Directory.CreateDirectory(Path.Combine(dati, "tables"));
            // WriteSchema stores the schema inline, so the reading side recovers the two tables
            // with their columns.
            tabelle.WriteXml(Path.Combine(dati, "tables", "tabelle.xml"), XmlWriteMode.WriteSchema);
            server = new CompanyServer();
            server.Start(porta, dati, zip);

            Assert.True(DependencyServiceVerifica());
            // Waits up to 30 seconds for step 6; a timeout fails the test instead of hanging it.
            Assert.True(Trasmetti().Wait(TimeSpan.FromSeconds(30)));

            var ricevuto = new DataSet();
            // The first file in the orders folder is the order data set the server received.
            ricevuto.ReadXml(Directory.GetFiles(Path.Combine(dati, "orders"))[0]);
            Assert.Equal("7", ricevuto.Tables["LANLENOR_Testata_Ordini"].Rows[0]["NumeroOrdine"].ToString());
            Assert.Equal("ART1", ricevuto.Tables["LANLENOR_Righe_Ordini"].Rows[0]["Codice_Articolo_Ordine"].ToString());
            // Exactly one file in the download folder is expected only in the zipped run.
            Assert.Equal(zip, Directory.GetFiles(Path.Combine(dati, "download")).Length == 1);
            Assert.Equal("", Cl_TrasmissioneSQL.sMessageTrasmission);
            // After a successful sync order 7 has left Testata_Ordine and appears once in
            // Testata_Ordine_Sto.
            Assert.Equal(0, Conta("SELECT count(*) FROM Testata_Ordine"));
            Assert.Equal(1, Conta("SELECT count(*) FROM Testata_Ordine_Sto WHERE NumeroOrdine = 7"));
            Assert.Equal(1, Conta("SELECT count(*) FROM TABELLE WHERE TIPO = 'PAG' AND CODICE = '001' AND DESCRIZIONE = 'Rimessa diretta'"));
            // Rows are ordered by NumeroDoc, so FT100 comes before FT130 and each is compared as
            // client, document and amount.
            Assert.Equal(new[] { "C1 FT100 120", "C1 FT130 300" }, App.myDB._database.QueryAsync<PARTITE>("SELECT * FROM PARTITE ORDER BY NumeroDoc").Result.Select(r => $"{r.Cliente} {r.NumeroDoc} {r.Importo}"));
        }

        [Fact]
        public void Web_service_down_leaves_the_orders_open_with_the_error_message()
        {
            // No server was started, so nothing listens on the chosen port and the check must
            // fail.
            Assert.False(DependencyServiceVerifica());
            Trasmetti();
            // The end event is not awaited here; the assertion relies on the error message being
            // set by the time Trasmetti returns.
            Assert.Equal("Errore", Cl_TrasmissioneSQL.sMessageTrasmission);
            Assert.Equal(1, Conta("SELECT count(*) FROM Testata_Ordine WHERE NumeroOrdine = 7"));
        }

        /// <summary>
        /// Resolves the registered IVerifica_Internet_Web_Service implementation through
        /// DependencyService and asks it whether the configured address answers.
        /// </summary>
        static bool DependencyServiceVerifica() => Xamarin.Forms.DependencyService.Get<IVerifica_Internet_Web_Service>().Verifica_Internet_Web_Service(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER);
    }
}
