// Settings (Parametri), synchronisation and catalogue photos (Trasmissione) from the home page, through the text screen, against pyftpdlib.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FieldCustomer.General;
using FieldCustomer.Stubs;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// IClassFixture shares one FtpServer across all tests of the class, so the constructor empties
    /// its folder before each test.
    /// </summary>
    [Collection("App")]
    public class PagineSincronizzazioneTests : IClassFixture<FtpServer>
    {
        readonly FtpServer ftp;
        readonly App app;

        public PagineSincronizzazioneTests(FtpServer ftp)
        {
            this.ftp = ftp;
            foreach (string f in Directory.GetFileSystemEntries(ftp.Cartella))
                if (Directory.Exists(f)) Directory.Delete(f, true); else File.Delete(f);
            app = TestApp.Start();
        }

        // The Trasmissione page from the drawer; waits for its threads to show the expected text.
        static string Sincronizza(Screen s, string pulsante, string fine)
        {
            s.Do("tap Menu");
            s.Do("tap navigationList 0");
            string schermo = s.Do("tap " + pulsante);
            // The screen is polled up to 60 times at 0.5 s intervals, about 30 s, until the text
            // passed as fine appears; the last screen is returned whether or not it appeared.
            for (int i = 0; i < 60 && !schermo.Contains(fine); i++) schermo = s.Do("wait 0.5");
            return schermo;
        }

        Screen Impostato(string password)
        {
            var s = new Screen(app);
            s.Do("tap \"Impostazioni\"");
            // The settings fields are addressed by position: #3 and #4 take the codes, #6 to #8
            // take the FTP host, user and password.
            foreach (var (campo, valore) in new[] { ("#3", "FC01"), ("#4", "C001"), ("#6", ftp.Host), ("#7", FtpServer.Utente), ("#8", password) })
                s.Do($"type {campo} {valore}");
            s.Do("tap \"CONFERMA\"");
            // "back" returns to the home page, so Sincronizza can then open the drawer from there.
            s.Do("back");
            return s;
        }

        [Fact]
        public void Settings_are_saved_and_shown_again_an_empty_field_gets_the_message()
        {
            var s = new Screen(app);
            s.Do("tap \"Impostazioni\"");
            // Confirming the empty settings page shows the message for the first required field;
            // "Ok" closes it.
            Assert.Contains("Specificare il codice applicazione", s.Do("tap \"CONFERMA\""));
            s.Do("tap \"Ok\"");
            s = Impostato("segreta");
            string pagina = s.Do("tap \"Impostazioni\"");
            foreach (string valore in new[] { "FC01", "C001", ftp.Host, "cliente", "segreta" })
                Assert.Contains(": " + valore + "\n", pagina);
            var par = App.myDB._database.QueryAsync<PARAMETRI>("SELECT * FROM PARAMETRI").Result.Single();
            Assert.Equal((ftp.Host, "cliente", "segreta", "C001"), (par.HOST_FTP, par.USER_FTP, par.PASSWORD_FTP, par.Cliente_Codice_Fittizio));
            // Typing just a space after the field clears the user, so the next confirm must
            // complain about the user.
            s.Do("type #7 ");
            Assert.Contains("Specificare lo user", s.Do("tap \"CONFERMA\""));
        }

        [Fact]
        public void Sync_receives_and_imports_configuration_and_master_data_and_the_home_page_shows_them()
        {
            File.WriteAllText(ftp.Percorso("appcustomer_C001.000"), SyncData.Configurazione("C001", "AG1", "T07"));
            SyncData.Zip(ftp.Percorso("txcustomer.T07"), new Dictionary<string, string[]>
            {
                ["SIAART.T07"] = new[] { SyncData.Articolo("ART001", "Acqua minerale 1,5 l") },
                ["SIAGRU.T07"] = new[] { SyncData.Gruppo("M01", "", "", "Bevande"), SyncData.Gruppo("M02", "", "", "Alimentari"), "M03      Snack" },
                ["SIACLI.T07"] = new[] { SyncData.Cliente("C001", "Bar Centrale") },
                ["SIAGCONS.T07"] = new[] { SyncData.Giro("C001", 3, "07") },
            });
            var s = Impostato(FtpServer.Password);
            // The current list reference is kept so that the test can wait below until the import
            // thread replaces it.
            var canvass = App.MyApplication.Lstestatacanvass;

            Assert.Contains("Operazione terminata", Sincronizza(s, "btnconferma", "Operazione terminata"));
            while (canvass == App.MyApplication.Lstestatacanvass) s.Do("wait 0.2");
            string home = s.Do("back");

            Assert.Contains("listamarchi list, 3 items", home);
            Assert.Contains("\"Bevande\"", home);
            // "txtdataprox \"" is 13 characters long, so the next 10 characters are the date in
            // dd/MM/yyyy.
            DateTime consegna = DateTime.ParseExact(home.Substring(home.IndexOf("txtdataprox \"") + 13, 10), "dd/MM/yyyy", null);
            Assert.Equal(DayOfWeek.Wednesday, consegna.DayOfWeek);
            // The terminal T07 comes from the received configuration file.
            Assert.Equal("T07", App.MyApplication.MyParametry.TERMINALE);
        }

        [Fact]
        public void Sync_with_a_wrong_password_gets_the_apps_message()
        {
            File.WriteAllText(ftp.Percorso("appcustomer_C001.000"), SyncData.Configurazione("C001", "AG1", "T07"));
            var fermo = new ManualResetEventSlim();
            EventHandler<EventArgs> fine = (o, e) => fermo.Set();
            // The handler lets the test wait for the transmission thread to stop before it checks
            // the parameters; it is removed afterwards so that later tests do not fire it.
            Cl_Trasmission.WillStopEvent += fine;
            Assert.Contains("Impossibile connettersi al server", Sincronizza(Impostato("sbagliata"), "btnconferma", "Impossibile connettersi al server"));
            Assert.True(fermo.Wait(30000));
            Cl_Trasmission.WillStopEvent -= fine;
            // With the configuration never received, no terminal code is stored.
            Assert.Equal("", App.MyApplication.MyParametry.TERMINALE);
        }

        [Fact]
        public void Sync_through_the_company_web_service_shows_its_steps_without_errors()
        {
            // Binding to port 0 makes the OS pick a free port; the listener is stopped so that
            // CompanyServer can take that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var server = new CompanyServer();
            server.Start(porta, Directory.CreateTempSubdirectory("fc-ws-").FullName);
            try
            {
                File.WriteAllText(ftp.Percorso("appcustomer_C001.000"), SyncData.Configurazione("C001", "AG1", "T07"));
                var s = Impostato(FtpServer.Password);
                // The web service address is written after the settings page has saved, just
                // before the sync starts.
                App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET INDIRIZZO_WEB_SERVER = ?", "http://127.0.0.1:" + porta + "/").Wait();
                string schermo = Sincronizza(s, "btnconferma", "Operazione terminata");
                Assert.Contains("Ricevuti dati dal web service", schermo);
                Assert.DoesNotContain("!!", schermo);
            }
            finally { server.Stop(); }
        }

        [Fact]
        public void Catalogue_button_downloads_the_photos_listed_in_Foto_txt()
        {
            Directory.CreateDirectory(ftp.Percorso("foto"));
            // Lines beginning with N name files to fetch from the server's foto folder: photos go
            // to DirPhoto, the PDF to the locandine folder, and the PDF gets a LOCANDINE row.
            File.WriteAllText(ftp.Percorso("Foto_01022024103000.txt"), "NART001.100k.jpg\r\nNART002.jpg\r\nNlocandina_natale.pdf\r\n");
            File.WriteAllBytes(ftp.Percorso("foto", "ART001.100k.jpg"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(ftp.Percorso("foto", "ART002.jpg"), new byte[] { 4, 5 });
            File.WriteAllBytes(ftp.Percorso("foto", "locandina_natale.pdf"), new byte[] { 6 });

            var s = Impostato(FtpServer.Password);
            Assert.Contains("Sincronizzazione immagini terminata", Sincronizza(s, "btncatalogo", "Sincronizzazione immagini terminata"));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(App.MyApplication.DirPhoto, "ART001.100k.jpg")));
            Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(Path.Combine(App.MyApplication.DirPhoto, "ART002.jpg")));
            Assert.Equal(new byte[] { 6 }, File.ReadAllBytes(Path.Combine(App.MyApplication.DirApplication, "locandine", "locandina_natale.pdf")));
            Assert.Single(App.myDB._database.QueryAsync<LOCANDINE>("SELECT * FROM LOCANDINE").Result);

            // A later list with a D line for the same PDF is expected to remove its LOCANDINE row
            // on the next sync.
            File.WriteAllText(ftp.Percorso("Foto_01032024103000.txt"), "Dlocandina_natale.pdf\r\n");
            // The test goes back to the home page first, because Sincronizza opens the page from
            // the drawer again.
            s.Do("back");
            Assert.Contains("Sincronizzazione immagini terminata", Sincronizza(s, "btncatalogo", "Sincronizzazione immagini terminata"));
            Assert.Empty(App.myDB._database.QueryAsync<LOCANDINE>("SELECT * FROM LOCANDINE").Result);
        }
    }
}
