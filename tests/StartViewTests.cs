// Home page (StartView), its drawer, log in (LoginPage) and log out, through the text screen.
using System;
using System.IO;
using System.Text;
using FieldCustomer;
using FieldCustomer.General;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class StartViewTests
    {
        readonly App app;

        public StartViewTests()
        {
            app = TestApp.Start();
        }

        /// <summary>
        /// The lines are joined with "\n" and end with a trailing newline, then read as UTF-8 from
        /// memory, like a received file; the import must return true.
        /// </summary>
        static void Importa(string file, params string[] righe)
        {
            int irec = 0;
            var sr = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", righe) + "\n")));
            Assert.True(App.myDB.Importa_File_(sr, file, "", ref irec));
        }

        // The customer C001 with a login in LOGIN_APP, as the sync leaves it.
        static void Cliente()
        {
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET Cliente_Codice_Fittizio = 'C001'").Wait();
            // A LOGIN record is fixed-width: the customer code padded to 30, the email to 50, the
            // password to 50.
            Importa("LOGIN", "C001".PadRight(30) + "bar@example.com".PadRight(50) + "segreta".PadRight(50));
            App.myDB.Verifica_Parametri();
        }

        [Fact]
        public void Empty_folder_shows_the_home_page_and_the_drawer()
        {
            var s = new Screen(app);
            string home = s.Do("show");
            // With no logo file the image has no source, and with no orders the counter label is
            // empty.
            Assert.Contains("logoazienda <img >", home);
            Assert.Contains("lbltotordini \"\"", home);
            Assert.Contains("listamarchi list, 0 items", home);
            string drawer = s.Do("tap Menu");
            // The drawer indices tapped in these tests (0 sync, 1 login, 4 orders, 7 logout)
            // follow the order of this list.
            Assert.Contains("navigationList list, 9 items", drawer);
            foreach (string voce in new[] { "Sincronizza", "Login", "About", "Offerte", "Ordini", "Storico", "Categorie", "Logout", "Account" })
                Assert.Contains("\"" + voce + "\"", drawer);
        }

        [Fact]
        public void Home_shows_logo_open_orders_next_delivery_and_brands()
        {
            Cliente();
            // Only the file's presence and name matter here; the test checks that the logo's
            // source ends with logo_azienda.jpg.
            File.WriteAllBytes(Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg"), new byte[] { 0xFF, 0xD8 });
            // Two orders in Testata_Ordine make the counter read "2".
            App.myDB._database.InsertAsync(new Testata_Ordine { NumeroOrdine = 7, Data_Ordine = DateTime.Today }).Wait();
            App.myDB._database.InsertAsync(new Testata_Ordine { NumeroOrdine = 8, Data_Ordine = DateTime.Today }).Wait();
            Importa("SIAGCONS", "C001      30001GC 001");
            // Each SIAGRU line is a code padded to 9 characters followed by a description padded
            // to 40.
            Importa("SIAGRU", "BEV      " + "Bevande".PadRight(40), "ALI      " + "Alimentari".PadRight(40));

            string home = new Screen(app).Do("show");

            Assert.Contains("logo_azienda.jpg>", home);
            Assert.Contains("lbltotordini \"2\"", home);
            string data = home.Substring(home.IndexOf("txtdataprox \"") + 13, 10);
            DateTime consegna = DateTime.ParseExact(data, "dd/MM/yyyy", null);
            Assert.Equal(DayOfWeek.Wednesday, consegna.DayOfWeek);
            // The next delivery is expected to be a Wednesday within 8 days from today.
            Assert.InRange(consegna, DateTime.Today, DateTime.Today.AddDays(8));
            Assert.Contains("listamarchi list, 2 items", home);
            Assert.Contains("\"Bevande\"", home);
            Assert.Contains("\"Alimentari\"", home);
        }

        [Fact]
        public void Login_from_the_drawer_refuses_a_wrong_password_and_logs_in_the_LOGIN_APP_user()
        {
            Cliente();
            var s = new Screen(app);
            s.Do("tap Menu");
            Assert.Contains("== Login ==", s.Do("tap navigationList 1"));
            s.Do("type EmailEntry bar@example.com");
            s.Do("type PasswordEntry sbagliata");
            Assert.Contains("Email o password errata", s.Do("tap btnlogin"));
            s.Do("Ok");
            // After the wrong password no session is recorded.
            Assert.False(App.myDB.Verifica_login());

            s.Do("type PasswordEntry segreta");
            Assert.Contains("lbltotordini", s.Do("tap btnlogin"));
            Assert.True(App.myDB.Verifica_login());
        }

        [Fact]
        public void Logout_asks_No_keeps_the_session_Si_logs_out()
        {
            Cliente();
            // The test starts already logged in, so logout has a session to end.
            App.myDB.Update_login_status("OK").Wait();
            var s = new Screen(app);
            s.Do("tap Menu");
            Assert.Contains("Confermi il logout?", s.Do("tap navigationList 7"));
            s.Do("tap \"No\"");
            Assert.True(App.myDB.Verifica_login());

            s.Do("tap Menu");
            s.Do("tap navigationList 7");
            Assert.DoesNotContain("Confermi il logout?", s.Do("tap \"Si\""));
            Assert.False(App.myDB.Verifica_login());
            s.Do("tap Menu");
            // Once logged out, the Logout entry shows the not-logged-in message instead of asking
            // for confirmation.
            Assert.Contains("Non é stato effettuato il login", s.Do("tap navigationList 7"));
        }
    }
}
