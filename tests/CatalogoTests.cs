// Catalogue (ItemsPage) and product detail (DetailProduct) driven through the text screen, on data put in with the model inserts.
using System.Linq;
using System.Threading;
using FieldCustomer.General;
using Xamarin.Forms.Platform.Text;
using Xunit;

namespace FieldCustomer.Tests
{
    /// <summary>
    /// Drives the catalogue and the product detail page on data inserted through the app's model
    /// classes. Apri writes a customer, categories, articles, price lists, a group discount,
    /// purchase history and a new-article flag. It then runs the optional sync and reloads the
    /// app's cached parameters, canvasses, customer articles, product list and macro-categories on
    /// a separate thread, which it waits for. Only after that does it open the order page, so every
    /// tab reads the loaded cache. The tests check tab filtering, search, quantities, unit changes
    /// and the net prices built from list price, special list and discounts.
    /// </summary>
    [Collection("App")]
    public class CatalogoTests
    {
        /// <summary>
        /// Runs the action on a new thread and blocks until it finishes, so every result is
        /// assigned before the caller continues.
        /// </summary>
        static void InThread(System.Action a) { var t = new Thread(() => a()); t.Start(); t.Join(); }

        // A customer with price list L1 and discount group S1; three articles in two macro-categories; a sync (if given); then the order starts from the home page.
        internal static Screen Apri(System.Action sincronizza = null)
        {
            var app = TestApp.Start();
            var db = App.myDB._database;
            db.ExecuteAsync("UPDATE PARAMETRI SET Cliente_Codice_Fittizio = 'C1', TIPOSCONTO1 = 'P', ModificaUV = 1, LOGIN_OK = 'OK'").Wait();
            db.InsertAsync(new DRANELIO { CLIENTE = "C1", CausaleOrdineDefault = "OR", VISUALIZZAPREZZONETTO = true }).Wait();
            // L1 is the base price list and L2 the special list. S1 is the discount group that
            // SCONTI matches.
            db.InsertAsync(new AnagraficaClienti { Codice = "C1", CodiceFatt = "C1", RagioneSociale1 = "Bar Sport", CodiceListino = "L1", CodiceListinoSpeciale = "L2", CodiceSconto = "S1", IW = "" }).Wait();
            db.InsertAllAsync(new[] {
                new SOTTOREPARTI { Codicemacro = "01", Codicereparto = "", Codicesottoreparto = "", Descrizione = "Bevande" },
                new SOTTOREPARTI { Codicemacro = "02", Codicereparto = "", Codicesottoreparto = "", Descrizione = "Dolci" } }).Wait();
            // B1 is boxed in tens (QxcC = 10), which the carton test below relies on.
            db.InsertAllAsync(new[] {
                new ARTICOLI { Codice = "A1", Descrizione = "Acqua naturale", articolosconto = "A1", Macroreparto = "01", QxcC = 6, QxcM = 1, DesConf = "CT", DesMin = "PZ", UMStandard = "U", IVA = 22 },
                new ARTICOLI { Codice = "A2", Descrizione = "Aranciata", articolosconto = "A2", Macroreparto = "01", QxcC = 12, QxcM = 1, DesConf = "CT", DesMin = "PZ", UMStandard = "U", IVA = 22 },
                new ARTICOLI { Codice = "B1", Descrizione = "Biscotti", articolosconto = "B1", Macroreparto = "02", QxcC = 10, QxcM = 1, DesConf = "CT", DesMin = "PZ", UMStandard = "U", IVA = 10 } }).Wait();
            // L2 overrides A1 at 8 instead of 10. B1 has a 10% list discount, so 4 becomes 3.60.
            db.InsertAllAsync(new[] {
                new LISTINO { Codice = "L1", Codicearticolo = "A1", Prezzo = 10 },
                new LISTINO { Codice = "L1", Codicearticolo = "A2", Prezzo = 2 },
                new LISTINO { Codice = "L1", Codicearticolo = "B1", Prezzo = 4, ScontoP1 = 10 },
                new LISTINO { Codice = "L2", Codicearticolo = "A1", Prezzo = 8 } }).Wait();
            // The date range includes today, so the 5% group discount on A2 applies: 2 × 0.95 =
            // 1.90.
            db.InsertAsync(new SCONTI { Tipo = "2", Gruppo = "S1", Codicearticolo = "A2", ScontoP1 = 5, DataInizio = System.DateTime.Today.AddDays(-1), DataFine = System.DateTime.Today.AddDays(30) }).Wait();
            // This purchase makes A1 the single entry on the history tab.
            db.InsertAsync(new STORICO { Cliente = "C1", Articolo = "A1", QtaVenduta = 5, DataAcquisto = System.DateTime.Today }).Wait();
            // This flag makes A2 the single entry on the new-articles tab.
            db.InsertAsync(new VENDITAARTICOLI { Articolo = "A2", Novita = true }).Wait();
            InThread(() =>
            {
                sincronizza?.Invoke();
                var a = App.MyApplication;
                App.myDB.Verifica_Parametri();
                a.Lstestatacanvass = App.myDB.Leggi_Testata_Canvass().Result;
                a.LsCliart = App.myDB.Leggi_CliArt().Result;
                // The product list is computed for the customer codes set by Verifica_Parametri
                // just above, so the order of these calls matters.
                a.List_Tuttiprodotti = App.myDB.Ricerca_Tutti_Prodotti(a.MyParametry.Cliente_Codice_Fittizio, a.CodiceGamma, a.CodiceListinoSpeciale, a.CodiceListinoRiferimento, a.CodiceScontoSpeciale, a.CodiceSconto, a.ListinoCauzioni).Result;
                a.MacroEvents = App.myDB.Leggi_Macroreparti();
            });
            var s = new Screen(app);
            s.Do("tap \"Ordina\"");
            // The screen waits once for the order page to load before the first tab is picked.
            s.Do("wait 1");
            s.Do("tap tabView 0");
            return s;
        }

