// Account (customer data, billing data, open items, installations, empties) and About, opened as StartView's drawer opens them.
using System.IO;
using System.Text;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Drives the Account and About pages through the text screen. Each test loads fixed-width
    /// records with the app's own importer, sets the current customer in PARAMETRI, opens the home
    /// page drawer and checks the rendered screen. Rec builds the records and Importa feeds them to
    /// Importa_File_. Apri comes last in each test, after the imports and settings, because it
    /// reloads the parameters and builds a fresh Screen over whatever the database holds at that
    /// point.
    /// </summary>
    [Collection("App")]
    public class AccountTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so TestApp.Start runs once per test.
        /// </summary>
        readonly App app = TestApp.Start();

        /// <summary>
        /// Builds a record of lung spaces and copies each value in at its offset, so unset columns
        /// stay blank. For example, Rec(5, (1, "ab")) gives " ab  ".
        /// </summary>
        static string Rec(int lung, params (int pos, string val)[] campi)
        {
            var c = new string(' ', lung).ToCharArray();
            // A value that runs past lung makes CopyTo throw, so each offset plus length has to
            // fit inside the record.
            foreach (var (pos, val) in campi) val.CopyTo(0, c, pos, val.Length);
            return new string(c);
        }

        /// <summary>
        /// Joins the lines with "\n" and adds a trailing "\n" so the last record is terminated like
        /// the others.
        /// </summary>
        static void Importa(string file, params string[] righe)
        {
            int irec = 0;
            // The assert fails the test if Importa_File_ reports failure. irec is passed by
            // reference only because the signature needs it.
            Assert.True(App.myDB.Importa_File_(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(string.Join("\n", righe) + "\n"))), file, "", ref irec));
        }

        /// <summary>
        /// Every customer built here carries "F1" at offset 974. The billing tab later shows the
        /// name of customer F1, so F1 has to be imported as well.
        /// </summary>
        static string Cliente(string codice, string nome, string indirizzo, string piva, string tel, string email) =>
            Rec(1300, (0, codice), (10, nome), (80, indirizzo), (110, "Roma"), (135, piva), (207, tel), (940, email), (974, "F1"), (1160, "1"));

        // Account (8) or About (2) from the home page's drawer, for the given customer.
        Screen Apri(string cliente, int voce)
        {
            // The customer code has to be written before Verifica_Parametri reloads the settings,
            // or the page would open for the previous customer.
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET Cliente_Codice_Fittizio = ?", cliente).Wait();
            App.myDB.Verifica_Parametri();
            var s = new Screen(app);
            s.Do("tap Menu");
            s.Do("tap navigationList " + voce);
            return s;
        }

        [Fact]
        public void Account_shows_the_imported_customer_billing_open_items_installations_and_empties()
        {
            // C1 is the customer under test, and F1 is the customer whose name the billing tab is
            // expected to show.
            Importa("SIACLI", Cliente("C1", "Bar Centrale", "Via Roma 1", "01234567890", "0612345678", "bar@esempio.it"),
                Cliente("F1", "Centrale Srl", "Via Milano 2", "09876543210", "0687654321", "amm@centrale.it"));
            // Two open items for C1. The assert below expects 0000000012050 to appear as "120.50"
            // and 310125 as "31/01/2025".
            Importa("SIAPAR", Rec(400, (10, "F"), (11, "310125"), (17, "FT100"), (33, "0000000012050"), (47, "010125"), (53, "0000000012050"), (358, "C1")),
                Rec(400, (10, "F"), (11, "280225"), (17, "FT130"), (33, "0000000030000"), (47, "150125"), (53, "0000000030000"), (358, "C1")));
            // SIAMD1 lines are fixed-width text with the code in the first ten columns, so the
            // padding inside the strings matters.
            Importa("SIAMD1", "P001      Frigorifero vetrina           NR", "P002      Spillatore birra              NR");
            // Installations link customer C1 to P001 and P002. Their last field is expected as "1"
            // and "2" on the installations tab.
            Importa("SIAMD3", Rec(70, (0, "C1"), (10, "P001"), (20, "A"), (60, "001")), Rec(70, (0, "C1"), (10, "P002"), (20, "B"), (60, "002")));
            Importa("SIATVUO", Rec(60, (0, "01"), (2, "Cassa birra 24x33"), (32, "024"), (35, "030000")), Rec(60, (0, "02"), (2, "Fusto 30 litri"), (32, "001"), (35, "250000")));
            // Empties held by C1. The expected amounts 15.00 and 50.00 equal 5 × 3.00 and 2 ×
            // 25.00, the per-unit values from SIATVUO.
            Importa("SIASVUO", "C1        01000000005 000000120 ", "C1        02000000002 000000000 ");
            var s = Apri("C1", 8);

            var dati = s.Do("show");
            Assert.Contains("Editor: Bar Centrale", dati);
            Assert.Contains("Editor: Via Roma 1", dati);
            Assert.Contains("Editor: 01234567890", dati);
            Assert.Contains("Editor: 0612345678", dati);
            Assert.Contains("edtragionesociale Editor: Centrale Srl", s.Do("tap tabpg 1"));
            // "(.|\n)*" lets the pattern span lines, so the assert fixes the order of the values
            // and not their layout.
            Assert.Matches("MypartiteScad list, 2 items(.|\n)*\"120.50\"(.|\n)*\"FT100\"(.|\n)*\"31/01/2025\"(.|\n)*\"300.00\"(.|\n)*\"FT130\"", s.Do("tap tabpg 2"));
            Assert.Matches("MyImpianti list, 2 items(.|\n)*\"Frigorifero vetrina\"(.|\n)*\"1\"(.|\n)*\"Spillatore birra\"(.|\n)*\"2\"", s.Do("tap tabpg 3"));
            // Here "\n.*" ties each quantity, returned count and amount to the lines right after
            // its description.
            Assert.Matches("MyImpianti list, 2 items(.|\n)*\"Cassa birra 24x33\"\n.*\"5\"\n.*\"120\"\n.*\"15.00\"(.|\n)*\"Fusto 30 litri\"\n.*\"2\"\n.*\"0\"\n.*\"50.00\"", s.Do("tap tabpg 4"));
        }

        [Fact]
        public void Account_of_a_customer_without_items_shows_empty_lists()
        {
            Importa("SIACLI", Cliente("C2", "Tabacchi Sud", "Via Napoli 3", "05555555555", "0611111111", "tab@esempio.it"));
            var s = Apri("C2", 8);
            Assert.Contains("Editor: Tabacchi Sud", s.Do("show"));
            // Tabs 2, 3 and 4 are the open-items, installations and empties tabs. Each must render
            // as an empty list for a customer with no records.
            foreach (var tab in new[] { "2", "3", "4" })
            {
                var schermo = s.Do("tap tabpg " + tab);
                Assert.Contains("list, 0 items", schermo);
                Assert.DoesNotContain("!!", schermo);
            }
        }

        [Fact]
        public void About_shows_the_company_details()
        {
            // Set before Apri, because Apri's Verifica_Parametri reloads PARAMETRI.
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET Societa = 'Pesce Fresco spa'").Wait();
            // An empty customer code is enough here, since About reads company details and not
            // customer data.
            var s = Apri("", 2);
            var schermo = s.Do("show");
            Assert.Contains("\"CUSTOMER ver. 5.2\"", schermo);
            Assert.Contains("\"Via Campione 10, 00100 Città (XX)\"", schermo);
            Assert.Contains("lblazie1 \"Distributore Demo s.r.l.\"", schermo);
            // The confirm button on About is expected to open the company web site.
            Assert.Contains("(open https://www.software-house.example/)", s.Do("tap btnconferma"));
        }
    }
}
