/*
 * Runs SQL against the shared `_database` connection and blocks on every call with `.Result` or
 * `.Wait()`, so each method returns only after the database work is done. It reads lookup tables,
 * keeps a temporary cart in TEMP_Testata_Ordine and TEMP_Righe_Ordini, and `Registra_Ordine` turns
 * that cart and an article list into final header and row records, optionally moves them to the
 * history tables, bumps the order counter in PARAMETRI and empties the cart. Other parts store
 * photo and poster records, read parameters, compute BtoB delivery dates and stock, and load
 * canvass promotions. `Registra_Ordine` and `Find_Giac` read and write the shared order state in
 * `App.MyApplication.MyOrder`.
 */
using FieldCustomer.Models;
using FieldCustomer.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {

        #region "selezione"

        /// <summary>
        /// Tries a join of GIRICONSEGNA with the TABELLE rows of type 'GC' whose CODICE equals
        /// NUMEROGIRO. The customer is bound as a parameter.
        /// </summary>
        public List<TableItem_Giri> Recupera_ElencoGiri(string scliente)
        {
           
            List<TableItem_Giri> renditem = new List<TableItem_Giri>();
            string squery = "SELECT A.*, B.* FROM GIRICONSEGNA A, TABELLE B where A.Cliente=?  AND A.NUMEROGIRO=B.CODICE AND B.TIPO='GC'  ";

            renditem = _database.QueryAsync<TableItem_Giri>(squery, scliente).Result;
            // The join returns nothing when no matching 'GC' entry exists. The method then falls
            // back to the plain GIRICONSEGNA rows for the customer, keeping only those with a
            // non-zero GIORNO.
            if (renditem.Count() == 0)
            {
                squery = "SELECT  * FROM GIRICONSEGNA   where Cliente=? AND GIORNO <>0   ";

                renditem = _database.QueryAsync<TableItem_Giri>(squery, scliente).Result;
            }
            return renditem;
        }


        /// <summary>
        /// Keeps the SIAPRETES periods that cover today: `dal` before tomorrow and `AL` from today
        /// on. Dates are built as yyyy-MM-dd text, which sorts in calendar order when compared as
        /// strings.
        /// </summary>
        public List<SIAPRETES> Recupera_Elenco_Prenotazioni()
        {
            List<SIAPRETES> rend = new List<SIAPRETES>();

            string squery = "SELECT * FROM SIAPRETES where dal <'" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "' AND AL >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "'";
            rend = _database.QueryAsync<SIAPRETES>(squery).Result;
            return rend;
        }
        /// <summary>
        /// Runs the caller's complete query text unchanged and maps the rows to EXPORT_ORDINI.
        /// </summary>
        public List<EXPORT_ORDINI> ListExportOrdini(string squery)
        {
            List<EXPORT_ORDINI> rend = new List<EXPORT_ORDINI>();
            rend = _database.QueryAsync<EXPORT_ORDINI>(squery).Result;
            return rend;
        }

        /// <summary>
        /// Returns every TABELLE row of one TIPO, such as the 'GC' rows joined in
        /// `Recupera_ElencoGiri`.
        /// </summary>
        public List<TABELLE> Recupera_Elenco_Tabelle(string stipo)
        {
            List<TABELLE> rend = new List<TABELLE>();

            string squery = "SELECT * FROM TABELLE where  TIPO = ?";
            rend = _database.QueryAsync<TABELLE>(squery, stipo).Result;
            return rend;
        }



        #endregion

        #region "temporaneo ordine"
        /// <summary>
        /// Insert-or-replace matches on the model's primary key, so an existing temp header with
        /// that key is overwritten. The method returns true once the write finishes, and a failed
        /// write surfaces from `Wait()`.
        /// </summary>
        public async Task<bool> Refresh_Header_Temp(TEMP_Testata_Ordine tmptesord)
        {
            _database.InsertOrReplaceAsync(tmptesord).Wait();
            return true;
        }
        /// <summary>
        /// Deletes every temp row with the same `Codice_Articolo_ordine`, not only the row object
        /// passed in.
        /// </summary>
        public async Task<bool> Delete_Row_Temp(TEMP_Righe_Ordini tmprigaord)
        {
            _database.ExecuteAsync("DELETE FROM TEMP_Righe_Ordini where Codice_Articolo_ordine = ?", tmprigaord.Codice_Articolo_ordine).Wait();
            return true;
        }
        public async Task<bool> Refresh_Row_Temp(TEMP_Righe_Ordini tmprigaord)
        {
            _database.InsertOrReplaceAsync(tmprigaord).Wait();
            return true;
        }

        /// <summary>
        /// Same write as `Refresh_Header_Temp`: insert or replace of the temp header by primary
        /// key.
        /// </summary>
        public async Task<bool> Update_Testata_OrdineTemp(TEMP_Testata_Ordine tmp)
        {
            _database.InsertOrReplaceAsync(tmp).Wait();
            return true;
        }


        /// <summary>
        /// Replaces the whole cart by emptying TEMP_Righe_Ordini and then inserting the list in one
        /// transaction. An empty list leaves the cart empty.
        /// </summary>
        public async Task<bool> UpdateAllRowTemp(List<TEMP_Righe_Ordini> tmplist)
        {
            _database.ExecuteAsync("DELETE FROM TEMP_Righe_Ordini ").Wait();
            var rowEdited = _database.InsertAllAsync(tmplist, true).Result;
            return true;
        }
        /// <summary>
        /// Empties only the cart rows. The temp header stays in place.
        /// </summary>
        public async Task<bool> SvuotaCarrello()
        {
             _database.ExecuteAsync("DELETE FROM TEMP_Righe_Ordini ").Wait();
            return true;
        }

        /// <summary>
        /// Clears both temp tables: header first, then rows.
        /// </summary>
        public void Empty_Temp()
        {
            _database.ExecuteAsync("DELETE FROM TEMP_Testata_ordine ").Wait();
            _database.ExecuteAsync("DELETE FROM TEMP_Righe_Ordini ").Wait();
        }

        /// <summary>
        /// Executes the caller's SQL text as given, with no parameters.
        /// </summary>
        public void Esegui_Query(string squery)
        {
            _database.ExecuteAsync(squery).Wait();
        }

        #endregion

        #region "creazione ordine"

        /// <summary>
        /// Removes a final order by number from both the header and row tables, using two separate
        /// statements.
        /// </summary>
        public void DeleteOrder(int inumeroord)
        {
            _database.ExecuteAsync("DELETE FROM Testata_ordine where NumeroOrdine=" + inumeroord.ToString()).Wait(); 
            _database.ExecuteAsync("DELETE FROM Righe_Ordini where NumeroOrdine=" + inumeroord.ToString()).Wait(); 
        }

        /// <summary>
        /// Discards the pending cart by emptying both temp tables and returns an empty string.
        /// </summary>
        public async Task<string> AzzeraModifiche_Ordine(List<TableArticoli> list, bool archivia)
        {
            _database.ExecuteAsync("DELETE FROM TEMP_Righe_Ordini").Wait();
            _database.ExecuteAsync("DELETE FROM TEMP_Testata_Ordine").Wait();
            return "";
        }

        /// <summary>
        /// The result comes only from the current local clock formatted as ddHHmmss. For example,
        /// day 07 at 14:05:09 gives "07140509", which becomes 7140509. The largest value, 31235959,
        /// fits in an int.
        /// </summary>
        int f_CreaNumOrd(int inum)
        {
            if (inum.ToString().Length > 4)
            {
                inum = Convert.ToInt32(inum.ToString().Substring(0, 4));
            }
            return Convert.ToInt32(DateTime.Now.ToString("ddHHmmss"));
        }

        /// <summary>
        /// Steps in order: stamp and number the temp header, fill the final header, assign the
        /// delivery round, write the header, rewrite the order rows from `list`, optionally move
        /// everything to history, bump the counter, then empty the cart. Returns the order number
        /// as text.
        /// </summary>
        public async Task<string> Registra_Ordine(List<TableArticoli> list, bool archivia)
        {
            int iProgriga = 1;
            string snumord_ret = "";


            App.MyApplication.MyOrder.MyHeaderOrderTemp.Data_Registrazione = DateTime.Now;





            // A new order gets a clock-based number. A revision keeps the number already on the
            // temp header, so the row delete further down replaces that order's earlier rows.
            if (App.MyApplication.MyOrder.Revisione == false)
            {

                

                App.MyApplication.MyOrder.MyHeaderOrderTemp.NumeroOrdine= f_CreaNumOrd(Prossimo_Ordine());
            }
            // The number is captured here as text and returned at the end. Later steps do not
            // change it.
            snumord_ret = (App.MyApplication.MyOrder.MyHeaderOrderTemp.NumeroOrdine).ToString();
            // `f_ReadFromTMP` receives the final header and the temp header. Everything below
            // writes `MyHeaderOrder`.
            App.MyApplication.MyOrder.f_ReadFromTMP(App.MyApplication.MyOrder.MyHeaderOrder, App.MyApplication.MyOrder.MyHeaderOrderTemp);
            if (App.MyApplication.Briravan)
            {
                App.MyApplication.MyOrder.Calcola_Totali_Ordine_PerImp(App.MyApplication.MyOrder.MyHeaderOrderTemp);
            }

            foreach (TEMP_Righe_Ordini tmprig in App.MyApplication.MyOrder.MyDetailOrderTemp)
            {
                Righe_Ordini riga = new Righe_Ordini();
                App.MyApplication.MyOrder.f_ReadFromTEMPRig(riga, tmprig);
                App.MyApplication.MyOrder.MyDetailOrder.Add(riga);
            }
            App.MyApplication.MyOrder.MyHeaderOrder.Trasmetti = "S";

            // Only runs when delivery rounds are loaded. `f_Giorno` turns the delivery date into a
            // day number, and the first round with that `Giorno` supplies the carrier, round
            // number and sequence fields. If no round matches, those header fields keep their
            // current values.
            if (App.MyApplication.MyOrder.myCollection_Giri.Count() > 0) //se ci sono le informazioni sui giri
            {
                int igg = App.MyApplication.f_Giorno(App.MyApplication.MyOrder.MyHeaderOrder.Data_Consegna);
                if (App.MyApplication.MyOrder.myCollection_Giri.Where(ee => ee.Giorno == igg).Count() > 0)
                {
                    App.MyApplication.MyOrder.MyHeaderOrder.Vettore = App.MyApplication.MyOrder.myCollection_Giri.Where(ee => ee.Giorno == igg).First().Consegnatario;
                    App.MyApplication.MyOrder.MyHeaderOrder.Numero_Consegna = App.MyApplication.MyOrder.myCollection_Giri.Where(ee => ee.Giorno == igg).First().NumeroGiro;
                    App.MyApplication.MyOrder.MyHeaderOrder.zona = App.MyApplication.MyOrder.myCollection_Giri.Where(ee => ee.Giorno == igg).First().NumSeq;
                    App.MyApplication.MyOrder.MyHeaderOrder.miazonacons = App.MyApplication.MyOrder.MyHeaderOrder.Numero_Consegna;
                    App.MyApplication.MyOrder.MyHeaderOrder.mionumcons = App.MyApplication.MyOrder.myCollection_Giri.Where(ee => ee.Giorno == igg).First().NumSeq;
                }
            }



            // Writes the final header with insert-or-replace and waits for the affected-row count.
            Task<int> rows = _database.InsertOrReplaceAsync(App.MyApplication.MyOrder.MyHeaderOrder);
            int rowHeaderEdited = rows.Result;  //inseirsce testata


            // `MyDetailOrder` is cleared here, so the rows inserted below come only from `list`.
            App.MyApplication.MyOrder.MyDetailOrder.Clear();

            // Removes any rows already stored under this order number before the new rows are
            // inserted, so re-saving a revision does not duplicate rows.
            _database.ExecuteAsync("DELETE FROM Righe_Ordini where NumeroOrdine=" + App.MyApplication.MyOrder.MyHeaderOrderTemp.NumeroOrdine.ToString()).Wait();
            // Each article becomes one row. `NumeroRiga` counts up from "1", and `Totale_Riga` is
            // net price times ordered quantity, for example 2.50 × 4 = 10.00.
            foreach (TableArticoli row in list)
            {
                Righe_Ordini riga = null;

                
                    riga = App.MyApplication.MyOrder.f_ReadFromART(row, App.MyApplication.MyOrder.MyHeaderOrder.NumeroOrdine);
                    riga.NumeroRiga = iProgriga.ToString();
                    riga.Totale_Riga = row.PrNetto * row.QtaOrdinata;
                    iProgriga++;
                    App.MyApplication.MyOrder.MyDetailOrder.Add(riga);
                
            }


            System.Threading.Tasks.Task rowDetailEdited = null;

            // All rows are inserted in a single transaction, and the method waits for it to
            // finish.
            rowDetailEdited = _database.InsertAllAsync(App.MyApplication.MyOrder.MyDetailOrder, true);
            rowDetailEdited.Wait();




            // When archiving, the temp header and temp rows are copied into history objects and
            // written to the history tables. The order is then removed from Testata_ORdine and
            // Righe_Ordini, so it remains only in history.
            if (archivia == true)
            {
                App.MyApplication.MyOrder.f_ReadFromTMP_ToSto(App.MyApplication.MyOrder.MyHeaderOrderSto, App.MyApplication.MyOrder.MyHeaderOrderTemp);
                foreach (TEMP_Righe_Ordini tmprig in App.MyApplication.MyOrder.MyDetailOrderTemp)
                {
                    Righe_Ordini_Sto rigasto = new Righe_Ordini_Sto();
                    App.MyApplication.MyOrder.f_ReadFromTEMPRigSto(rigasto, tmprig);
                    App.MyApplication.MyOrder.MyDetailOrderSto.Add(rigasto);
                }


                var righeHeaderOrderEditedSto = _database.InsertOrReplaceAsync(App.MyApplication.MyOrder.MyHeaderOrderSto).Result;  // inserisce lo storico testata

                System.Threading.Tasks.Task RigheDetailOrderEdited = _database.InsertAllAsync(App.MyApplication.MyOrder.MyDetailOrderSto, true);  // inserisce lo storico righe
                _database.ExecuteAsync("DELETE FROM Testata_ORdine where NumeroOrdine = " + App.MyApplication.MyOrder.MyHeaderOrder.NumeroOrdine.ToString()).Wait();
                _database.ExecuteAsync("DELETE FROM Righe_Ordini where NumeroOrdine =  " + App.MyApplication.MyOrder.MyHeaderOrder.NumeroOrdine.ToString()).Wait();
            }



            // The counter in PARAMETRI is raised by one on every call, revisions and archived
            // orders included.
            _database.ExecuteAsync("UPDATE PARAMETRI set Numero_Ordine = Numero_Ordine + 1").Wait();


            // Both temp tables are emptied so the cart starts clean for the next order.
            _database.ExecuteAsync("DELETE FROM TEMP_Righe_Ordini").Wait();
            _database.ExecuteAsync("DELETE FROM TEMP_Testata_Ordine").Wait();


            App.MyApplication.MyOrder.Closing = false;
            return snumord_ret;
        }




        #endregion

        #region "foto"



        /// <summary>
        /// The article code is the file name up to the first "_", or up to the first "." if there
        /// is no underscore: "ABC12_2.jpg" and "ABC12.jpg" both give "ABC12". A name with neither
        /// character throws in `Substring`, and the outer catch ends the method with nothing
        /// written.
        /// </summary>
        public void insert_Foto_articoli(string sfile,string sfilepercorso, bool delete)
        {
            string scodice = "";
            string scodicepr = "";
            try
            {


                if (sfile.IndexOf("_") >= 0)
                {
                    scodice = sfile.Substring(0, sfile.IndexOf("_"));
                }
                else
                {
                    scodice = sfile.Substring(0, sfile.IndexOf("."));
                }
                // The second stored path is the given path with ".100k." replaced by ".30k.". A
                // path without that text is stored unchanged.
                scodicepr = sfilepercorso.Replace(".100k.",".30k.");
                string query;
                object[] args;
                // On delete, a code containing LOCANDINA (any case) first removes the LOCANDINE
                // record by trimmed file name. In every case the `foto_articoli` rows for the code
                // are then deleted.
                if (delete)
                {
                    if (scodice.ToUpper().IndexOf("LOCANDINA") >= 0)
                    {
                        query = "delete from LOCANDINE where nomefile=?";
                        _database.ExecuteAsync(query, SafeTrim(sfile)).Wait();
                    }
                    query = "delete from foto_articoli where codice=?"; 
                    args = new object[] { scodice };
                }
                else
                {
                    // On insert, a LOCANDINA file goes only to LOCANDINE with `Letto` '0' and the
                    // current timestamp. Any other file adds a `foto_articoli` row of code,
                    // reduced path, full path and two zero columns, in table column order.
                    if (scodice.ToUpper().IndexOf("LOCANDINA") >= 0)
                    {
                        query = "INSERT INTO LOCANDINE( nomefile,Letto,Data_Inserimento) values (?,'0',?) ";
                        args = new object[] { SafeTrim(sfile), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") };
                    }
                    else
                    {
                        query = "insert into foto_articoli values(? , ?, ?  , 0 , 0)";
                        args = new object[] { scodice, scodicepr, sfilepercorso };
                    }


                }
                // A failing statement is caught here. Its message is kept only in a local
                // variable, so the caller sees no error.
                try
                {
                 _database.ExecuteAsync(query, args).Wait();
                }
                catch (Exception ex)
                {
                    string warq = ex.Message;
                }
            }
            catch
            {
            }
        }



        #endregion


 

        #region "custom Query"
        /// <summary>
        /// Reads the first PARAMETRI row and copies `sDataFiltro` and `data_inizializza` to the
        /// application. A date is built from the first eight characters (year 4, month 2, day 2)
        /// only when the `Cartaria` flag is on and the text differs from the zero value compared
        /// below. Otherwise, or with no PARAMETRI row, it returns `DateTime.MinValue`.
        /// </summary>
        public DateTime Leggiultagg()
        {
            DateTime dttmp = DateTime.MinValue;
            List<PARAMETRI> parames;

            parames = _database.QueryAsync<PARAMETRI>("Select  * from parametri").Result;
            if (parames.Count > 0)
            {
                App.MyApplication.s_datafiltro = parames[0].sDataFiltro;
                if (App.MyApplication.s_datafiltro != "00000000000000" && App.MyApplication.Cartaria)
                {
                    dttmp = new DateTime(Convert.ToInt16(parames[0].sDataFiltro.Substring(0, 4)), Convert.ToInt16(parames[0].sDataFiltro.Substring(4, 2)), Convert.ToInt16(parames[0].sDataFiltro.Substring(6, 2)));
                }
                App.MyApplication.data_inizializza = parames[0].data_inizializza;

            }
            return dttmp;
        }

        /// <summary>
        /// Removes every "N" and "n" and parses the rest as a number, then raises
        /// `ProgressivoCliente` only if the stored value is smaller. For "N00125" the value is 125:
        /// a stored 100 becomes 125, a stored 130 stays. Non-numeric text throws in `Convert` and
        /// is caught.
        /// </summary>
        public async void Aggiorna_ProgressivoCliente(string sinum)
        {
            try
            {
                sinum = sinum.Replace("N", "");
                sinum = sinum.Replace("n", "");
                long inum = Convert.ToInt64(sinum);
                _database.ExecuteAsync("UPDATE   PARAMETRI   set ProgressivoCliente = " + inum.ToString() + " where ProgressivoCliente< " + inum.ToString()).Wait();
            }
            catch (Exception ex)
            {
                string warq = ex.Message;
            }
        }



        #endregion


        #region "Storico Ordini"
    
        /// <summary>
        /// Runs caller-built query text against the customer order header model.
        /// </summary>
        public async Task<List<Testata_Ordine_Cliente>> ReadTestata_OrdCliente(string squery)
        {
            return _database.QueryAsync<Testata_Ordine_Cliente>(squery).Result;
        }


        /// <summary>
        /// Runs caller-built query text and maps the rows to order rows.
        /// </summary>
        public async Task<List<Righe_Ordini>> ReadRigheOrd_DaTrasm(string squery)
        {
            return _database.QueryAsync<Righe_Ordini>(squery).Result;
        }
        /// <summary>
        /// Runs caller-built query text and maps the rows to order rows with article data.
        /// </summary>
        public async Task<List<Righe_Ordini_Art>> ReadRighe_OrdArticoli(string squery)
        {
            return _database.QueryAsync<Righe_Ordini_Art>(squery).Result;
        }

        #endregion
        public async Task Find_Sconti_Pallet_Data(string snome_tabella, string snumord, DateTime dtcons)
        {


        }


        #region BtoB
        //carichiamo la logica per determinare le Data consegna per la BtoB
        public async Task<DateTime> Data_Consegna_Raltadex(DateTime datates, string szonacliente, bool espressa, string Business_Unit)
        {
            //come prima cosa assumiamo la data nel giorno success

            DateTime dtret;
            // With no calendar row for the zone and business unit, the result is simply the next
            // day with the same time of day.
            dtret = datates.AddDays(1);



            // Rows are sorted by `Ora_dal` and `Ora_Al`, and only the first one is used.
            List<CALCOLO_DATE_AXD> lstcal = _database.QueryAsync<CALCOLO_DATE_AXD>("SELECT * From CALCOLO_DATE_AXD where Codice=? AND BUSINESS_UNIT =? order by Ora_dal, Ora_Al", szonacliente, Business_Unit).Result;  
            int igiorni;
            if (lstcal.Count > 0)
            {
                DateTime dtal1 = lstcal[0].Ora_Dal;
                DateTime dtal2 = lstcal[0].Ora_Al;
                // The window is rebuilt on the same day as `datates`, taking only hour and minute
                // from `Ora_Dal` and `Ora_Al`.
                DateTime dt1 = new DateTime(datates.Year, datates.Month, datates.Day, dtal1.Hour, dtal1.Minute, 0, DateTimeKind.Local);
                DateTime dt2 = new DateTime(datates.Year, datates.Month, datates.Day, dtal2.Hour, dtal2.Minute, 0, DateTimeKind.Local);
                igiorni = 1;
                // Inside the window, boundaries included, the offset is `GiornoAdd1`; outside it,
                // `GiornoAdd2`.
                if (datates >= dt1 && datates <= dt2)
                {
                    igiorni = lstcal[0].GiornoAdd1;

                }
                else
                {
                    igiorni = lstcal[0].GiornoAdd2;

                }
                // Counting restarts from `datates` itself, so an offset of 0 returns the input
                // date and time unchanged.
                dtret = datates;
                // Each counted day that lands on a weekend is pushed to Monday: Saturday moves
                // twice, Sunday once. Friday plus 1 gives Monday; Thursday plus 2 gives Friday,
                // then Monday.
                for (int i = 1; i <= igiorni; i++)
                {
                    dtret = dtret.AddDays(1);
                    if (dtret.DayOfWeek == DayOfWeek.Saturday || dtret.DayOfWeek == DayOfWeek.Sunday)
                    {
                        dtret = dtret.AddDays(1);
                        if (dtret.DayOfWeek == DayOfWeek.Sunday)
                        {
                            dtret = dtret.AddDays(1);

                        }
                    }
                }
            }

            return dtret;
        }
        /// <summary>
        /// Builds the stock record for one article from the first DISPONIBILITA_INT row. Text
        /// fields are trimmed with null turned into "", and negative quantities are clamped to 0.
        /// If no row exists, it returns an empty record and leaves `dtprox` unchanged.
        /// </summary>
        public DISPONIBILITA_INT Find_Giac(string Codice, ref DateTime dtprox, string szona)
        {
            bool itrovato = false;
            DISPONIBILITA_INT dispthis = new DISPONIBILITA_INT();
            List<DISPONIBILITA_INT> disp = _database.QueryAsync<DISPONIBILITA_INT>("SELECT * FROM DISPONIBILITA_INT WHERE ARTICOLO = ?", Codice).Result;
            if (disp.Count > 0)
            {
                dispthis.MAGAZZINO = disp[0].MAGAZZINO == null ? "" : disp[0].MAGAZZINO.Trim();
                dispthis.ARTICOLO = disp[0].ARTICOLO == null ? "" : disp[0].ARTICOLO.Trim();
                dispthis.ALTERNATIVO = disp[0].ALTERNATIVO == null ? "" : disp[0].ALTERNATIVO.Trim();
                dispthis.QUANTITA = disp[0].QUANTITA; if (dispthis.QUANTITA < 0)
                {
                    dispthis.QUANTITA = 0;
                }
                dispthis.PRIMA_SCADENZA_LOTTO = disp[0].PRIMA_SCADENZA_LOTTO;
                dispthis.QUANTITA_ALTERNATIVA = disp[0].QUANTITA_ALTERNATIVA; if (dispthis.QUANTITA_ALTERNATIVA < 0) { dispthis.QUANTITA_ALTERNATIVA = 0; }
                dispthis.SCADENZA_ALTERNATIVA = disp[0].SCADENZA_ALTERNATIVA;
                dispthis.DISPONIBILEDAL = disp[0].DISPONIBILEDAL;
                dispthis.PROSSIMA_CONSEGNA_QTA = disp[0].PROSSIMA_CONSEGNA_QTA; if (dispthis.PROSSIMA_CONSEGNA_QTA < 0) { dispthis.PROSSIMA_CONSEGNA_QTA = 0; }
                dispthis.PROSSIMA_CONSEGNA_DATA = disp[0].PROSSIMA_CONSEGNA_DATA;
                dispthis.BLOCCATO = disp[0].BLOCCATO == null ? "" : disp[0].BLOCCATO;
                dtprox = dispthis.PROSSIMA_CONSEGNA_DATA;
                    // The next-delivery date is set to 10:33 on its own day before the calendar is
                    // applied, so that fixed time decides between `GiornoAdd1` and `GiornoAdd2` in
                    // `Data_Consegna_Raltadex`.
                    dtprox = new DateTime(dispthis.PROSSIMA_CONSEGNA_DATA.Year, dispthis.PROSSIMA_CONSEGNA_DATA.Month, dispthis.PROSSIMA_CONSEGNA_DATA.Day, 10, 33, 0);
                    dispthis.PROSSIMA_CONSEGNA_DATA = Data_Consegna_Raltadex(dtprox, szona, App.MyApplication.MyOrder.MyHeaderOrder.CIVA5 == "1", App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.BUSINESS_UNIT).Result;
                    dtprox = dispthis.PROSSIMA_CONSEGNA_DATA;
                    // An order delivery date later than the computed one takes precedence.
                    // `dtprox` returns whichever date wins to the caller.
                    if (App.MyApplication.MyOrder.MyHeaderOrder.Data_Consegna > dtprox)
                    {
                        dispthis.PROSSIMA_CONSEGNA_DATA = App.MyApplication.MyOrder.MyHeaderOrder.Data_Consegna;
                    }
                    dtprox = dispthis.PROSSIMA_CONSEGNA_DATA;
                

                itrovato = true;
            }
            if (itrovato == false)
            {
                disp.Clear();
                disp = _database.QueryAsync<DISPONIBILITA_INT>("SELECT * FROM DISPONIBILITA_INT WHERE ARTICOLO=?", Codice).Result;
                if (disp.Count > 0)
                {
                    dispthis.MAGAZZINO = disp[0].MAGAZZINO == null ? "" : disp[0].MAGAZZINO.Trim();
                    dispthis.ARTICOLO = disp[0].ARTICOLO == null ? "" : disp[0].ARTICOLO.Trim();
                    dispthis.ALTERNATIVO = disp[0].ALTERNATIVO == null ? "" : disp[0].ALTERNATIVO.Trim();
                    dispthis.QUANTITA = disp[0].QUANTITA;
                    if (dispthis.QUANTITA < 0) { dispthis.QUANTITA = 0; }
                    dispthis.PRIMA_SCADENZA_LOTTO = disp[0].PRIMA_SCADENZA_LOTTO;
                    dispthis.QUANTITA_ALTERNATIVA = disp[0].QUANTITA_ALTERNATIVA; if (dispthis.QUANTITA_ALTERNATIVA < 0) { dispthis.QUANTITA_ALTERNATIVA = 0; }
                    dispthis.SCADENZA_ALTERNATIVA = disp[0].SCADENZA_ALTERNATIVA;
                    dispthis.DISPONIBILEDAL = disp[0].DISPONIBILEDAL;
                    dispthis.PROSSIMA_CONSEGNA_QTA = disp[0].PROSSIMA_CONSEGNA_QTA; if (dispthis.PROSSIMA_CONSEGNA_QTA < 0) { dispthis.PROSSIMA_CONSEGNA_QTA = 0; }
                    dispthis.PROSSIMA_CONSEGNA_DATA = disp[0].PROSSIMA_CONSEGNA_DATA;
                    dispthis.BLOCCATO = disp[0].BLOCCATO == null ? "" : disp[0].BLOCCATO;
                    dtprox = dispthis.PROSSIMA_CONSEGNA_DATA;
                    dtprox = new DateTime(dispthis.PROSSIMA_CONSEGNA_DATA.Year, dispthis.PROSSIMA_CONSEGNA_DATA.Month, dispthis.PROSSIMA_CONSEGNA_DATA.Day, 10, 33, 0);
                    dispthis.PROSSIMA_CONSEGNA_DATA = Data_Consegna_Raltadex(dtprox, szona, App.MyApplication.MyOrder.MyHeaderOrder.CIVA5 == "1", App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.BUSINESS_UNIT).Result;
                    dtprox = dispthis.PROSSIMA_CONSEGNA_DATA;
                    if (App.MyApplication.MyOrder.MyHeaderOrder.Data_Consegna > dtprox)
                    {
                        dispthis.PROSSIMA_CONSEGNA_DATA = App.MyApplication.MyOrder.MyHeaderOrder.Data_Consegna;
                    }
                    dtprox = dispthis.PROSSIMA_CONSEGNA_DATA;
                }
            }

            return dispthis;
        }
        /// <summary>
        /// Returns every CLIENTIARTICOLIBtoB row.
        /// </summary>
        public async Task <List<CLIENTIARTICOLIBtoB>> Leggi_CliArt()
        {
            List<CLIENTIARTICOLIBtoB> cliarts = new List<CLIENTIARTICOLIBtoB>();
           return  _database.QueryAsync<CLIENTIARTICOLIBtoB>("select * from CLIENTIARTICOLIBtoB ").Result;
        }

        #endregion
        #region "canvass"
        /// <summary>
        /// Loads campaigns whose `Dal` is today or earlier and whose `Al` is yesterday or later, so
        /// a campaign that ended yesterday is still listed. Branch and agent must match or be
        /// empty. `VISCANVASS` 1 sorts by description; any other value sorts by ID and progressive.
        /// </summary>
        public async Task<List<CANVASSM>> Leggi_Testata_Canvass()
        {
            List<CANVASSM> canvasstes = new List<CANVASSM>();
            if (App.MyApplication.MyParametry.VISCANVASS==1)
            {
                canvasstes =  _database.QueryAsync<CANVASSM>
                ("select * from CANVASSM where date(Dal) <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(Al) >='" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "' AND (  Filiale=? OR Filiale='') AND ( Agente =? OR AGENTE='')  ORDER BY DESCRIZIONE", App.MyApplication.MyParametry.Filiale_Agente, App.MyApplication.MyParametry.AGENTE).Result;
            }
            else
            {
                canvasstes = _database.QueryAsync<CANVASSM>
                    ("select * from CANVASSM where date(Dal) <= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' AND date(Al) >= '" + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + "' AND (  Filiale=? OR Filiale='') AND ( Agente =? OR AGENTE='') ORDER BY ID, PROGRESSIVO", App.MyApplication.MyParametry.Filiale_Agente, App.MyApplication.MyParametry.AGENTE).Result;
            }

            // Sets an icon from `Tiposconto`, and any unlisted type gets kit.png. `ImageOk` is
            // "ok" only when `Ok` is "S".
            foreach (CANVASSM canvass in canvasstes)
            {
                if (canvass.Tiposconto =="M" || canvass.Tiposconto =="A")  // M/A  Omaggio/OmaggioAltro
                {
                    canvass.Imagetype = "regalo.png";
                }
                else if (canvass.Tiposconto == "P" || canvass.Tiposconto == "S") // P/S  PromoSconto/ promoRipeti
                {
                    canvass.Imagetype = "discount.png";
                }
                else if (canvass.Tiposconto == "T") // T PromoSottoCosto
                {
                    canvass.Imagetype = "SottoCosto.png";
                }
                else
                {
                    canvass.Imagetype = "kit.png";
                }
                canvass.ImageOk =    canvass.Ok == "S" ? "ok" : "";
            }
            return canvasstes;

        }     
        /// <summary>
        /// Removes cart rows belonging to one canvass ID and progressive.
        /// </summary>
        public void pulisci_righe_Ordini_Canvass(string ID, string Prog)
        {
            _database.ExecuteAsync("DELETE FROM TEMP_RIGHE_ORDINI where IDCanvass=? AND Progcanvass=?", ID, Prog);
        }
        /// <summary>
        /// Returns the canvass detail rows for one article code.
        /// </summary>
        public  List<CANVASSD> Query_Ricerca_Articoli_Canvass_Art(string scdocie)
        {
            List<CANVASSD> art = new List<CANVASSD>();
            art = _database.QueryAsync<CANVASSD>("select * from  CANVASSD where   Articolo =?", scdocie).Result;
            return art;
        }


        /// <summary>
        /// Returns the canvass detail rows matching ID, progressive and FLAG together.
        /// </summary>
        public List<CANVASSD> Query_Ricerca_Articoli_Canvass_ID(string ID, string Prog, string stipo)
        {
            List<CANVASSD> art = new List<CANVASSD>();
            art = _database.QueryAsync<CANVASSD>("select * from  CANVASSD where ID=? AND PROGRESSIVO=? AND FLAG=?", ID, Prog, stipo).Result;
            return art;
        }
        #endregion

    }
}
