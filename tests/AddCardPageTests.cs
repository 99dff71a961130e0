// The card page as FooterDocument opens it (PAGACARTA) on the app's NavigationPage, through the screen, against the gateway stand-in.
using System.Collections.Generic;
using FieldCustomer.Droid.n81_174_46_52;
using FieldCustomer.General;
using FieldCustomer.Models;
using FieldCustomer.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Tests the card payment page pushed directly onto the app's NavigationPage with one order
    /// line. The constructor prepares customer C1, its DRANELIO row with card payment on, and a
    /// current order, then pushes AddCardPage. Carta fills the card form and taps pay. The payment
    /// service's static ClientService.Approva flag decides whether the payment is approved. The
    /// database then shows whether the order was saved.
    /// </summary>
    [Collection("App")]
    public class AddCardPageTests
    {
        readonly Screen s;

        public AddCardPageTests()
        {
            var app = TestApp.Start();
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET Cliente_Codice_Fittizio = 'C1'").Wait();
            App.myDB._database.ExecuteAsync("INSERT INTO AnagraficaClienti (Codice, CodiceFatt) VALUES ('C1', 'C1')").Wait();
            // PAGACARTA enables card payment for C1, and TIPOMARKETPLACE holds the endpoint that
            // ClientService listens on.
            App.myDB._database.InsertAsync(new DRANELIO { CLIENTE = "C1", EMAIL = "bar@example.com", PAGACARTA = true, TIPOMARKETPLACE = "http://127.0.0.1:8082/ClientService.asmx", USERMARKETPLACE = "M001" }).Wait();
            App.myDB.Verifica_Parametri();
            // The page works on App.MyApplication.MyOrder, so a fresh order for the fixture
            // customer must exist before the page is pushed.
            App.MyApplication.MyOrder = new Cl_Order(31, 0, App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
            App.InTransaction = false;
            var righe = new List<TableArticoli> { new TableArticoli { Codice = "A1", Descrizione = "Acqua", QtaOrdinata = 3, PrNetto = 4.5, IVA = 22 } };
            s = new Screen(app);
            // The page is pushed without animation so the next screen command sees it at once.
            app.MainPage.Navigation.PushAsync(new AddCardPage(righe), false);
        }

        /// <summary>
        /// Enters a full card form with the given number, taps pay, then waits once so the payment
        /// answer is rendered before the screen is read.
        /// </summary>
        string Carta(string numero)
        {
            foreach (var c in new[] { "type cardNumberEntry " + numero, "type cvvEntry 123", "type surnameEntry Rossi", "type nameEntry Mario", "tap btnpay" }) s.Do(c);
            return s.Do("wait 1");
        }

        [Fact]
        public void Empty_or_short_card_gets_the_page_own_message()
        {
            // Tapping pay on an empty form triggers the page's own prompt before any payment call.
            Assert.Contains("Digitare il numero della carta", s.Do("tap btnpay"));
            // Dismissing the prompt must not lead to a second warning dialog.
            Assert.DoesNotContain("Attenzione", s.Do("tap \"Ok\""));
            // A four-digit number gets through the page's check but ends on the failed-payment
            // page.
            Assert.Contains("Pagamento non riuscito", Carta("1234"));
        }

        [Fact]
        public void Declined_card_shows_the_failed_page_and_the_order_is_not_sent()
        {
            Assert.Contains("Pagamento non riuscito", Carta("5555-5555-5555-4444"));
            // A declined payment leaves Testata_Ordine empty.
            Assert.Equal(0, App.myDB._database.ExecuteScalarAsync<int>("SELECT count(*) FROM Testata_Ordine").Result);
            Assert.Contains("Pagamento con carta", s.Do("tap \"Indietro\""));
        }

        [Fact]
        public void Approved_card_shows_the_success_page()
        {
            // Approva is static and shared by every test, so it is reset in finally even if the
            // assert throws.
            ClientService.Approva = true;
            try { Assert.Contains("Pagamento eseguito", Carta("5555-5555-5555-4444")); }
            finally { ClientService.Approva = false; }
            // An approved payment saves exactly one order header.
            Assert.Equal(1, App.myDB._database.ExecuteScalarAsync<int>("SELECT count(*) FROM Testata_Ordine").Result);
            // Going back after success lands on the home page with its open-orders counter.
            Assert.Contains("Ordini aperti", s.Do("tap \"Indietro\""));
        }
    }
}
