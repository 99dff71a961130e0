// Card payment through Cl_Pagamento as AddCardPage calls it, against the gateway stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using FieldCustomer.Droid.n81_174_46_52;
using FieldCustomer.General;
using FieldCustomer.Models;
using Xunit;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class PagamentoTests
    {
        public PagamentoTests()
        {
            TestApp.Start();
            // The customer row allows card payment and points the marketplace service at a local
            // endpoint; Verifica_Parametri then loads it into MyParametryCustomer, whose EMAIL
            // Paga passes on.
            App.myDB._database.InsertAsync(new DRANELIO { CLIENTE = "C1", EMAIL = "bar@example.com", PAGACARTA = true, TIPOMARKETPLACE = "http://127.0.0.1:8082/ClientService.asmx", USERMARKETPLACE = "M001" }).Wait();
            App.myDB.Verifica_Parametri();
        }

        static string Paga()
        {
            // One line of 3 × 4.5 = 13.5 net plus 22% IVA gives 13.5 × 1.22 = 16.47, the amount
            // passed to Cl_Pagamento.
            var righe = new List<TableArticoli> { new TableArticoli { Codice = "A1", Descrizione = "Acqua", QtaOrdinata = 3, PrNetto = 4.5, IVA = 22 } };
            return new Cl_Pagamento(righe, "Mastercard", "5555-5555-5555-4444", "123", new DateTime(2030, 5, 1), "Rossi", "Mario",
                App.MyApplication.MyParametryCustomer.EMAIL, 16.47m, "42").Call_Payment();
        }

        [Fact]
        public void Declined_payment_reads_as_error()
        {
            // The test checks that the app is not in demo mode before it expects the declined
            // answer "ERROR".
            Assert.False(App.MyApplication.Demo);
            Assert.Equal("ERROR", Paga());
        }

        [Fact]
        public void Approved_payment_gives_the_transaction_id()
        {
            // Approva is static, so the finally block puts it back to false and the other tests
            // still get a declined payment.
            ClientService.Approva = true;
            try
            {
                string id = Paga();
                Assert.DoesNotContain("ERROR", id);
                // On approval the result is the transaction id, 32 uppercase hexadecimal
                // characters.
                Assert.Matches("^[0-9A-F]{32}$", id);
            }
            finally { ClientService.Approva = false; }
        }
    }
}
