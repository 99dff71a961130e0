// Tests of the data layer through the app's own start-up and import code.
using System;
using System.IO;
using System.Linq;
using FieldCustomer;
using FieldCustomer.General;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// The App collection keeps these tests from running in parallel with each other or with the
    /// web-service tests, because they all read and change the static App state and the one shared
    /// database.
    /// </summary>
    [Collection("App")]
    public class DataLayerTests
    {
        readonly string home;

        /// <summary>
        /// xUnit builds a new instance for every test, so TestApp.Start runs before each one; the
        /// tests that expect empty tables or no open orders depend on the state it leaves.
        /// </summary>
        public DataLayerTests()
        {
            TestApp.Start();
            home = TestApp.Home;
        }

        /// <summary>
        /// Blocks on the async query and returns the first column of the first row as an int, so it
        /// serves both for count(*) and for single-value reads such as VERSIONEDB.
        /// </summary>
        static int Conta(string sql) => App.myDB._database.ExecuteScalarAsync<int>(sql).Result;

        [Fact]
        public void Start_on_empty_folder_creates_the_database()
        {
            // The application directory must lie under the test home.
            Assert.StartsWith(home, App.MyApplication.DirApplication);
            Assert.True(File.Exists(Path.Combine(App.MyApplication.DirApplication, "LanlenorFieldDb.sql")));
            Assert.NotNull(App.MyApplication.MyParametry);
            Assert.NotNull(App.MyApplication.List_Tuttiprodotti);
            Assert.Empty(App.MyApplication.LsCliart);
            // A newly created database is expected to report version 4.
            Assert.Equal(4, Conta("SELECT VERSIONEDB FROM PARAMETRI"));
            Assert.Equal(0, Conta("SELECT count(*) FROM CLIENTIARTICOLIBtoB"));
        }

        [Fact]
        public void Import_of_table_file_lands_in_TABELLE()
        {
            // Two fixed-width table records; the test expects the field 000000150 of the first to
            // read back as VALORE 1.5, and ORDER BY TIPO puts the GC row before the other.
            string righe = "GC 01      Giro del lunedi               000000150S\n" + "PAG001     Rimessa diretta               000000000S\n";
            int irec = 0;
            // Importa_File_ takes a reader over the text, the import kind, an empty string and a
            // record counter passed by ref, and returns true on success.
            Assert.True(App.myDB.Importa_File_(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(righe))), "SIATAB", "", ref irec));
            var tabelle = App.myDB._database.QueryAsync<TABELLE>("SELECT * FROM TABELLE ORDER BY TIPO").Result;
            Assert.Equal(2, tabelle.Count);
            Assert.Equal("GC", tabelle[0].TIPO);
            Assert.Equal("01", tabelle[0].CODICE);
            Assert.Equal("Giro del lunedi", tabelle[0].DESCRIZIONE);
            Assert.Equal(1.5, tabelle[0].VALORE);
            Assert.Equal("Rimessa diretta", tabelle[1].DESCRIZIONE);
        }

        [Fact]
        public void Import_of_parameter_lines_combines_the_over_credit_settings()
        {
            int irec = 0;
            // The return value is not checked here; the point is that two separate update lines,
            // one setting '0' and one '1', leave the single stored value "2" rather than being
            // applied as written.
            App.myDB.Importa_File_(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("update parametri set FORZAFUORIFIDO='0'\nupdate parametri set SBLOCCOFUORIFIDO='1'\n"))), "Siaparametri2", "", ref irec);
            Assert.Equal("2", App.myDB._database.ExecuteScalarAsync<string>("SELECT SbloccoFuoriFido FROM PARAMETRI").Result);
        }

        [Fact]
        public void Import_of_promotion_discounts_lands_in_SCONTI_for_the_company_that_reads_them()
        {
            // The company name is set before the import, so the row is read with that company in
            // place.
            App.MyApplication.MyParametry.Societa = "Vellavia srl";
            int irec = 0;
            // One promotion record: fixed fields followed by 100 zeros.
            Assert.True(App.myDB.Importa_File_(new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("2S1        A2             010125311299" + new string('0', 100) + "\n"))), "SIAPRO", "", ref irec));
            Assert.Equal("A2", App.myDB._database.ExecuteScalarAsync<string>("SELECT Codicearticolo FROM SCONTI").Result);
        }

        [Fact]
        public void Prossimo_Ordine_follows_the_order_counter()
        {
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET Numero_Ordine = 41").Wait();
            // With the stored counter at 41 the next order number is 42, one above the counter.
            Assert.Equal(42, App.myDB.Prossimo_Ordine());
        }

        [Fact]
        public void TotOrd_Open_counts_the_kept_orders()
        {
            // With no orders the count comes back as an empty string, not "0"; after two inserts
            // it is "2".
            Assert.Equal("", App.myDB.TotOrd_Open());
            App.myDB._database.InsertAsync(new Testata_Ordine { NumeroOrdine = 7, Data_Ordine = DateTime.Today }).Wait();
            App.myDB._database.InsertAsync(new Testata_Ordine { NumeroOrdine = 8, Data_Ordine = DateTime.Today }).Wait();
            Assert.Equal("2", App.myDB.TotOrd_Open());
        }

        [Fact]
        public void Verifica_Parametri_reads_the_settings_and_the_discount_kinds()
        {
            // TIPOSCONTO2 is set to 'X', which Verifica_Parametri is expected to replace with 'P'
            // while 'E' is kept; the company name drives the Garroren flag and Decimali.
            App.myDB._database.ExecuteAsync("UPDATE PARAMETRI SET Societa = 'Garroren spa', TIPOSCONTO1 = 'E', TIPOSCONTO2 = 'X', Cliente_Codice_Fittizio = 'C1'").Wait();
            // The client row matches Cliente_Codice_Fittizio, and its price list and range become
            // CodiceListinoRiferimento and CodiceGamma.
            App.myDB._database.ExecuteAsync("INSERT INTO AnagraficaClienti (Codice, CodiceListino, Gamma) VALUES ('C1', 'L7', 'G2')").Wait();
            App.myDB.Verifica_Parametri();
            Assert.Equal("E", App.MyApplication.MyParametry.TIPOSCONTO1);
            Assert.Equal("P", App.MyApplication.MyParametry.TIPOSCONTO2);
            Assert.True(App.MyApplication.Garroren);
            Assert.Equal(3, App.MyApplication.Decimali);
            Assert.Equal("L7", App.MyApplication.CodiceListinoRiferimento);
            Assert.Equal("G2", App.MyApplication.CodiceGamma);
        }
    }
}
