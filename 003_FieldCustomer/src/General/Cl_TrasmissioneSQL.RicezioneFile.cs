/*
 * Builds a promotional bank-transfer order line, forwards an order transmission, and downloads a
 * server archive and loads its XML into a DataSet. ReadFileFromServer takes the server path and
 * archive name from the FileTransfer table and rejects names that resolve outside the receive
 * folders, using IsInsideFolder. It then downloads the archive into the application's rx folder,
 * clears older terminal XML files, unzips the archive and reads the first matching XML. SetState
 * updates one step of the import timeline on the UI thread.
 */
using SQLite;
using System;
using System.Data;
using Xamarin.Forms;
using Newtonsoft.Json;
using FieldCustomer.General;
using System.Threading.Tasks;
using Syncfusion.XForms.ProgressBar;
using System.IO;
using C1.C1Zip;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using System.Numerics;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// Fills every column of the caller's row for a transfer line priced at VALORE with no
        /// discounts. For example, VALORE 25.5 sets both unit price and line total to 25.5 with
        /// pack quantity 1. The Briravan and Serra branches override the quantity, description,
        /// note and price-list defaults set just before them.
        /// </summary>
        private void f_Riga_Bonifico(string scodicebonifico,string sagente, DateTime dataord, string snumeroord, string sIspettore, ref  DataRow row, string stiporiga, double VALORE)
        {

            row["Agente"] = sagente;
            row["NumeroOrdine"] = snumeroord;
            row["Data_Ordine"] = dataord;
            row["NumeroRiga"] = 0;
            row["Codice_Articolo_Ordine"] = scodicebonifico;

            row["Descrizione_Articolo_Ordine"] = "BONIFICO PROMOZ. CONCORD.";
            row["Quantita_Ordine"] = 0;
            if (App.MyApplication.Briravan)
            {
                row["Descrizione_Articolo_Ordine"] = stiporiga;
                row["Quantita_Ordine"] = 1;
            }

            row["Qxc_Ordine"] = 1;
            row["UV_Ordine"] = "C";
            row["Prezzo_Unitario_Ordine"] = VALORE;
            row["Totale_Riga"] = VALORE;
            row["IVA"] = 0;
            row["ScontoP1_Ordine"] = 0;
            row["ScontoP2_Ordine"] = 0;
            row["ScontoP3_Ordine"] = 0;
            row["ScontoP4_Ordine"] = 0;
            row["ScontoP5_Ordine"] = 0;
            row["IDCanvass"] = "";
            row["ProgCanvass"] = "";
            row["PrezzoListino"] = 0;
            row["ScontoListino1"] = 0;
            row["ScontoListino2"] = 0;
            row["ScontoListino3"] = 0;
            row["ScontoListino4"] = 0;
            row["AListinoSpeciale"] = false;
            row["Totcauzioni"] = 0;
            row["Nota"] = "";
            if (App.MyApplication.Briravan)
            {
                row["Nota"] = stiporiga;
            }
            row["codicecauzione"] = "";
            row["codicesconto"] = "";
            row["Cons_Borsellino"] = 0;
            row["ConsOmaggiBorsellino"] = 0;
            row["CatBors"] = "";
            row["FlagTiposco_Ordine"] = "";
            row["CausaleReso"] = "";
            row["DescrizioneReso"] = "";
            row["Tipo_sconto1"] = "P";
            row["Tipo_sconto2"] = "P";
            row["Tipo_sconto3"] = "P";
            row["Tipo_sconto4"] = "P";
            row["Provvigione"] = 0;
            row["CodiceListino"] = "";
            row["Ispettore"] = sIspettore;

            row["Causaleriga"] = stiporiga;
            row["Stato"] = "";
            row["TimeStamp"] = DateTime.Now;
            row["Codiva"] = "";
            // This block runs after the Briravan block, so under Serra the quantity stays 1 even
            // where Briravan had already set it.
            if (App.MyApplication.Serra)
            {
                row["Quantita_Ordine"] = 1;
                row["CodiceListino"] = "01";
            }


        }


        public bool Trasmetti_Ordine(string sweb_service, string sterm, DateTime Data_Ultimo_Aggiornamento, string sversioneIpad, bool Inizializza, string DataFiltro, bool ricevi_agg, bool invia_incassi, int snumord, string scodicecliente)
        {
               // The instance's edt and timelineimport are passed along. Trasmetti's outcome is
               // not read, and true is returned once it returns.
               Trasmetti(sweb_service, sterm, Data_Ultimo_Aggiornamento, sversioneIpad, Inizializza, DataFiltro, ricevi_agg, invia_incassi, snumord, scodicecliente, edt, timelineimport);
            return true;
        }

        /// <summary>
        /// Returns null if the download fails, the name escapes either receive folder, or any step
        /// throws. That includes a missing FileTransfer row or a terminal code too short for
        /// Substring. Returns an empty DataSet when no matching XML was extracted.
        /// </summary>
        public static DataSet ReadFileFromServer(DataSet dsret, string _rx)
        {
            DataSet ds = null;
            try
            {


                string sDirectory = dsret.Tables["FileTransfer"].Rows[0]["PathServer"].ToString().Trim();
                string sFile = dsret.Tables["FileTransfer"].Rows[0]["FileZip"].ToString().Trim();

                // The URI is built before the leading slash is stripped, so the server path keeps
                // the name exactly as received.
                Uri _fileUri = new Uri(sDirectory + sFile);

                if (sFile.Length> 1 && sFile.Substring(0, 1) == "/")
                    sFile = sFile.Substring(1, sFile.Length - 1);

                // Both the caller's folder and the application's rx folder must contain the
                // resolved name, because the download targets one and the delete and unzip steps
                // use the other.
                if (!IsInsideFolder(_rx, sFile) || !IsInsideFolder(System.IO.Path.Combine(App.MyApplication.DirApplication, "rx"), sFile))
                    return null;

                if (System.IO.File.Exists(System.IO.Path.Combine(_rx, sFile)))
                {
                    System.IO.File.Delete(System.IO.Path.Combine(_rx, sFile));
                }


                var MyServices = DependencyService.Get<IReadFileFromServer>(DependencyFetchTarget.GlobalInstance);
                if (MyServices.ReadFileFromServer(_fileUri, sFile, System.IO.Path.Combine( App.MyApplication.DirApplication, "rx")))
                {

                    if (System.IO.Directory.Exists(System.IO.Path.Combine(App.MyApplication.DirApplication, "rx")))
                    {
                        // Earlier extracts for this terminal are deleted before unzipping, so the
                        // later search cannot pick up an older file. The underscores are literal
                        // characters in the pattern.
                        string[] sVecchiFile = System.IO.Directory.GetFiles(System.IO.Path.Combine(App.MyApplication.DirApplication, "rx"), "*" + App.MyApplication.MyParametry.TERMINALE + "_______*.xml");
                        foreach (string fltx in sVecchiFile)
                        {
                            if (System.IO.File.Exists(fltx))
                            {
                                System.IO.File.Delete(fltx);
                            }
                        }
                    }


                    if (System.IO.File.Exists(System.IO.Path.Combine(_rx, sFile)))
                    {
                        Cl_Trasmission.DecomprimiFile(_rx, sFile);
                    }

                    string _mioTerminale = App.MyApplication.MyParametry.TERMINALE;
                    if (App.MyApplication.CyteVan)
                    {
                        // Keeps the second and third characters of the terminal code, for example
                        // "A12B" gives "12". A code shorter than three characters throws, and the
                        // method then returns null.
                        _mioTerminale = App.MyApplication.MyParametry.TERMINALE.Substring(1, 2);
                    }



                    var _files = System.IO.Directory.GetFiles(System.IO.Path.GetDirectoryName(System.IO.Path.Combine(_rx, sFile)), "*" + _mioTerminale+  "_______*.xml");

                    ds = new DataSet();
                    if (_files.Length != 0)
                        ds.ReadXml(_files[0]);

                }
            }
            catch (Exception)
            {
                ds = null;
            }
            return ds;
        }


        private static bool IsInsideFolder(string baseFolder, string fileName)
        {
            // GetFullPath resolves ".." segments, so for base "/data/rx" the name "../x.zip"
            // becomes "/data/x.zip" and fails the prefix test.
            string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, fileName));
            // The trailing separator stops a sibling such as "/data/rx2" from passing as inside
            // "/data/rx".
            string prefix = basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.Ordinal);
        }

        private async Task SetState(int position, StepStatus status)
        {
            // The method has no await, so it returns once the update is queued. The position must
            // index a StepView child of the timeline, otherwise the queued lambda fails on the UI
            // thread.
            Device.BeginInvokeOnMainThread(() => (timelineimport.Children[position] as StepView).Status = status);

        }
    }
}
