// FTP synchronisation through Cl_Trasmission, Cl_Export and the Cl_Database imports, driven as the Trasmissione page drives them, against pyftpdlib.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using FieldCustomer.General;
using Xunit;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class SincronizzazioneTests : IClassFixture<FtpServer>
    {
        readonly FtpServer ftp;
        /// <summary>
        /// The property reads App.MyApplication on each access, so it follows whatever instance
        /// TestApp.Start has set up.
        /// </summary>
        string Dir => App.MyApplication.DirApplication;

        public SincronizzazioneTests(FtpServer ftp)
        {
            this.ftp = ftp;
            foreach (string f in Directory.GetFileSystemEntries(ftp.Cartella))
                if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f);
            // The foto folder is created again after the shared FTP folder has been emptied, so
            // the catalogue test can put files into it.
            Directory.CreateDirectory(ftp.Percorso("foto"));
            TestApp.Start();
            Imposta(FtpServer.Password);
        }

        // The settings the Parametri page writes: FTP host, user, password, folder, customer code.
        void Imposta(string password)
        {
            // Every PARAMETRI change is followed by Verifica_Parametri, because the code under
            // test reads the in-memory App.MyApplication.MyParametry.
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET HOST_FTP = ?, USER_FTP = ?, PASSWORD_FTP = ?, SOTTODIRECTORY_FTP = '', Cliente_Codice_Fittizio = 'C001', TERMINALE = 'T01'",
                ftp.Host, FtpServer.Utente, password).Wait();
            App.myDB.Verifica_Parametri();
        }

        // The page runs the transmission on its own thread.
        static T SulThread<T>(Func<T> f)
        {
            // f runs on a new thread and Join blocks until it finishes, so the closure's write to
            // ret is visible when it is returned.
            T ret = default;
            var t = new Thread(() => ret = f());
            t.Start();
            t.Join();
            return ret;
        }

        // Trasmissione.StartTrasmission: configuration, send, receive, unzip; then P_Importa and its reload.
        string Sincronizza()
        {
            // Each step returns its message as soon as it fails; a full successful run returns
            // msg, which the first test expects to be empty.
            return SulThread(() =>
            {
                string msg = "", msg2 = "";
                if (!Cl_Trasmission.Test_Trasm()) return "Errore di connessione";
                if (!Cl_Trasmission.RiceviConfigurazioneApp_Customer(false, ref msg2)) return msg2;
                App.myDB.ImportaConfigurazioneAppCustomer(Path.Combine(Dir, "rx", "appcustomer_" + App.MyApplication.MyParametry.Cliente_Codice_Fittizio + ".000"));
                // The configuration is imported and reloaded before the send and the receive, so
                // TERMINALE (T07 in the tests) is already set when the received file name is
                // built.
                App.myDB.Verifica_Parametri();
                if (!Cl_Trasmission.Trasmetti(ref msg, false, false, false, false, true, "")) return msg;
                bool conferme = false, dati = false;
                Cl_Trasmission.Ricevi(ref msg, false, ref conferme, ref dati, App.MyApplication.MyParametry.Invia_Logo, false);
                string terminale = App.MyApplication.MyParametry.TERMINALE;
                // Unzipping happens only when Ricevi reported data and DecomprimiFile extracted at
                // least one file.
                if (dati && Cl_Trasmission.DecomprimiFile(Path.Combine(Dir, "rx"), "txcustomer." + terminale) > 0)
                {
                    int x = 0;
                    // The files are imported in this fixed order; a type that was not received is
                    // skipped, and each file is deleted once imported.
                    foreach (string tipo in new[] { "SIAART", "SIAGRU", "SIACLI", "SIALIS", "SIAGCONS", "LOGIN" })
                    {
                        string file = Path.Combine(Dir, "rx", tipo + "." + terminale);
                        if (!File.Exists(file)) continue;
                        // x is passed by ref to every import, so it carries the record count from
                        // one file to the next.
                        using (var sr = new StreamReader(file)) App.myDB.Importa_File_(sr, tipo, "", ref x);
                        File.Delete(file);
                    }
                    App.myDB.Aggiorna_Data_AggiornaMento();
                    // The database is reset, closed and opened again, then the parameters and the
                    // cached product, customer-article and canvass lists are reloaded from it.
                    App.myDB.ResetTable().Wait();
                    App.myDB.CloseDB().Wait();
                    App.myDB.Inizializza(Dir).Wait();
                    App.myDB.Verifica_Parametri();
                    App.MyApplication.LsCliart = App.myDB.Leggi_CliArt().Result;
                    App.MyApplication.List_Tuttiprodotti = App.myDB.Ricerca_Tutti_Prodotti(App.MyApplication.MyParametry.Cliente_Codice_Fittizio, App.MyApplication.CodiceGamma, App.MyApplication.CodiceListinoSpeciale, App.MyApplication.CodiceListinoRiferimento, App.MyApplication.CodiceScontoSpeciale, App.MyApplication.CodiceSconto, App.MyApplication.ListinoCauzioni).Result;
                    App.MyApplication.Lstestatacanvass = App.myDB.Leggi_Testata_Canvass().Result;
                }
                return msg;
            });
        }

        [Fact]
        public void Sync_receives_configuration_and_master_data_and_imports_them()
        {
            File.WriteAllText(ftp.Percorso("appcustomer_C001.000"), SyncData.Configurazione("C001", "AG1", "T07"));
            SyncData.Zip(ftp.Percorso("txcustomer.T07"), new Dictionary<string, string[]>
            {
                ["SIAART.T07"] = new[] { SyncData.Articolo("ART001", "Acqua minerale 1,5 l"), SyncData.Articolo("ART002", "Aranciata 33 cl") },
                ["SIAGRU.T07"] = new[] { SyncData.Gruppo("M01", "R01", "S01", "Bevande") },
                ["SIACLI.T07"] = new[] { SyncData.Cliente("C001", "Bar Centrale") },
                ["SIALIS.T07"] = new[] { SyncData.Listino("L1", "ART001", "000150") },
                ["SIAGCONS.T07"] = new[] { SyncData.Giro("C001", 2, "07") },
                ["LOGIN.T07"] = new[] { SyncData.Login("C001", "bar@example.com", "pw") },
            });

            Assert.Equal("", Sincronizza());

            Assert.Equal("T07", App.MyApplication.MyParametry.TERMINALE);
            Assert.Equal("AG1", App.MyApplication.MyParametry.AGENTE);
            Assert.NotNull(App.MyApplication.MyParametryCustomer);
            var articoli = App.myDB._database.QueryAsync<ARTICOLI>("SELECT * FROM ARTICOLI ORDER BY Codice").Result;
            Assert.Equal(new[] { "ART001", "ART002" }, articoli.Select(a => a.Codice));
            Assert.Equal("M01", articoli[0].Macroreparto);
            Assert.Equal("Bar Centrale", App.myDB._database.QueryAsync<AnagraficaClienti>("SELECT * FROM AnagraficaClienti").Result.Single().RagioneSociale1);
            Assert.Equal("ART001", App.myDB._database.QueryAsync<LISTINO>("SELECT * FROM LISTINO").Result.Single().Codicearticolo);
            Assert.Equal("07", App.myDB._database.QueryAsync<GIRICONSEGNA>("SELECT * FROM GIRICONSEGNA").Result.Single().NumeroGiro);
            Assert.Equal("bar@example.com", App.myDB._database.QueryAsync<LOGIN_APP>("SELECT * FROM LOGIN_APP").Result.Single().Email);
            Assert.Equal(new[] { "ART001", "ART002" }, App.MyApplication.List_Tuttiprodotti.Select(p => p.Codice).OrderBy(c => c));
        }

        [Fact]
        public void Wrong_ftp_password_gets_the_apps_message()
        {
            Imposta("sbagliata");
            File.WriteAllText(ftp.Percorso("appcustomer_C001.000"), SyncData.Configurazione("C001", "AG1", "T07"));
            Assert.Equal("Impossibile connettersi al server", Sincronizza());
            // A rejected login leaves no configuration file in the local rx folder.
            Assert.False(File.Exists(Path.Combine(Dir, "rx", "appcustomer_C001.000")));
        }

        [Fact]
        public void Kept_order_is_exported_zipped_and_uploaded_to_the_server()
        {
            Directory.CreateDirectory(ftp.Percorso("rx"));
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET RXTXFTP = 1").Wait();
            foreach (string sql in new[] { "INSERT INTO AnagraficaClienti (Codice, RagioneSociale1) VALUES ('C001', 'Bar Centrale')",
                "INSERT INTO ARTICOLI (Codice, Descrizione) VALUES ('ART001', 'Acqua minerale'), ('ART002', 'Aranciata')",
                "INSERT INTO DRANELIO (CLIENTE, CODICESPESECONSEGNA) VALUES ('C001', 'SP')", "INSERT INTO LISTINO (Codice, Codicearticolo, Prezzo) VALUES ('L1', 'SP', 5)",
                "INSERT INTO Testata_Ordine (NumeroOrdine, Data_Ordine, Data_Consegna, Codice_Cliente, Trasmetti) VALUES (101, date('now'), date('now', '+1 day'), 'C001', 'S'), (102, date('now'), date('now', '+1 day'), 'C001', 'S')",
                "INSERT INTO Righe_Ordini (NumeroOrdine, NumeroRiga, Codice_Articolo_ordine, Quantita_ordine, UV_ordine) VALUES (101, '1', 'ART001', 3, 'PZ'), (102, '1', 'ART002', 2, 'PZ')" })
                App.myDB._database.ExecuteAsync(sql).Wait();
            App.myDB.Verifica_Parametri();

            string msg = "";
            Assert.True(SulThread(() => Cl_Trasmission.Trasmetti(ref msg, false, false, false, false, true, "")), msg);

            // Exactly one file is uploaded, named after the terminal T01 and the customer C001 set
            // by Imposta.
            string inviato = Directory.GetFiles(ftp.Percorso("rx"), "rxappcust_T01_C001.*").Single();
            var files = SyncData.LeggiZip(inviato);
            Assert.Contains("versione.C001", files.Keys);
            string riga = files["ordini.C001"].Split("\r\n")[0];
            // Each order line starts with a fixed prefix followed by the terminal code.
            Assert.StartsWith("010T01", riga);
            Assert.Contains("C001      ART001", riga);
            Assert.Contains("Bar Centrale", riga);
            // "C001      " is 10 characters, and the 15 characters after it hold the article code;
            // each order's article is followed by a line with the code from
            // DRANELIO.CODICESPESECONSEGNA, which LISTINO prices at 5.
            Assert.Equal(new[] { "ART001", "SP", "ART002", "SP" }, files["ordini.C001"].Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Select(r => r.Substring(r.IndexOf("C001      ") + 10, 15).Trim()));
            // After the upload, no UPLOAD.C001 is left on the server and no rxappcust_ file is
            // left in the local tx folder.
            Assert.False(File.Exists(ftp.Percorso("rx", "UPLOAD.C001")));
            Assert.Empty(Directory.GetFiles(Path.Combine(Dir, "tx"), "rxappcust_*"));
        }

        [Fact]
        public void Catalogue_photos_listed_in_Foto_txt_are_downloaded()
        {
            File.WriteAllText(ftp.Percorso("Foto_01022024103000.txt"), "NART001.100k.jpg\r\nNART002.jpg\r\n");
            File.WriteAllBytes(ftp.Percorso("foto", "ART001.100k.jpg"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(ftp.Percorso("foto", "ART002.jpg"), new byte[] { 4, 5 });

            // Trasmissione.StartTrasmission_Catalogo: the lists, then each N line from the server's foto folder.
            SulThread(() =>
            {
                string msg = "";
                Rebex.Net.Ftp conn = null;
                // SincronizzaCatalogo returns the list files it downloaded into DirPhoto and opens
                // the FTP connection through conn, which the loop then reuses.
                foreach (string lista in Cl_Trasmission.SincronizzaCatalogo(ref msg, false, ref conn))
                    foreach (string riga in File.ReadAllLines(Path.Combine(App.MyApplication.DirPhoto, lista)).Where(r => r.StartsWith("N")))
                    {
                        conn.GetFile(riga.Substring(1), Path.Combine(App.MyApplication.DirPhoto, riga.Substring(1)));
                        // Only names containing ".100k." are recorded through
                        // insert_Foto_articoli.
                        if (riga.IndexOf(".100k.") >= 0) App.myDB.insert_Foto_articoli(riga.Substring(1), riga.Substring(1), false);
                    }
                conn.Disconnect();
                conn.Dispose();
                return msg;
            });

            // The list is kept in DirPhoto under a name whose digit groups are reordered compared
            // with the server's name.
            Assert.True(File.Exists(Path.Combine(App.MyApplication.DirPhoto, "Foto_20240201103000.txt")));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(App.MyApplication.DirPhoto, "ART001.100k.jpg")));
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(App.MyApplication.DirPhoto, "ART002.jpg")));
        }
    }
}
