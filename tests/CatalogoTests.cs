// Catalogue (ItemsPage) and product detail (DetailProduct) driven through the text screen, on data put in with the model inserts.
using System.Linq;
using System.Threading;
using FieldCustomer.General;
using FieldCustomer.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    [Collection("App")]
    public class CatalogoTests
    {
        static void InThread(System.Action a) { var t = new Thread(() => a()); t.Start(); t.Join(); }

        // A customer with price list L1 and discount group S1; three articles in two macro-categories; then the order starts as StartView does.
        static Screen Apri()
        {
            var app = TestApp.Start();
            var db = App.myDB._database;
            db.ExecuteAsync("UPDATE PARAMETRI SET Cliente_Codice_Fittizio = 'C1', TIPOSCONTO1 = 'P'").Wait();
            db.InsertAsync(new DRANELIO { CLIENTE = "C1", CausaleOrdineDefault = "OR", VISUALIZZAPREZZONETTO = true }).Wait();
            db.InsertAsync(new AnagraficaClienti { Codice = "C1", CodiceFatt = "C1", RagioneSociale1 = "Bar Sport", CodiceListino = "L1", CodiceSconto = "S1", IW = "" }).Wait();
            db.InsertAllAsync(new[] {
                new SOTTOREPARTI { Codicemacro = "01", Codicereparto = "", Codicesottoreparto = "", Descrizione = "Bevande" },
                new SOTTOREPARTI { Codicemacro = "02", Codicereparto = "", Codicesottoreparto = "", Descrizione = "Dolci" } }).Wait();
            db.InsertAllAsync(new[] {
                new ARTICOLI { Codice = "A1", Descrizione = "Acqua naturale", articolosconto = "A1", Macroreparto = "01", QxcC = 6, QxcM = 1, DesConf = "CT", DesMin = "PZ", UMStandard = "U", IVA = 22 },
                new ARTICOLI { Codice = "A2", Descrizione = "Aranciata", articolosconto = "A2", Macroreparto = "01", QxcC = 12, QxcM = 1, DesConf = "CT", DesMin = "PZ", UMStandard = "U", IVA = 22 },
                new ARTICOLI { Codice = "B1", Descrizione = "Biscotti", articolosconto = "B1", Macroreparto = "02", QxcC = 10, QxcM = 1, DesConf = "CT", DesMin = "PZ", UMStandard = "U", IVA = 10 } }).Wait();
            db.InsertAllAsync(new[] {
                new LISTINO { Codice = "L1", Codicearticolo = "A1", Prezzo = 10 },
                new LISTINO { Codice = "L1", Codicearticolo = "A2", Prezzo = 2 },
                new LISTINO { Codice = "L1", Codicearticolo = "B1", Prezzo = 4, ScontoP1 = 10 } }).Wait();
            InThread(() =>
            {
                var a = App.MyApplication;
                App.myDB.Verifica_Parametri();
                a.LsCliart = App.myDB.Leggi_CliArt().Result;
                a.List_Tuttiprodotti = App.myDB.Ricerca_Tutti_Prodotti(a.MyParametry.Cliente_Codice_Fittizio, a.CodiceGamma, a.CodiceListinoSpeciale, a.CodiceListinoRiferimento, a.CodiceScontoSpeciale, a.CodiceSconto, a.ListinoCauzioni).Result;
                a.MyOrder = new Cl_Order(31, 0, a.MyParametry.Cliente_Codice_Fittizio);
            });
            var nav = new NavigationPage(new ContentPage { Title = "Home" });
            app.MainPage = nav;
            var s = new Screen(app);
            Device.BeginInvokeOnMainThread(async () => await nav.Navigation.PushAsync(new ItemsPage(""), false));
            return s;
        }

        [Fact]
        public void Esplora()
        {
            var s = Apri();
            System.IO.File.WriteAllText("/tmp/scr/out.txt", "");
            void D(string c) => System.IO.File.AppendAllText("/tmp/scr/out.txt", "> " + c + "\n" + s.Do(c) + "\n");
            foreach (var c in System.IO.File.ReadAllLines("/tmp/scr/cmds.txt")) D(c);
        }
    }
}
