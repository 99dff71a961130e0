/*
 * Moves data between the device and an FTP server, with a web-service path used in some cases.
 * Outgoing files in the local tx folder are packed into a numbered archive by Comprimiidati,
 * uploaded by Trasmetti and deleted locally once the server holds a copy of the same size. Ricevi
 * downloads confirmations, update packages and the logo archive into the rx folder or the
 * application folder, and DecomprimiFile unpacks the logo. Every FTP method picks host, user and
 * password from App.MyApplication.MyParametry, and a non-empty customer FTP host replaces all
 * three. The outcome of a transmission is reported through the shared sMessageTrasmission field
 * and the static WillStopEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace FieldCustomer.General {
    /// <summary>
    /// All members are static, so the outcome message and the stop event are shared by every caller
    /// in the process, and every FTP method opens its own connection or works on one the caller
    /// hands in.
    /// </summary>
    public class Cl_Trasmission {
        /// <summary>
        /// Raised with the message string as the sender, not with an originating object, so
        /// subscribers must read the sender as the text to show. It is raised by SettingCloseOrder
        /// and by the finally block of Trasmetti.
        /// </summary>
        public static event EventHandler<EventArgs> WillStopEvent;
        //**************************************************************************
        //Decomprime il file indicato
        public static int DecomprimiFile(string spath, string sfile) {
            // spath - path completo dove agire
            // sfile - eventuale file da decomprimere
            int retval = 0;

            string sdirectory = App.MyApplication.DirApplication;

            C1.C1Zip.C1ZipFile azipfile = new C1.C1Zip.C1ZipFile();
            char[] schar = new char[256];

            try {
                // The archive is opened from spath and every entry is extracted into that same
                // folder, so its content ends up next to the archive. The return value is the
                // entry count, or 0 when opening or extraction throws; in that case the error only
                // goes to the log.
                azipfile.Open(System.IO.Path.Combine(spath, sfile));
                azipfile.Entries.ExtractFolder(spath);
                retval = azipfile.Entries.Count;
            } catch (Exception exp) {
                App.myDB._SalvaLog("Errore apertura file zip ->" + exp.Message);
            }

            // Close runs on both the success path and the failure path, because it sits outside
            // the try.
            azipfile.Close();

            // Cancella il file
            try {
                // The archive is removed whether or not extraction worked, and delete errors are
                // swallowed, so a failed extraction cannot be retried from the same file.
                System.IO.File.Delete(System.IO.Path.Combine(spath, sfile));
            } catch { }

            return retval;
        }

        /// <summary>
        /// Event handler that Trasmetti attaches to the SQL transmission object, so that its stop
        /// notifications are re-raised through this class's own WillStopEvent.
        /// </summary>
        public static void SettingCloseOrder(object Sender, EventArgs evt) {
            // The sender carries the message text; if it is not a string, the shared message
            // becomes null and that null is forwarded.
            sMessageTrasmission = Sender as string;
            if (WillStopEvent != null)
                WillStopEvent(sMessageTrasmission, new EventArgs());
        }

        /// <summary>
        /// Queries stock availability for a list of articles through the web service and stores the
        /// answer through App.myDB. The meaning of the returned text depends on solo_ord, as traced
        /// at the two return points below.
        /// </summary>
        public static string Verifica_Giacenze(List<Models.TableArticoli> listart, bool solo_ord) {
            // A null list becomes an empty one, so the database helpers below never receive null.
            if (listart == null) listart = new List<Models.TableArticoli>();

            int iq_disponibile = 0;

            ApiServizio.clsApiServizio api = new ApiServizio.clsApiServizio();
            // GetArtFor_Disp builds the request from the list and takes it by ref. The same list
            // is then passed to Setting_Art_Disp, so the availability answer is written onto those
            // items.
            ProductListRequest dati = App.myDB.GetArtFor_Disp(ref listart, solo_ord);

            // The request is always sent for the agent's warehouse, whatever warehouse the
            // database helper may have set.
            dati.magCode = App.MyApplication.MyParametry.MagazzinoAgente;

            // With an empty product list no web call is made and the counter stays 0.
            if (dati.productList.Count() > 0) {
                List<ProductListResponse> pr_list = api.InvokeWebService_ListDispo2(dati);
            
                // A null or empty response leaves the counter at 0, as if no article were
                // affected.
                if (pr_list != null && pr_list.Count > 0)
                    iq_disponibile = App.myDB.Setting_Art_Disp(pr_list, ref listart, solo_ord);
            }

            // When solo_ord is false, the value from Setting_Art_Disp is discarded. The result is
            // the number returned by f_quanti_ordBloccati as text, for example "3", or "0".
            if (!solo_ord) {
                iq_disponibile = App.myDB.f_quanti_ordBloccati();
                return iq_disponibile.ToString();
            }
            
            // Only with solo_ord: the result is "X" when Setting_Art_Disp returned a positive
            // value, otherwise an empty string.
            if (iq_disponibile > 0) return "X"; else return "";

        }

        /// <summary>
        /// Connects and logs in on a connection owned by the caller, then moves into the configured
        /// subdirectory and, when foto is true, into its foto folder. It returns false with a
        /// message on failure and leaves closing the connection to the caller.
        /// </summary>
        public static bool Riconnetti(ref string msg, bool wifi, ref Rebex.Net.Ftp ftp_conn, bool foto) {
            string shost;
            string suser;
            string spassword;

            // In wifi mode the wifi host replaces the normal host. The user and password stay the
            // normal FTP ones.
            shost = wifi ? App.MyApplication.MyParametry.Host_wifi : App.MyApplication.MyParametry.HOST_FTP;
            suser = App.MyApplication.MyParametry.USER_FTP;
            spassword = App.MyApplication.MyParametry.PASSWORD_FTP;


            msg = "";

            // A non-empty customer FTP host wins over both the wifi and the normal host, and its
            // user and password are used with it.
            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }

            // If any one of the three values is empty, nothing is attempted.
            if (shost == "" || suser == "" || spassword == "") {
                msg = "Parametri ftp non validi";
                return false;
            }

            // An existing connection object is reused and a new one is created only for null. The
            // created object is handed back through ref, so the caller owns it and must dispose
            // it.
            if (ftp_conn == null)
                ftp_conn = new Rebex.Net.Ftp();
            // A connect failure always gives the fixed text "Host ftp errato". A later failure in
            // login or directory change gives the exception's own message.
            try { ftp_conn.Connect(shost); } catch (Exception) { msg = "Host ftp errato"; return false; }
            try {
                ftp_conn.Login(suser, spassword);
                if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP != "") {
                    ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                }
                if (foto) {
                    // foto is entered relative to the current directory, which is the configured
                    // subdirectory when one is set.
                    ftp_conn.ChangeDirectory("foto");
                }
                return true;
            } catch (Exception exp) {
                msg = exp.Message;
                return false;
            }
        }
        //Comprime i dati da trasmettere
        public static string Comprimiidati(string spath, string sfile, string sestensione) {
            // spath - path completo dove agire
            // sfile - file compresso da generare
            if (!System.IO.Directory.Exists((spath))) {
                // The folder is created first, because the archive is written into this same
                // folder.
                System.IO.Directory.CreateDirectory((spath));
            }

            try {
                C1.C1Zip.C1ZipFile azipfile;
                azipfile = new C1.C1Zip.C1ZipFile();

                // The archive is created inside spath, the folder whose files it collects. Its
                // name carries the transmission counter as extension instead of sestensione, so it
                // does not match any of the file checks below.
                azipfile.Create(System.IO.Path.Combine(spath, sfile));
                // Aggiunta coda ordini
                try {
                    // Every block follows the same pattern: if the file with extension sestensione
                    // exists, it is added and then deleted from disk. Each block has its own try,
                    // so one failing file does not stop the others. If Add throws, the file is not
                    // deleted and stays for the next run.
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "ordini." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "ordini." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "ordini." + sestensione));
                    }
                } catch { }

                // Aggiunta AGETORD
                try {
                    // The same add-then-delete pattern applies to every file name that follows.
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "agetord." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "agetord." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "agetord." + sestensione));
                    }
                } catch { }
                // Aggiunta AGE-NOTE
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "AGE-NOTE." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "AGE-NOTE." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "AGE-NOTE." + sestensione));
                    }
                } catch { }

                // Aggiunta GIRVIS
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "girvis." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "girvis." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "girvis." + sestensione));
                    }
                } catch { }

                // Aggiunta AGEGIRVIS
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "agegirvis." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "agegirvis." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "agegirvis." + sestensione));
                    }
                } catch { }
                // Aggiunta  AGE-INCA
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "AGE-INCA." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "AGE-INCA." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "AGE-INCA." + sestensione));
                    }
                } catch { }
                // Aggiunta  AGE-TORD
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "AGE-TORD." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "AGE-TORD." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "AGE-TORD." + sestensione));
                    }
                } catch { }

                // Aggiunta  AGE-SIAB
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "AGE-SIAB." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "AGE-SIAB." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "AGE-SIAB." + sestensione));
                    }
                } catch { }
                // Aggiunta classificazioni
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "Classificazioni." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "Classificazioni." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "Classificazioni." + sestensione));
                    }
                } catch { }
                // Aggiunta siagiriagenti
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "siagiriagenti." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "siagiriagenti." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "siagiriagenti." + sestensione));
                    }
                } catch { }
                // Aggiunta Postit cliente
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "Postit_cliente." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "Postit_cliente." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "Postit_cliente." + sestensione));
                    }
                } catch { }
                // Aggiunta Messaggi ordine
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "ordmsg." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "ordmsg." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "ordmsg." + sestensione));
                    }
                } catch { }
                // Aggiunta incassi
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "incassi." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "incassi." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "incassi." + sestensione));
                    }
                } catch { }

                // Aggiunta distinte incassi
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "Distinte_Inc." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "Distinte_Inc." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "Distinte_Inc." + sestensione));
                    }
                } catch { }
                // Aggiunta  AGE-INCA
                try {
                    // This name was already handled above. After that block's delete, Exists is
                    // false here unless that delete failed.
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "AGE-INCA." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "AGE-INCA." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "AGE-INCA." + sestensione));
                    }
                } catch { }

                // Aggiunta disinc
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "disinc." + sestensione))) {
                        // disinc is always deleted, but it goes into the archive only when the
                        // upper-cased company setting does not contain a certain name. For that
                        // company the file is dropped without being sent.
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") < 0)
                            azipfile.Entries.Add(System.IO.Path.Combine(spath, "disinc." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "disinc." + sestensione));
                    }
                } catch { }

                // Aggiunta distributori
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "anavar." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "anavar." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "anavar." + sestensione));
                    }
                } catch (Exception exp) { string s = exp.Message; }

                // Aggiunta versione
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "versione." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "versione." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "versione." + sestensione));
                    }
                } catch (Exception exp) { string s = exp.Message; }

                // Aggiunta STORICO
                try {
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "visite." + sestensione))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "visite." + sestensione));
                        System.IO.File.Delete(System.IO.Path.Combine(spath, "visite." + sestensione));
                    }
                } catch (Exception exp) { string s = exp.Message; }

                // Errors while closing are ignored, so the method can return the name even when
                // the archive was not finalised. Trasmetti therefore checks afterwards that the
                // file exists.
                try { azipfile.Close(); } catch { }

                // Only the bare file name is returned, not the full path. null is returned only
                // when Create, or another step outside the per-file tries, throws.
                return sfile;
            } catch (Exception exo) {
                string s = exo.Message;
                return null;
            }

        }
        /// <summary>
        /// Builds a zip archive that holds only the exported database script from spath, using the
        /// same library as Comprimiidati. It returns the archive name, or null when creating the
        /// archive fails.
        /// </summary>
        public static string Comprimi_DB(string spath, string sfile) {
            // spath - path completo dove agire
            // sfile - file compresso da generare
            if (!System.IO.Directory.Exists((spath))) {
                System.IO.Directory.CreateDirectory((spath));
            }

            try {
                // A leftover archive with the same name is removed first, so Create always starts
                // from an empty file.
                if (System.IO.File.Exists(System.IO.Path.Combine(spath, sfile)))
                    System.IO.File.Delete(System.IO.Path.Combine(spath, sfile));

                C1.C1Zip.C1ZipFile azipfile;
                azipfile = new C1.C1Zip.C1ZipFile();

                azipfile.Create(System.IO.Path.Combine(spath, sfile));
                // Aggiunta database
                try {
                    // Unlike Comprimiidati, the script stays on disk after it is added. If the
                    // script is missing, an empty archive is still produced and its name returned.
                    if (System.IO.File.Exists(System.IO.Path.Combine(spath, "LanlenorFieldDb.sql"))) {
                        azipfile.Entries.Add(System.IO.Path.Combine(spath, "LanlenorFieldDb.sql"));
                    }
                } catch { }

                // Close errors are ignored here in the same way as in Comprimiidati.
                try { azipfile.Close(); } catch { }

                return sfile;
            } catch (Exception exo) {
                string s = exo.Message;
                return null;
            }

        }

        //Rotutine per validare il certificato
        private static void Ftp_ValidatingCertificate(object sender, System.EventArgs e) {
        }

        //Verifica se è collegato a internet
        public static bool Verifica_Internet_Aggiornamento() {

            bool flag = false;
            Rebex.Net.Ftp ftp_conn = null;

            // Whenever a web-server address is configured, the method returns false without
            // touching FTP.
            if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER != "") {
                return false;
            }

            try {
                string shost = App.MyApplication.MyParametry.HOST_FTP;
                string suser = App.MyApplication.MyParametry.USER_FTP;
                string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

                // The customer FTP host and its credentials replace the normal ones when that host
                // is set.
                if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                    shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                    suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                    spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
                }
                try {
                    // Inizializza oggetto FTP
                    ftp_conn = new Rebex.Net.Ftp();

                    // Si connette all'host specificatp
                    ftp_conn.Connect(shost);

                    // Facciamo il login all'host
                    ftp_conn.Login(suser, spassword);

                    // Se necesario cambiamo sotto directory 
                    if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP != "") {
                        ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                    }

                    // The file looked for is "sede" plus the terminal code plus ".000"; for
                    // example, terminal "12" gives "sede12.000".
                    string sfilename = "sede" + App.MyApplication.MyParametry.TERMINALE + ".000";

                    // Se attivo gestione rxftp
                    if (App.MyApplication.MyParametry.RXTXFTP)
                        ftp_conn.ChangeDirectory("tx");
                    // Cerca il file
                    if (!ftp_conn.FileExists(sfilename)) {
                        // flag becomes true only when connect, login and every directory change
                        // succeed and this file is absent on the server. Any exception leaves it
                        // false, because the inner catch swallows it.
                        flag = true;
                    }
                } catch { }

            } finally {
                // The finally block disconnects and disposes the connection on every path,
                // including exceptions.
                if (ftp_conn != null) {
                    if (ftp_conn.IsConnected)
                        ftp_conn.Disconnect();
                    ftp_conn.Dispose();
                    ftp_conn = null;
                }
            }
            return flag;
        }

        public static bool Verifica_Se_Da_Ricevere() {
            // With a web-server address configured, the method answers true at once and does no
            // FTP check.
            bool flag = App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER != "";
            if (flag == true)
                return true;

            string sdirectory = App.MyApplication.DirApplication;

            string shost = App.MyApplication.MyParametry.HOST_FTP;
            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }

            // This line is reached only with flag already false, so the assignment does not change
            // the result.
            if (shost == "" && suser == "" && spassword == "") flag = false;

            string destFileName;

            // In customer mode the package is "txcustomer.<terminal>"; otherwise it is
            // "sede<terminal>.000". Ricevi uses the same rule.
            if (App.MyApplication.Gestione_Customer) {
                destFileName = "txcustomer." + App.MyApplication.MyParametry.TERMINALE;
            }
            else
                destFileName = "sede" + App.MyApplication.MyParametry.TERMINALE + ".000";

            string destfilename = System.IO.Path.Combine(sdirectory, "rx", destFileName);

            //Gestisce la connessione ftp
            Rebex.Net.Ftp ftp_conn;
            ftp_conn = new Rebex.Net.Ftp();

            try {
                // Si connette all'host specificatp
                ftp_conn.Connect(shost);

                // Facciamo il login all'host
                ftp_conn.Login(suser, spassword);

                // Se necesario cambiamo sotto directory
                if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP != "") {
                    ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                }
                // Sei è attiva la gestione tx / rx verifica sotto directory TX
                if (App.MyApplication.MyParametry.RXTXFTP)
                    ftp_conn.ChangeDirectory("tx");
                // Vede se esiste la struttura del file 
                if (ftp_conn.FileExists(destFileName) && ftp_conn.GetFileDateTime(destFileName) > App.MyApplication.MyParametry.Data_Aggiornamento) {
                    // Only a server file that is newer than the stored Data_Aggiornamento counts.
                    // An existing but older file leaves false, and so does any FTP exception.
                    flag = true;
                }
            } catch (Exception) { flag = false; }

            return flag;

        }
        //Download dal server
        public static bool Ricevi(ref string msg, bool wifi, ref bool ricevute_conferme, ref bool ricevuti_agg, bool ricevi_log, bool Solo_Conferme) {
            // Both out flags are cleared first, so an early return reports that nothing was
            // received.
            ricevute_conferme = false;
            ricevuti_agg = false;

            msg = "";

            // The incoming value is overwritten, so the logo download below runs on every call
            // that reaches it.
            ricevi_log = true; // sempre attivo

            string shost = App.MyApplication.MyParametry.HOST_FTP;
            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;
            string sdirectory_ftp = App.MyApplication.MyParametry.SOTTODIRECTORY_FTP;

            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }
            // Here the wifi host is applied after the customer override, so in wifi mode it wins
            // over the customer host while the customer credentials are kept. Trasmetti applies
            // the two in the opposite order.
            if (wifi)
                shost = App.MyApplication.MyParametry.Host_wifi;

            // If any one of host, user or password is empty, the call stops before the network is
            // touched.
            if (shost == "" || suser == "" || spassword == "") {
                msg = "Parametri ftp non validi";
                return false;
            }

            string sdirectory = App.MyApplication.DirApplication;

            // verifica sottodirectory rx
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(sdirectory, "rx"))) {
                // The rx folder is created because every download below writes into it.
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sdirectory, "rx"));
            }
            string destFileNameZ = "siaordini_z." + App.MyApplication.MyParametry.TERMINALE;
            string destfilenameZ = System.IO.Path.Combine(sdirectory, "rx", "siaordini_z." + App.MyApplication.MyParametry.TERMINALE);

            // The old local confirmation file is removed before the download, so a file present
            // after the call came from this call.
            if (System.IO.File.Exists(destfilenameZ))
                System.IO.File.Delete(destfilenameZ);

            //Gestisce la connessione ftp
            Rebex.Net.Ftp ftp_conn;
            ftp_conn = new Rebex.Net.Ftp();

            try {

                // A connect failure returns at once, and the outer finally still disposes the
                // connection.
                try { ftp_conn.Connect(shost); } catch (Exception) { msg = "Host ftp errato"; return false; }

                try {

                    // Facciamo il login all'host
                    ftp_conn.Login(suser, spassword);

                    // Se necesario cambiamo sotto directory
                    if (sdirectory_ftp != "") {
                        ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                    }

                    // Ricezione zippato
                    destFileNameZ = "siaordini_z." + App.MyApplication.MyParametry.TERMINALE;
                    destfilenameZ = System.IO.Path.Combine(sdirectory, "rx", "siaordini_z." + App.MyApplication.MyParametry.TERMINALE);
                    // Confirmations are read from the configured subdirectory, before any move
                    // into tx. They are not deleted on the server.
                    if (ftp_conn.FileExists(destFileNameZ)) {
                        ftp_conn.GetFile(destFileNameZ, destfilenameZ);
                        ricevute_conferme = true;
                    }

                    // With Solo_Conferme set, the marker file and the update package are skipped,
                    // and only confirmations and the logo are fetched.
                    if (Solo_Conferme == false) {
                        // Garantisce ricezione Aggiornamento

                        if (Solo_Conferme == false) {
                            //Garantisce il ricevimento dei file in ogni caso
                            System.IO.StreamWriter srecord = new System.IO.StreamWriter(System.IO.Path.Combine(sdirectory, "tx", "ricev_." + App.MyApplication.MyParametry.TERMINALE), false);
                            // An overwritten marker file "ricev_.<terminal>" with the current time
                            // is written into the local tx folder. The tx folder is not created
                            // here; if it is missing, the writer throws and the call returns false
                            // with that message.
                            srecord.WriteLine(DateTime.Now.ToString("ddMMyyyy HH:mm:ss"));
                            srecord.Close();
                        }
                        // Ricezione aggiornamento
                        if (App.MyApplication.Gestione_Customer) {
                            destFileNameZ = "txcustomer." + App.MyApplication.MyParametry.TERMINALE;
                        } else {
                            destFileNameZ = "sede" + App.MyApplication.MyParametry.TERMINALE + ".000";
                        }
                        // Contiene path del file zippato
                        destfilenameZ = System.IO.Path.Combine(sdirectory, "rx", destFileNameZ);

                        // Se attivo gestione rxftp
                        if (App.MyApplication.MyParametry.RXTXFTP)
                            ftp_conn.ChangeDirectory("tx");
                        // Verifica se file aggiornamento esiste e se ha data piu recente dell'ultimo aggiornamento
                        if (ftp_conn.FileExists(destFileNameZ) && ftp_conn.GetFileDateTime(destFileNameZ) > App.MyApplication.MyParametry.Data_Aggiornamento) {
                            // The package is downloaded only when the server copy is newer than
                            // Data_Aggiornamento, the same rule as in Verifica_Se_Da_Ricevere.
                            ftp_conn.GetFile(destFileNameZ, destfilenameZ);
                            ricevuti_agg = true;
                            // Outside customer mode, the server copy is removed after the
                            // download, so the next check no longer finds it.
                            if (!App.MyApplication.Gestione_Customer) // Gestione Customer non deve cancellare il file
                                                                      // Cancella il file lato host se necessario                                    
                                ftp_conn.DeleteFile(destFileNameZ);

                            // ricevi anche ordini reso da webapp
                            destFileNameZ = "listapptx." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio;
                            // The extra list file named after Cliente_Codice_Fittizio is checked
                            // only when an update was downloaded, and it is looked for in the same
                            // server directory.
                            destfilenameZ = System.IO.Path.Combine(sdirectory, "rx", destFileNameZ);
                            if (ftp_conn.FileExists(destFileNameZ)) {
                                ftp_conn.GetFile(destFileNameZ, destfilenameZ);
                                ricevuti_agg = true;                                             
                            }

                        }
                    }

                    if (ricevi_log) {
                        // With the tx/rx layout the connection sits in tx at this point, so it
                        // moves up to look for the logo in the configured directory.
                        if (App.MyApplication.MyParametry.RXTXFTP)
                            ftp_conn.ChangeDirectory("..");

                        destFileNameZ = "logo_azienda.zip";
                        // The logo archive goes to the root of the application folder, not into
                        // rx. DecomprimiFile then extracts it there and deletes the archive.
                        destfilenameZ = System.IO.Path.Combine(sdirectory, "logo_azienda.zip");
                        if (ftp_conn.FileExists(destFileNameZ)) {
                            ftp_conn.GetFile(destFileNameZ, destfilenameZ);
                            DecomprimiFile(sdirectory, @"logo_azienda.zip");
                        }
                    }

                    // true means the session worked, not that anything arrived; callers read
                    // ricevute_conferme and ricevuti_agg to tell.
                    return true;
                } catch (Exception exp) {
                    // Any failure after connect, including login and local file errors, returns
                    // false with the exception text.
                    msg = exp.Message;

                    return false;
                }
            } finally {
                // The connection is disconnected and disposed on every exit, including the early
                // connect-failure return.
                if (ftp_conn != null) {
                    if (ftp_conn.IsConnected)
                        ftp_conn.Disconnect();
                    ftp_conn.Dispose();
                    ftp_conn = null;
                }
            }
        }

        public static bool RiceviConfigurazioneApp_Customer(bool wifi, ref string msg) {

            // Only the base FTP parameters are used here, with no customer override. The host is
            // trimmed, but the wifi host that may replace it is not.
            string shost = App.MyApplication.MyParametry.HOST_FTP.Trim();
            msg = "";

            if (wifi)
                shost = App.MyApplication.MyParametry.Host_wifi;
            // The call is refused only when host, user and password are all empty; a single
            // missing value still leads to a connection attempt.
            if (shost == "" && App.MyApplication.MyParametry.USER_FTP == "" && App.MyApplication.MyParametry.PASSWORD_FTP == "") {
                msg = "Parametri ftp non specificati";
                return false;
            }

            string sdirectory = App.MyApplication.DirApplication;

            // verifica sottodirectory rx
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(sdirectory, "rx"))) {

                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sdirectory, "rx"));

            }

            // A null fictitious customer code becomes "", a non-null one is trimmed, and the
            // normalised value is written back into the shared parameters.
            App.MyApplication.MyParametry.Cliente_Codice_Fittizio = App.MyApplication.MyParametry.Cliente_Codice_Fittizio == null ? "" : App.MyApplication.MyParametry.Cliente_Codice_Fittizio.Trim();

            // For example, the code "C01" makes the method look for "appcustomer_C01.000".
            string destFileNameZ = "appcustomer_" + App.MyApplication.MyParametry.Cliente_Codice_Fittizio + ".000";
            string destfilenameZ = System.IO.Path.Combine(sdirectory, "rx", "appcustomer_" + App.MyApplication.MyParametry.Cliente_Codice_Fittizio + ".000");

            // Any previous local copy is deleted, so after the call the file exists only if it was
            // downloaded this time.
            if (System.IO.File.Exists(destfilenameZ))
                System.IO.File.Delete(destfilenameZ);

            //Gestisce la connessione ftp
            Rebex.Net.Ftp ftp_conn;
            ftp_conn = new Rebex.Net.Ftp();


            try {
                // Si connette all'host specificatp
                try { ftp_conn.Connect(shost); } catch (Exception) { msg = "Impossibile connettersi al server"; return false; }


                try {

                    // Facciamo il login all'host
                    ftp_conn.Login(App.MyApplication.MyParametry.USER_FTP.Trim(), App.MyApplication.MyParametry.PASSWORD_FTP.Trim());

                    // Se necesario cambiamo sotto directory
                    if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP.Trim() != "") {
                        ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP.Trim());
                    }

                    // Ricezione aggiornamento
                    if (ftp_conn.FileExists(destFileNameZ)) {
                        // The progress message is set before the date check. It stays set even
                        // when the server copy is not newer and nothing is downloaded.
                        msg = "ricezione configurazione in corso....";
                        if (ftp_conn.GetFileDateTime(destFileNameZ) > App.MyApplication.MyParametry.Data_Aggiornamento) {
                            ftp_conn.GetFile(destFileNameZ, destfilenameZ);
                        }
                    } else msg = "Configurazione non trovata";

                    // The result is true whenever login succeeds, also when the configuration is
                    // missing or older. Callers must look at msg or at the local file to tell.
                    return true;
                } catch (Exception) { msg = "Impossibile connettersi al server"; return false; }

            } finally {
                // The finally block always disconnects and disposes the connection.
                if (ftp_conn != null) {
                    if (ftp_conn.IsConnected)
                        ftp_conn.Disconnect();
                    ftp_conn.Dispose();
                    ftp_conn = null;
                }
            }
        }

        //Verifica se ci sono file da trasmettere
        public static bool Verifica_Trasmissione() {
            // true means nothing is waiting to be sent.
            bool flag = true;
            string sdirectory = App.MyApplication.DirApplication;

            if (!System.IO.Directory.Exists(System.IO.Path.Combine(sdirectory, "tx"))) {
                // A missing tx folder counts as nothing pending.
                return true;
            }

            string[] sfiles;
            sfiles = System.IO.Directory.GetFiles(System.IO.Path.Combine(sdirectory, "tx"), "age*.*");
            // The loop returns false on the first file whose name starts with "age", so a single
            // match is enough; with no match the result stays true.
            for (int i = 0; i < sfiles.Length; i++) {
                string sfilename = sfiles[i];
                return false;
            }
            return flag;
        }
        //Trasmette il database
        private static void f_trasmetti_DB(string documents) {

            // Uploads the exported database script as a zip named after the terminal. Every error
            // is swallowed, so the caller gets no result.
            string shost = App.MyApplication.MyParametry.HOST_FTP;
            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

            // The early exit tests only the base parameters and needs all three to be empty. It
            // runs before the customer override is applied.
            if (shost == "" && App.MyApplication.MyParametry.USER_FTP == "" && App.MyApplication.MyParametry.PASSWORD_FTP == "") return;

            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }

            //Gestisce la connessione ftp
            Rebex.Net.Ftp ftp_conn;
            ftp_conn = new Rebex.Net.Ftp();
            try {
                // Si connette all'host specificato
                ftp_conn.Connect(shost);

                // Facciamo il login all'host
                ftp_conn.Login(suser, spassword);

                // Se necesario cambiamo sotto directory
                if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP != "") {
                    ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                }

                // Trasmette il DB esportato
                if (System.IO.File.Exists(System.IO.Path.Combine(documents, "LanlenorFieldDb.sql"))) {
                    // The script is zipped into the application folder, uploaded under the same
                    // name to the configured directory (not into tx or rx), and the local zip is
                    // deleted. The script itself stays.
                    Comprimi_DB(documents, "LanlenorField2_" + App.MyApplication.MyParametry.TERMINALE + ".zip");
                    ftp_conn.PutFile(System.IO.Path.Combine(documents, "LanlenorField2_" + App.MyApplication.MyParametry.TERMINALE + ".zip"),
                                    "LanlenorField2_" + App.MyApplication.MyParametry.TERMINALE + ".zip");
                    System.IO.File.Delete(System.IO.Path.Combine(documents, "LanlenorField2_" + App.MyApplication.MyParametry.TERMINALE + ".zip"));
                }

                // Chiude la connessione
                ftp_conn.Disconnect();
                // The connection is released only on the success path, because the catch does
                // nothing.
                ftp_conn.Dispose();
                ftp_conn = null;
            } catch (Exception) { }


        }
        //Verifica se è preparato l'aggiornamento
        public static bool Verifica_Preparato_Aggiornamento() {
            // Starts as true and drops to false when the update package is missing or any FTP step
            // throws.
            bool flag = true;

            string shost = App.MyApplication.MyParametry.HOST_FTP;
            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }

            //Gestisce la connessione ftp
            Rebex.Net.Ftp ftp_conn = new Rebex.Net.Ftp();

            try {
                // Si connette all'host specificato
                ftp_conn.Connect(shost);

                // Facciamo il login all'host
                ftp_conn.Login(suser, spassword);

                // Se necesario cambiamo sotto directory
                if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP != "") {
                    ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                }

                // Se attivo gestione rxftp
                if (App.MyApplication.MyParametry.RXTXFTP)
                    ftp_conn.ChangeDirectory("tx");
                // Vede se esiste la struttura del file file
                if (!ftp_conn.FileExists("sede" + App.MyApplication.MyParametry.TERMINALE + ".000")) {
                    // Only the "sede<terminal>.000" name is checked, even in customer mode, and
                    // the file date is not compared.
                    flag = false;
                }
            } catch (Exception) { flag = false; }

            return flag;
        }

        /// <summary>
        /// Tests whether the FTP host accepts a connection and writes the outcome into the shared
        /// message. Callers can read that message after a false result.
        /// </summary>
        public static bool Test_Trasm() {

            string shost = App.MyApplication.MyParametry.HOST_FTP;
            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

            // The error text is set first and cleared only after a successful connect, so every
            // false result leaves it in place.
            sMessageTrasmission = "Errore di connessione";

            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }

            if (shost == "" || suser == "" || spassword == "") {
                // An empty host, user or password returns false without trying the network.
                return false;
            }

            //Gestisce la connessione ftp
            Rebex.Net.Ftp ftp_conn;
            ftp_conn = new Rebex.Net.Ftp();

            // Only the connection is tried, with no login, so wrong credentials still give true.
            try { ftp_conn.Connect(shost); ftp_conn.Disconnect(); sMessageTrasmission = ""; } catch (Exception) { return false; }

            return true;
        }
        /// <summary>
        /// Sends all pending data, or a single order when snumeroord is set. The steps run in
        /// order: database upload, order and version export into tx, compression, upload of every
        /// pending archive, and then a result notification or the web-service transmission.
        /// </summary>
        public static bool Trasmetti(ref string msg, bool wifi, bool solo_ordini, bool invia_DB, bool solo_incassi, bool invia_incassi, string snumeroord) {

            string tran_prog = "";

            msg = "";

            string shost = App.MyApplication.MyParametry.HOST_FTP;
            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

            // This value is overwritten before any event fires, by Test_Trasm, by msg or by the
            // SQL transmission.
            sMessageTrasmission = "Errore";

            // The connection test runs only when snumeroord is exactly "" and wifi is off; null
            // skips it. A failed test returns false with msg empty and without raising
            // WillStopEvent.
            if (snumeroord == "" && !wifi && Test_Trasm() == false) return false;

            if (wifi)
                shost = App.MyApplication.MyParametry.Host_wifi;

            // The customer host is applied after the wifi host, so it wins over wifi here, unlike
            // in Ricevi.
            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }

            // This early exit, and the compression exits below, happen before the try, so the
            // finally block and its event are skipped.
            if (shost == "" || suser == "" || spassword == "") {
                msg = "Parametri ftp non validi";
                return false;
            }

            // The next transmission number is padded to at least three digits: 7 becomes "007",
            // and 1234 stays "1234".
            tran_prog = Convert.ToString(App.myDB.Prossimo_Prog_Tra());

            for (; tran_prog.Length < 3;) {
                tran_prog = "0" + tran_prog;
            }

            string sdirectory = App.MyApplication.DirApplication;


            // Invia DB se richiesto
            bool bsend_db = true;

            // bsend_db is fixed to true, so the database script is uploaded on every call, over
            // its own connection, before the export.
            if (bsend_db)
                f_trasmetti_DB(sdirectory);

            // New orders are exported into tx only when no web-server address is set.
            if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "") {
                // Esporta i nuovi ordini
                Cl_Export.Esporta_Ordini(System.IO.Path.Combine(sdirectory, "tx"), snumeroord);
            }

            // Esporta la versione
            Cl_Export.Esporta_Versione(System.IO.Path.Combine(sdirectory, "tx"));

            // Codice cliente usato come estensione dei file
            string scustomer_code = App.MyApplication.MyParametry.Cliente_Codice_Fittizio;

            // For example, terminal "12", customer code "C01" and number "007" give the archive
            // "rxappcust_12_C01.007".
            string destFileNameZ = "rxappcust_" + App.MyApplication.MyParametry.TERMINALE + "_" + scustomer_code;
            //  Zippa i file
            if (Comprimiidati(System.IO.Path.Combine(sdirectory, "tx"), destFileNameZ + "." + tran_prog, scustomer_code) == null) {
                msg = "Errore nella compressione della trasmissione";
                return false;
            }

            // An archive that Comprimiidati reported but that does not exist stops the
            // transmission.
            if (System.IO.File.Exists(System.IO.Path.Combine(sdirectory, "tx", destFileNameZ + "." + tran_prog)) == false) {
                msg = "Errore nella compressione files";
                return false;
            }

            if (System.IO.File.Exists(System.IO.Path.Combine(sdirectory, "tx", destFileNameZ + "." + tran_prog)) == false) {
                msg = "Errore preparazione file da trasmettere ";
                return false;
            }


            //Gestisce la connessione ftp
            Rebex.Net.Ftp ftp_conn = new Rebex.Net.Ftp();

            try {
                try {
                    ftp_conn.Connect(shost);
                } catch (Exception) {
                    msg = "Errore di connessione all'host";
                    // For a single order, the archive built in this call is deleted when the host
                    // cannot be reached. In a full transmission it stays in tx and is sent by the
                    // next call's loop.
                    if (snumeroord != null && snumeroord != "") // Se trasmissione singolo ordine verifica se esiste il file
                        if (System.IO.File.Exists(System.IO.Path.Combine(sdirectory, "tx", destFileNameZ + "." + tran_prog)))
                            System.IO.File.Delete(System.IO.Path.Combine(sdirectory, "tx", destFileNameZ + "." + tran_prog));
                    return false;
                }

                try {
                    // Facciamo il login all'host
                    ftp_conn.Login(suser, spassword);

                    // Se necesario cambiamo sotto directory
                    if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP != "") {
                        ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                    }

                    // Se attivo gestione rxftp
                    if (App.MyApplication.MyParametry.RXTXFTP)
                        ftp_conn.ChangeDirectory("rx");

                    // Creo il file UPLOAD solo se non esiste
                    string sfile_upload = System.IO.Path.Combine(sdirectory, "tx", "UPLOAD." + scustomer_code);
                    // An empty UPLOAD marker named after the customer code is created locally if
                    // missing. It is uploaded before the archives and deleted from the server
                    // after them; the local copy is kept.
                    if (System.IO.File.Exists(sfile_upload) == false) {
                        System.IO.StreamWriter sw = new System.IO.StreamWriter(sfile_upload, false);
                        sw.Close();
                    }

                    if (System.IO.File.Exists(sfile_upload))
                        ftp_conn.PutFile(sfile_upload, "UPLOAD." + scustomer_code);

                    // Questa parte serve per evitare che abilitando il rx/tx 
                    // quando ritrasmette gli ordini cancella i file trasmessi
                    // ora controllo se file non è stato trasmesso
                    int iprog = 1;
                    // Every archive with this base name is sent, not only the new one. Archives
                    // left by earlier failed calls, for example ".006" next to ".007", go out in
                    // the same session.
                    foreach (var sfile in System.IO.Directory.GetFiles(System.IO.Path.Combine(sdirectory, "tx"), destFileNameZ + ".*")) {
                        var finfo = new System.IO.FileInfo(sfile);
                        string sdestFileNameZ = finfo.Name;
                        long length = finfo.Length;

                        // Modificato nome file se validato da terminale
                        if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.ValidaDaTerminale)
                            sdestFileNameZ = "txt_agente_" + scustomer_code + "_" + (Convert.ToInt32(tran_prog) + iprog).ToString().PadLeft(3, '0') + "." + App.MyApplication.MyParametryCustomer.TERMINALE;

                        // With ValidaDaTerminale, the server name becomes
                        // "txt_agente_<code>_<number>.<customer terminal>", where the number is
                        // tran_prog plus iprog. With "007", the first file gets "008" and the
                        // second "009".
                        ftp_conn.PutFile(sfile, sdestFileNameZ);

                        // When the upper-cased company setting contains a certain name, a second
                        // copy goes into an rx subfolder of the current directory, and the
                        // connection then moves back up.
                        if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0) {
                            ftp_conn.ChangeDirectory("rx");
                            ftp_conn.PutFile(sfile, sdestFileNameZ);
                            ftp_conn.ChangeDirectory("..");
                        }

                        // The local archive is deleted only when the server reports the same size.
                        // Otherwise it stays and is sent again next time.
                        if (ftp_conn.GetFileLength(sdestFileNameZ) == length)
                            System.IO.File.Delete((sfile));

                        iprog++;
                    }
                    // The marker is removed from the server only after every archive has been
                    // handled.
                    ftp_conn.DeleteFile("UPLOAD." + scustomer_code);

                    // Storicizza l'ordine se trasmissione singolo ordine
                    if (snumeroord != null && snumeroord != "" && App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "" && msg == "")
                        Cl_Export.Storicizza_Ordine(snumeroord);
                    // Before this return, a single order is moved to history only when no
                    // web-server address is set and msg is still empty.
                    return true;
                } catch (Exception exp) {
                    // Any failure during login or upload removes the single-order archive built in
                    // this call and returns the exception text.
                    if (snumeroord != null && snumeroord != "") // Se trasmissione singolo ordine verifica se esiste il file
                        if (System.IO.File.Exists(System.IO.Path.Combine(sdirectory, "tx", destFileNameZ + "." + tran_prog)))
                            System.IO.File.Delete(System.IO.Path.Combine(sdirectory, "tx", destFileNameZ + "." + tran_prog));


                    msg = exp.Message;
                    return false;
                }

            } finally {
                // The finally block releases the connection on every exit from the try, including
                // the connect-failure return.
                if (ftp_conn != null) {

                    if (ftp_conn.IsConnected)
                        ftp_conn.Disconnect();
                    ftp_conn.Dispose();
                    ftp_conn = null;


                }

                // This also runs after returns that happened inside the try. With a web-server
                // address and snumeroord not "" (null also passes), the data goes through the web
                // service; otherwise the current msg is sent through WillStopEvent.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER != "" && snumeroord != "") {
                    try {
                        // The platform-specific service registered for this interface decides
                        // whether the web server can be reached.
                        if (DependencyService.Get<General.IVerifica_Internet_Web_Service>().Verifica_Internet_Web_Service(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER)) {
                            // aggiornamento via webapi

                            using (Cl_TrasmissioneSQL Trasmissione = new Cl_TrasmissioneSQL()) {
                                // The SQL transmission's stop notifications are routed through
                                // SettingCloseOrder, so listeners on this class's WillStopEvent
                                // receive them.
                                Trasmissione.WillStopEvent += new EventHandler<EventArgs>(SettingCloseOrder);

                                // snumeroord is converted to an integer. If the conversion throws,
                                // the catch below swallows it and no event is raised.
                                Trasmissione.Trasmetti(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER, App.MyApplication.MyParametry.TERMINALE,
                                         App.MyApplication.MyParametry.Data_Aggiornamento, "1.0", App.MyApplication.MyParametry.Inizializzato == false,
                                         App.MyApplication.s_datafiltro, true, true, Convert.ToInt32(snumeroord), App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
                            }
                        } else {// errore internet 

                            // When the web server cannot be reached, a fixed connection-error text
                            // is published.
                            sMessageTrasmission = "Errore di connessione al server";
                            if (WillStopEvent != null)
                                WillStopEvent(sMessageTrasmission, new EventArgs());

                        }
                    } catch { }
                } else {
                    // In the pure FTP path the event carries msg, which is empty on success and
                    // holds the error text on failure.
                    sMessageTrasmission = msg;
                    if (WillStopEvent != null)
                        WillStopEvent(sMessageTrasmission, new EventArgs());
                }

            }
        }

        /// <summary>
        /// Shared outcome text, written by Test_Trasm, Trasmetti and SettingCloseOrder and passed
        /// as the sender of WillStopEvent.
        /// </summary>
        public static string sMessageTrasmission = "";

        /// <summary>
        /// Connects and logs in only, with no directory change. It works on the caller's
        /// connection, which the caller keeps and must close.
        /// </summary>
        public static bool Riconnetti(ref string msg, bool wifi, ref Rebex.Net.Ftp ftp_conn) {
            string shost = App.MyApplication.MyParametry.HOST_FTP;
            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

            if (wifi)
                shost = App.MyApplication.MyParametry.Host_wifi;

            msg = "";
            // The customer host overrides the wifi host, as in Trasmetti.
            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }


            // In wifi mode, the call is refused when the wifi host, user and password are all
            // empty.
            if (wifi && App.MyApplication.MyParametry.Host_wifi == "" && suser == "" && spassword == "") {
                msg = "Parametri ftp non validi";
                return false;
            }
            // Any single empty value also refuses the call.
            if (shost == "" || suser == "" || spassword == "") {
                msg = "Parametri ftp non validi";
                return false;
            }

            // An existing connection is reused; a new one is created only for null and is returned
            // through ref.
            if (ftp_conn == null)
                ftp_conn = new Rebex.Net.Ftp();
            // Login failures return the same fixed "Host ftp errato" text as connect failures.
            try { ftp_conn.Connect(shost); ftp_conn.Login(suser, spassword); return true; } catch (Exception) { msg = "Host ftp errato"; return false; }

        }

        // Riordina le parti del nome del file foto
        private static string f_str_file(string ssfile) {
            // Names of at most 14 characters are returned unchanged.
            string sresult = ssfile;
            if (sresult.Length > 14) {
                // Longer names are rebuilt as characters 0-4, then 9-12, then 7-8, then 5-6, then
                // up to 10 characters from position 13. For example, "abcde11223333.txt" becomes
                // "abcde33332211.txt"; anything past position 22 is dropped.
                sresult = sresult.Substring(0, 5) + sresult.Substring(9, 4) + sresult.Substring(7, 2) + ssfile.Substring(5, 2) + ssfile.Substring(13, Math.Min(10, ssfile.Length - 13));
            }
            return sresult;
        }

        /// <summary>
        /// Downloads the photo list files from the server into the local foto folder under
        /// reordered names and returns those names. An empty list means invalid parameters, and
        /// null means a connection or FTP failure.
        /// </summary>
        public static List<string> SincronizzaCatalogo(ref string msg, bool wifi, ref Rebex.Net.Ftp ftp_conn) {
            List<string> li = new List<string>();

            string shost = App.MyApplication.MyParametry.HOST_FTP;
            // The wifi host is applied first, and a customer host then overrides it.
            if (wifi)
                shost = App.MyApplication.MyParametry.Host_wifi;

            string suser = App.MyApplication.MyParametry.USER_FTP;
            string spassword = App.MyApplication.MyParametry.PASSWORD_FTP;

            if (App.MyApplication.MyParametryCustomer != null && App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione != "") {
                shost = App.MyApplication.MyParametryCustomer.Host_Ftp_Trasmissione;
                suser = App.MyApplication.MyParametryCustomer.User_Ftp_Trasmissione;
                spassword = App.MyApplication.MyParametryCustomer.Password_Ftp_Trasmissione;
            }

            msg = "";

            // In wifi mode, the call stops when the wifi host, user and password are all empty.
            if (wifi && App.MyApplication.MyParametry.Host_wifi == "" && suser == "" && spassword == "") {
                msg = "Parametri ftp non validi";
                return li;
            }

            // Otherwise it stops only when host, user and password are all empty. Both exits
            // return an empty list, not null.
            if (shost == "" && suser == "" && spassword == "") {
                msg = "Parametri ftp non validi";
                return li;
            }

            string sdirectory = App.MyApplication.DirApplication;
            string destFileNameZ = "foto_*." + App.MyApplication.MyParametry.TERMINALE;
            string destfilenameZ = System.IO.Path.Combine(sdirectory, "foto", destFileNameZ);

            string slocal_patch = System.IO.Path.Combine(sdirectory, "foto");

            // A new connection is always created and handed back through ref. On success it is
            // left open for the caller, who owns it.
            ftp_conn = new Rebex.Net.Ftp();

            // A connect failure returns null, unlike the parameter exits above.
            try { ftp_conn.Connect(shost); } catch (Exception) { msg = "Host ftp errato"; return null; }
            try {

                try {

                    ftp_conn.Login(suser, spassword);
                } catch (Rebex.Net.FtpException excs) {
                    // Only FTP errors from the login are caught here; they return null with the
                    // server's message.
                    msg = excs.Message;
                    return null;
                }
                // verifica sottodirectory foto
                if (!System.IO.Directory.Exists(System.IO.Path.Combine(sdirectory, "foto")))
                    System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sdirectory, "foto"));

                string sfileres = "";
                // Se necesario cambiamo sotto directory
                if (App.MyApplication.MyParametry.SOTTODIRECTORY_FTP != "") {
                    ftp_conn.ChangeDirectory(App.MyApplication.MyParametry.SOTTODIRECTORY_FTP);
                }

                // se esiste il formato foto_*.txt aggiorna 
                foreach (var item in ftp_conn.GetItems("Foto_*.txt")) {
                    // Each matching item that is a file is added to the list under the name from
                    // f_str_file and saved locally under that same name, so the list matches the
                    // local files.
                    if (item.IsFile) {
                        li.Add(f_str_file(item.Name));
                        sfileres = System.IO.Path.Combine(sdirectory, "foto", f_str_file(item.Name));
                        ftp_conn.GetFile(item.Name, sfileres);
                    }
                }
                // The connection is left inside the server's foto folder for the caller's next
                // steps.
                ftp_conn.ChangeDirectory("foto");

                return li;
            } catch (Rebex.Net.FtpException exp) {
                // Only FTP exceptions are caught and turned into null; other errors, such as local
                // file errors, propagate to the caller.
                msg = exp.Message;

                return null;
            }
        }
    }
}