        [Fact]
        public void Catalogo_tab_macro_ricerca_e_quantita_nel_totale()
        {
            var s = Apri();
            Assert.Contains("ProductsListSto list, 1 items", s.Do("tap tabView 1"));
            var nuovi = s.Do("tap tabView 3");
            Assert.Contains("ProductsListNew list, 1 items", nuovi);
            Assert.Contains("Aranciata", nuovi);
            s.Do("tap tabView 0");
            s.Do("tap SearchButton");
            // The search matches "aranc" against Aranciata regardless of case.
            var trovati = s.Do("type SearchEntry aranc");
            Assert.Contains("ProductsListAll list, 1 items", trovati);
            Assert.Contains("Aranciata", trovati);
            // Leaving search restores all three articles.
            Assert.Contains("ProductsListAll list, 3 items", s.Do("tap BackToTitle"));
            Assert.Contains("Bevande", s.Do("tap macro"));
            // Macro-category position 1 is Dolci, which holds only B1.
            var dolci = s.Do("tap MyMacroList 1");
            Assert.Contains("ProductsListAll list, 1 items", dolci);
            Assert.Contains("Biscotti", dolci);
            s.Do("tap ProductsListAll 0");
            s.Do("type edtqta 3");
            var ordine = s.Do("tap btnconferma");
            Assert.Contains("btntot [3]", ordine);
            // 3 × 3.60 = 10.80.
            Assert.Contains("\"10.80\"", ordine);
            var riga = App.MyApplication.MyOrder.MyDetailOrderTemp.Single();
            Assert.Equal(("B1", 3d), (riga.Codice_Articolo_ordine, riga.Quantita_ordine));
            // Going back with lines in the order asks to confirm losing them. The first "No" stays
            // on the order, and the second back with "Si" returns home.
            Assert.Contains("andranno perse. Confermi?", s.Do("back"));
            Assert.Contains("== Ordine ==", s.Do("tap \"No\""));
            s.Do("back");
            Assert.Contains("lbltotordini", s.Do("tap \"Si\""));
        }

        [Fact]
        public void Dettaglio_quantita_e_unita_danno_prezzo_e_totale_conferma_aggiorna_la_riga()
        {
            var s = Apri();
            // Product position 2 is B1, at a net 3.60 a piece.
            Assert.Contains("edtprriga \"3.60\"", s.Do("tap ProductsListAll 2"));
            // 2 × 3.60 = 7.20.
            Assert.Contains("edtprriga \"7.20\"", s.Do("type edtqta 2"));
            // Switching to cartons multiplies by QxcC = 10: 2 × 10 × 3.60 = 72.00.
            var cartoni = s.Do("type cboUV CT");
            Assert.Contains("edtprriga \"72.00\"", cartoni);
            Assert.Contains("cboPZ SfComboBox: 10", cartoni);
            // The current line's net price becomes the per-carton price, 10 × 3.60 = 36.
            Assert.Equal(36, App.MyApplication.MyOrder.Current_art.PrNetto, 3);
            // ANNULLA leaves the order without a line.
            var annullato = s.Do("tap \"ANNULLA\"");
            Assert.Contains("btntot [0]", annullato);
            Assert.Empty(App.MyApplication.MyOrder.MyDetailOrderTemp);
            // Confirming a quantity from the detail page writes the line into the list and the
            // counter.
            s.Do("tap ProductsListAll 2");
            s.Do("type edtqta 4");
            var lista = s.Do("tap btnconferma");
            Assert.Contains("txtqta \"4\"", lista);
            Assert.Contains("btntot [4]", lista);
        }

        [Fact]
        public void Prezzi_del_cliente_listino_speciale_sconto_di_gruppo_e_di_listino()
        {
            var righe = Apri().Do("show");
            // The special-list price 8 wins over L1's 10, and no discount applies to A1.
            Assert.Matches("Acqua naturale(.|\\n)*Prezzo 8.00(.|\\n)*Netto 8.00", righe);
            Assert.Matches("Aranciata(.|\\n)*5.00  %(.|\\n)*Netto 1.90", righe);
            // The 10% list discount on B1 gives 4 × 0.9 = 3.60.
            Assert.Matches("Biscotti(.|\\n)*10.00  %(.|\\n)*Netto 3.60", righe);
        }
    }
}
