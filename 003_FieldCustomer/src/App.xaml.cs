// The application: holds the app state and the database, runs the start-up sequence.
using Xamarin.Forms;
using FieldCustomer.General;

namespace FieldCustomer
{
    public partial class App : Application
    {
        public static Cl_Application MyApplication;
        public static Cl_Database myDB;
        public static bool InTransaction;

        public App()
        {
            InitializeComponent();
            MyApplication = new Cl_Application();
            myDB = new Cl_Database();
            // the reload sequence runs on its own thread, as in Trasmissione (its queries await; the main thread would deadlock)
            System.Threading.Thread t = new System.Threading.Thread(() =>
            {
                myDB.Inizializza(MyApplication.DirApplication).Wait();
                myDB.Verifica_Parametri();
                MyApplication.LsCliart = myDB.Leggi_CliArt().Result;
                MyApplication.List_Tuttiprodotti = myDB.Ricerca_Tutti_Prodotti(MyApplication.MyParametry.Cliente_Codice_Fittizio, MyApplication.CodiceGamma, MyApplication.CodiceListinoSpeciale, MyApplication.CodiceListinoRiferimento, MyApplication.CodiceScontoSpeciale, MyApplication.CodiceSconto, MyApplication.ListinoCauzioni).Result;
                MyApplication.Lstestatacanvass = myDB.Leggi_Testata_Canvass().Result;
                MyApplication.MacroEvents = myDB.Leggi_Macroreparti();
            });
            t.Start();
            t.Join();
            MainPage = new NavigationPage(new Views.StartView());
        }
    }
}
