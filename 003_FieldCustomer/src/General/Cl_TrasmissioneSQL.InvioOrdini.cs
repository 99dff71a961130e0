/*
 * Packages every order still marked for sending into one ADO.NET DataSet, hands it to the platform
 * download service, and starts background processing of whatever the server returns. Trasmetti
 * first fixes the date filter, then builds a parameter table, the order header and line tables and
 * several other tables. Header and line rows are read from the local database through App.myDB.
 * Application flags such as Cartaria, Raltadex, Prinorio, Briravan and CyteVan decide which
 * columns exist and how values are mapped, so the column setup and the row filling must stay in
 * step. The finished DataSet is kept in the Ds_Comunication field, and the reply is parked in
 * dt_ret before a worker thread is started on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Data;
using Xamarin.Forms;
using System.Linq;
using System.Xml.Serialization;
using Syncfusion.SfRotator.XForms;
using FieldCustomer;
using Newtonsoft.Json;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {

        /// <summary>
        /// Runs one send-and-receive cycle on the calling thread. Only the download call and the
        /// reply handling are wrapped in a try, and exceptions there are swallowed, so the method
        /// simply returns. An snumord of -1 sends every eligible order; any other value restricts
        /// the header and line queries to that single order number. Data_Ultimo_Aggiornamento,
        /// sweb_service and Inizializza are not read in this body, and the ricevi_agg argument does
        /// not reach the outgoing row.
        /// </summary>
        public void Trasmetti(string sweb_service, string sterm, DateTime Data_Ultimo_Aggiornamento, string sversioneIpad, bool Inizializza, string DataFiltro, bool ricevi_agg, bool invia_incassi, int snumord, string scodicecliente, Editor _edt,Syncfusion.XForms.ProgressBar.SfStepProgressBar _timelineimport )
        {

            // The editor and the step progress bar are kept in fields, so code running later
            // outside this method, such as SetSteps, can reach them after Trasmetti returns.
            edt = _edt;
            timelineimport = _timelineimport;
            // Stores the incassi flag for other members of the class. This method itself builds
            // the incassi table with no rows.
            Trasmetti_incassi = invia_incassi;
            // The message starts as "Errore" and is left that way by this method; any change to it
            // has to come from the code that handles the reply.
            sMessageTrasmission = "Errore";
            // With snumord = 57 this becomes " AND (numeroordine = 57)", which is spliced into
            // both header queries and both line queries. With -1 it stays empty and adds no
            // condition.
            string sWhere = "";
            if (snumord != -1)
            {
                sWhere = " AND (numeroordine = " + snumord.ToString() + ")";
            }

            // Marks a single-order send. The flag is used below to skip the SetSteps(-2) progress
            // update after the download.
            singolo_Ordine = snumord != -1;

            Cl_Application cl_A = App.MyApplication;

            #region Ricerca ultimo aggiornamento
            // Seeds the filter with midnight on 1 January of the previous year, formatted
            // yyyyMMddHHmmss (14 digits), before Leggiultagg gets a chance to overwrite it from
            // the database.
            cl_A.s_datafiltro = new DateTime(DateTime.Today.Year - 1, 1, 1).ToString("yyyyMMddHHmmss");
            // Reads the last stored update marker into App.MyApplication.s_datafiltro. The checks
            // below only look at that field, so this call must come before them.
            App.myDB.Leggiultagg();
            //Inizializzazione
            if (App.MyApplication.s_datafiltro == "00000000000000" || App.MyApplication.s_datafiltro == null)
            {
                // If Leggiultagg left the filter null or at the all-zero value tested above, the
                // same previous-year default is restored.
                App.MyApplication.s_datafiltro = new DateTime(DateTime.Today.Year - 1, 1, 1).ToString("yyyyMMddHHmmss");

                // In that case the caller's DataFiltro is also replaced with the default, so the
                // DataFiltro and IdModify columns of the parameter row agree. ricevi_agg is forced
                // to true.
                DataFiltro = new DateTime(DateTime.Today.Year - 1, 1, 1).ToString("yyyyMMddHHmmss");
                ricevi_agg = true;
            }


            #endregion ricerca ultimo aggiornamento


            // Set to true on every call, whatever ricevi_agg holds.
            Ricevi_Aggiornamenti = true;

            // Reset for each order inside the header loop below, then passed to every line row
            // that order produces.
            bool fidoperfuoricitta_allowed = false;


            // Local DataSet that collects every outgoing table. It is copied into the field of the
            // same name once it is complete.
            DataSet Ds_Comunication = new DataSet();
            // The parameter table has only string columns and receives exactly one row, which is
            // added to the DataSet first.
            DataTable dt_ParDownload = new DataTable("ParDownLoad");
            dt_ParDownload.Columns.Add("CodAge", typeof(String));
            dt_ParDownload.Columns.Add("IdModify", typeof(String));
            dt_ParDownload.Columns.Add("VersioneIpad", typeof(String));
            dt_ParDownload.Columns.Add("Inizializzazione", typeof(String));
            dt_ParDownload.Columns.Add("DataFiltro", typeof(String));
            dt_ParDownload.Columns.Add("Cliente", typeof(String));
            dt_ParDownload.Columns.Add("ricevi_agg", typeof(String));


            dt_ParDownload.Rows.Clear();
            System.Data.DataRow dr = dt_ParDownload.NewRow();
            // The index "Codage" differs in case from the column "CodAge". DataTable column lookup
            // falls back to a case-insensitive match, so this works; adding another column whose
            // name differs only by case would make the lookup ambiguous and fail.
            dr["Codage"] = sterm;
            // IdModify carries the stored marker, or the previous-year default set above when the
            // marker was empty.
            dr["IdModify"] = App.MyApplication.s_datafiltro;
            dr["VersioneIpad"] = sversioneIpad;
            // Inizializzazione defaults to "N" and is switched to "S" only when the CyteVan or
            // Briravan flag is set.
            dr["Inizializzazione"] = "N";
            dr["Cliente"] = scodicecliente;
            dr["DataFiltro"] = DataFiltro;
            if (App.MyApplication.CyteVan ||  App.MyApplication.Briravan )
            {
                dr["Inizializzazione"] = "S";
            }
            // The outgoing ricevi_agg value is the fixed text "N", independent of the parameter of
            // the same name.
            dr["ricevi_agg"] = "N";
            dt_ParDownload.Rows.Add(dr);
            // Tables are added in the order they are built; the parameter table comes before the
            // tables added near the end of the method.
            Ds_Comunication.Tables.Add(dt_ParDownload);


            #region table
            /// Testata Ordini 
            DataTable dt_testata_ord = new DataTable("LANLENOR_Testata_Ordini");
            // Order header schema. Columns added conditionally below must match the conditional
            // assignments in the header loop, because assigning a DataRow column that does not
            // exist throws ArgumentException.
            dt_testata_ord.Columns.Add("Agente", typeof(string));
            dt_testata_ord.Columns.Add("NumeroOrdine", typeof(int));
            dt_testata_ord.Columns.Add("Data_Ordine", typeof(DateTime));
            dt_testata_ord.Columns.Add("Data_Consegna", typeof(DateTime));
            dt_testata_ord.Columns.Add("Data_Registrazione", typeof(DateTime));
            dt_testata_ord.Columns.Add("Codice_Terminale", typeof(string));
            dt_testata_ord.Columns.Add("Codice_Cliente", typeof(string));
            dt_testata_ord.Columns.Add("Nome_Cliente1", typeof(string));
            dt_testata_ord.Columns.Add("Codice_Pagamento", typeof(string));
            dt_testata_ord.Columns.Add("Indirizzo", typeof(string));
            dt_testata_ord.Columns.Add("Localita", typeof(string));
            dt_testata_ord.Columns.Add("Cap", typeof(string));
            dt_testata_ord.Columns.Add("Provincia", typeof(string));
            dt_testata_ord.Columns.Add("Numero_Consegna", typeof(string));
            dt_testata_ord.Columns.Add("IVA", typeof(double));
            dt_testata_ord.Columns.Add("TOTALE", typeof(double));
            dt_testata_ord.Columns.Add("Stato", typeof(string));
            dt_testata_ord.Columns.Add("Nota", typeof(string));
            dt_testata_ord.Columns.Add("Tiponota", typeof(string));
            dt_testata_ord.Columns.Add("zona", typeof(string));
            dt_testata_ord.Columns.Add("vettore", typeof(string));
            dt_testata_ord.Columns.Add("mionumcons", typeof(string));
            dt_testata_ord.Columns.Add("miazonacons", typeof(string));
            dt_testata_ord.Columns.Add("Totcauzioni", typeof(double));
            dt_testata_ord.Columns.Add("BankTransID", typeof(string));
            dt_testata_ord.Columns.Add("TipoOrdine", typeof(string));
            dt_testata_ord.Columns.Add("CodicePrenotazione", typeof(string));
            dt_testata_ord.Columns.Add("DescrizionePrenotazione", typeof(string));
            dt_testata_ord.Columns.Add("TotRighe", typeof(double));
            dt_testata_ord.Columns.Add("TotPezzi", typeof(double));
            dt_testata_ord.Columns.Add("TotCartoni", typeof(double));
            dt_testata_ord.Columns.Add("scontocassa", typeof(double));
            dt_testata_ord.Columns.Add("coord_x", typeof(Decimal));
            dt_testata_ord.Columns.Add("coord_y", typeof(Decimal));
            dt_testata_ord.Columns.Add("Nota_Ordine_Interna", typeof(string));
            dt_testata_ord.Columns.Add("Codice_Destinazione", typeof(string));
            dt_testata_ord.Columns.Add("Nome_Destinazione", typeof(string));
            dt_testata_ord.Columns.Add("Indirizzo_Destinazione", typeof(string));
            dt_testata_ord.Columns.Add("Localita_Destinazione", typeof(string));
            dt_testata_ord.Columns.Add("Cap_Destinazione", typeof(string));
            dt_testata_ord.Columns.Add("Prov_Destinazione", typeof(string));
            dt_testata_ord.Columns.Add("Abbuono", typeof(double));
            dt_testata_ord.Columns.Add("Ispettore", typeof(string));
            dt_testata_ord.Columns.Add("Tipo_Documento", typeof(string));
            dt_testata_ord.Columns.Add("Codicefatt", typeof(string));
            dt_testata_ord.Columns.Add("ClienteFatt", typeof(string));
            dt_testata_ord.Columns.Add("TimeStamp", typeof(DateTime));
            // These three columns exist only with Cartaria, and the loop writes Datatrasmissione,
            // Pagamento and Differito only under the same flag.
            if (App.MyApplication.Cartaria)
            {
                dt_testata_ord.Columns.Add("DataTrasmissione", typeof(DateTime));
                dt_testata_ord.Columns.Add("Pagamento", typeof(string));
                dt_testata_ord.Columns.Add("Differito", typeof(string));
            }

            dt_testata_ord.Columns.Add("CIVA1", typeof(string));
            dt_testata_ord.Columns.Add("CIVA2", typeof(string));
            dt_testata_ord.Columns.Add("CIVA3", typeof(string));
            dt_testata_ord.Columns.Add("CIVA4", typeof(string));
            dt_testata_ord.Columns.Add("CIVA5", typeof(string));
            dt_testata_ord.Columns.Add("IVAIMPONIBILE1", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPONIBILE2", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPONIBILE3", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPONIBILE4", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPONIBILE5", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPOSTA1", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPOSTA2", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPOSTA3", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPOSTA4", typeof(double));
            dt_testata_ord.Columns.Add("IVAIMPOSTA5", typeof(double));
            dt_testata_ord.Columns.Add("IVADESCRI1", typeof(string));
            dt_testata_ord.Columns.Add("IVADESCRI2", typeof(string));
            dt_testata_ord.Columns.Add("IVADESCRI3", typeof(string));
            dt_testata_ord.Columns.Add("IVADESCRI4", typeof(string));
            dt_testata_ord.Columns.Add("IVADESCRI5", typeof(string));
            dt_testata_ord.Columns.Add("TOTOMAGGIO", typeof(double));
            dt_testata_ord.Columns.Add("Sc1", typeof(Double));
            dt_testata_ord.Columns.Add("Sc2", typeof(Double));
            dt_testata_ord.Columns.Add("Sc3", typeof(Double));
            dt_testata_ord.Columns.Add("Sc4", typeof(Double));
            // Extra header columns for Raltadex, filled only inside the matching Raltadex block of
            // the loop.
            if (App.MyApplication.Raltadex)
            {
                dt_testata_ord.Columns.Add("DESCRIZIONE_SFORAMENTO", typeof(string));
                dt_testata_ord.Columns.Add("AUTORIZZATO", typeof(string));
                dt_testata_ord.Columns.Add("CONS_ESPRESSA", typeof(string));
                dt_testata_ord.Columns.Add("SCONTO_RITIRO", typeof(Double));
                dt_testata_ord.Columns.Add("KIT_QTA", typeof(Double));
                dt_testata_ord.Columns.Add("KIT_RAGIONESOCIALE", typeof(string));
                dt_testata_ord.Columns.Add("KIT_PROPRIETARIO", typeof(string));
                dt_testata_ord.Columns.Add("KIT_INDIRIZZO", typeof(string));
                dt_testata_ord.Columns.Add("KIT_NCIVICO", typeof(string));
                dt_testata_ord.Columns.Add("KIT_CITTA", typeof(string));
                dt_testata_ord.Columns.Add("KIT_CAP", typeof(string));
                dt_testata_ord.Columns.Add("KIT_TELEFONO", typeof(string));
                dt_testata_ord.Columns.Add("KIT_CELLULARE1", typeof(string));
                dt_testata_ord.Columns.Add("KIT_CELLULARE2", typeof(string));
                dt_testata_ord.Columns.Add("KIT_EMAIL", typeof(string));
                dt_testata_ord.Columns.Add("KIT_CHIUSURA", typeof(string));
                dt_testata_ord.Columns.Add("KIT_ORARI", typeof(string));
                dt_testata_ord.Columns.Add("KIT_TOTALE", typeof(Double));
                dt_testata_ord.Columns.Add("KIT_MARCHI", typeof(string));
                dt_testata_ord.Columns.Add("KIT_NOTA", typeof(string));
                dt_testata_ord.Columns.Add("KIT_INSEGNA", typeof(string));
            }
            // Clearing a freshly built table has no effect; the line is harmless.
            dt_testata_ord.Rows.Clear();
            /// Righe Ordini 
            DataTable dt_righe_ord = new DataTable("LANLENOR_Righe_Ordini");
            // Unlike the header table, NumeroOrdine is a string column here, so the line rows
            // carry the order number as text.
            dt_righe_ord.Columns.Add("Agente", typeof(string));
            dt_righe_ord.Columns.Add("NumeroOrdine", typeof(string));
            dt_righe_ord.Columns.Add("Data_Ordine", typeof(DateTime));
            dt_righe_ord.Columns.Add("Numeroriga", typeof(int));
            dt_righe_ord.Columns.Add("Codice_Articolo_Ordine", typeof(string));
            dt_righe_ord.Columns.Add("Descrizione_Articolo_Ordine", typeof(string));
            dt_righe_ord.Columns.Add("Quantita_Ordine", typeof(double));
            dt_righe_ord.Columns.Add("Qxc_Ordine", typeof(int));
            dt_righe_ord.Columns.Add("UV_Ordine", typeof(string));
            dt_righe_ord.Columns.Add("Prezzo_unitario_ordine", typeof(double));
            dt_righe_ord.Columns.Add("Totale_Riga", typeof(double));
            dt_righe_ord.Columns.Add("Quantita_Omaggio_Ordine", typeof(double));
            dt_righe_ord.Columns.Add("IVA", typeof(double));
            dt_righe_ord.Columns.Add("ScontoP1_ordine", typeof(double));
            dt_righe_ord.Columns.Add("ScontoP2_ordine", typeof(double));
            dt_righe_ord.Columns.Add("ScontoP3_ordine", typeof(double));
            dt_righe_ord.Columns.Add("ScontoP4_ordine", typeof(double));
            dt_righe_ord.Columns.Add("ScontoP5_ordine", typeof(double));
            // ScontoP6–ScontoP9 and magazzino exist only with Raltadex. Whatever
            // f_Nuova_Riga_Ordine writes into them has to respect the same condition.
            if (App.MyApplication.Raltadex)
            {
                dt_righe_ord.Columns.Add("ScontoP6_ordine", typeof(double));
                dt_righe_ord.Columns.Add("ScontoP7_ordine", typeof(double));
                dt_righe_ord.Columns.Add("ScontoP8_ordine", typeof(double));
                dt_righe_ord.Columns.Add("ScontoP9_ordine", typeof(double));
                dt_righe_ord.Columns.Add("magazzino", typeof(string));
            }

            dt_righe_ord.Columns.Add("codicesconto", typeof(string));

            dt_righe_ord.Columns.Add("IDCanvass", typeof(string));
            dt_righe_ord.Columns.Add("ProgCanvass", typeof(string));
            dt_righe_ord.Columns.Add("PrezzoListino", typeof(double));
            dt_righe_ord.Columns.Add("ScontoListino1", typeof(double));
            dt_righe_ord.Columns.Add("ScontoListino2", typeof(double));
            dt_righe_ord.Columns.Add("ScontoListino3", typeof(double));
            dt_righe_ord.Columns.Add("ScontoListino4", typeof(double));
            dt_righe_ord.Columns.Add("AListinoSpeciale", typeof(bool));
            dt_righe_ord.Columns.Add("TotCauzioni", typeof(double));
            dt_righe_ord.Columns.Add("Codiva", typeof(string));
            dt_righe_ord.Columns.Add("Nota", typeof(string));
            dt_righe_ord.Columns.Add("CodiceCauzione", typeof(string));
            dt_righe_ord.Columns.Add("CodiceSconto", typeof(int));
            dt_righe_ord.Columns.Add("Cons_Borsellino", typeof(double));
            dt_righe_ord.Columns.Add("ConsOmaggiBorsellino", typeof(double));
            dt_righe_ord.Columns.Add("CatBors", typeof(string));
            dt_righe_ord.Columns.Add("FlagTiposco_Ordine", typeof(string));
            dt_righe_ord.Columns.Add("CausaleReso", typeof(string));
            dt_righe_ord.Columns.Add("DescrizioneReso", typeof(string));
            dt_righe_ord.Columns.Add("Tipo_sconto1", typeof(string));
            dt_righe_ord.Columns.Add("Tipo_sconto2", typeof(string));
            dt_righe_ord.Columns.Add("Tipo_sconto3", typeof(string));
            dt_righe_ord.Columns.Add("Tipo_sconto4", typeof(string));
            dt_righe_ord.Columns.Add("Provvigione", typeof(double));
            dt_righe_ord.Columns.Add("CodiceListino", typeof(string));
            dt_righe_ord.Columns.Add("Ispettore", typeof(string));
            dt_righe_ord.Columns.Add("Causaleriga", typeof(string));
            dt_righe_ord.Columns.Add("Stato", typeof(string));
            dt_righe_ord.Columns.Add("Maggiorazione", typeof(string));
            dt_righe_ord.Columns.Add("Formato", typeof(string));
            // This column is added only with Cartaria, and it sits before TimeStamp in the column
            // order.
            if (App.MyApplication.Cartaria)
                dt_righe_ord.Columns.Add("Data_Registrazione", typeof(DateTime));

            dt_righe_ord.Columns.Add("TimeStamp", typeof(DateTime));
            dt_righe_ord.Columns.Add("FLAG_SOTTO_GIACENZA", typeof(string));
            dt_righe_ord.Columns.Add("DATA_PROSSIMA", typeof(DateTime));
            dt_righe_ord.Rows.Clear();
            // Holds the discount passed to every line of the current order. It is reset to 0 for
            // each header.
            double Totale_Sconto = 0;
            #region inserisco_righe_ordini
            // Counts the headers returned by the first query. The count is not used later in this
            // method.
            int num_ordini = 0;
            // Eligible headers have Trasmetti other than 'N' and BLOCCATO other than 'X', and no
            // parent order (NOTA_ORDINE_PADRE empty or null); the optional sWhere restricts them
            // to one order. The left join adds customer data. .Result blocks until the
            // asynchronous read completes.
            var lista_ordini = App.myDB.ReadTestata_OrdCliente("Select Testata_Ordine.*, AnagraficaClienti.Codice, AnagraficaClienti.Tipodocumento, AnagraficaClienti.TipoAnagrafica, AnagraficaClienti.CodiceFatt, AnagraficaClienti.Zona as zonacliente, AnagraficaClienti.AGENTE AS AGENTE_ORDINE from Testata_Ordine left outer join AnagraficaClienti on (Testata_Ordine.Codice_Cliente = AnagraficaClienti.Codice) where (Testata_Ordine.Trasmetti <> 'N'  " + sWhere + " AND BLOCCATO <>'X' "
                + "AND"
                + "("
                + "NOTA_ORDINE_PADRE = ''"
                + " or "
                + "NOTA_ORDINE_PADRE is null"
                + ")"
                + ")"
                ).Result;

            //controlli dopo acquisizione
            var insi = new List<string>();
            // Counts the headers one by one. insi is not filled anywhere in this method.
            foreach (var testata_cli in lista_ordini)
            {
                num_ordini += 1;
            }
            // Each order number in insi is set to Trasmetti='N', which the header filter excludes,
            // so such an order would drop out of the second read below.
            if (insi.Count > 0)
            {
                foreach (var no in insi)
                {
                    App.myDB.EseguiQuery("UPDATE TESTATA_ORDINE SET TRASMETTI='N' where NumeroOrdine = " + no);
                }

            }

            // The list is cleared and read again with the same filter, so any Trasmetti updates
            // made just above are already reflected in the result.
            lista_ordini.Clear();
            // Compared with the first query, this one also selects AnagraficaClienti.ScontoFisso2,
            // which later fills Sc1, and it does not select the zonacliente alias. This second
            // result is the one that gets sent.
            lista_ordini = App.myDB.ReadTestata_OrdCliente("Select Testata_Ordine .*, AnagraficaClienti.Codice, AnagraficaClienti.Tipodocumento, AnagraficaClienti.TipoAnagrafica ,AnagraficaClienti.CodiceFatt , AnagraficaClienti.AGENTE AS AGENTE_ORDINE , AnagraficaClienti.ScontoFisso2 from Testata_Ordine left outer join AnagraficaClienti on ( Testata_Ordine.Codice_Cliente = AnagraficaClienti.Codice) where (Testata_Ordine.Trasmetti<>'N' " + sWhere + " AND BLOCCATO <>'X'  "
                 + "AND"
                + "("
                + "  NOTA_ORDINE_PADRE=''"
                + " or "
                + "NOTA_ORDINE_PADRE is null"
                + ")"
                + ")"
                ).Result;


            #endregion


            // For each header: build the header row, add any bonifico and note rows, then add its
            // article lines, in that order.
            foreach (var testata_cli in lista_ordini)
            {
                System.Data.DataRow drordini = dt_testata_ord.NewRow();
                
                // With Cartaria the agent always comes from the parameters. Otherwise the
                // customer's AGENTE_ORDINE is used, with the parameter agent as fallback when it
                // is null; for example, a customer not found by the left join gets the parameter
                // agent.
                if (App.MyApplication.Cartaria)
                    drordini["Agente"] = App.MyApplication.MyParametry.AGENTE; // Agente Primario
                else
                    drordini["Agente"] = (testata_cli.AGENTE_ORDINE == null ? App.MyApplication.MyParametry.AGENTE : testata_cli.AGENTE_ORDINE);

                drordini["NumeroOrdine"] = testata_cli.NumeroOrdine;
                drordini["Data_Ordine"] = testata_cli.Data_Ordine;
                drordini["Data_Consegna"] = testata_cli.Data_Consegna;
                // Formatting to dd/MM/yyyy HH:mm and parsing back drops seconds and fractions. For
                // example, 10:15:42.5 becomes 10:15:00 on the same day. The invariant culture
                // keeps the round trip independent of device settings.
                drordini["Data_Registrazione"] = DateTime.ParseExact(testata_cli.Data_Registrazione.ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture), "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                drordini["Codice_Terminale"] = testata_cli.Codice_Terminale;
                drordini["Tipo_Documento"] = testata_cli.Tipo_Documento;
                // With Cartaria, Codice_Cliente is the joined customer code and ClienteFatt the
                // billing code. Otherwise Codice_Cliente receives the billing code, CodiceFatt.
                if (App.MyApplication.Cartaria)
                {
                    drordini["Codice_Cliente"] = testata_cli.Codice;
                    drordini["ClienteFatt"] = testata_cli.CodiceFatt;
                    // The index "Datatrasmissione" matches the DataTrasmissione column only
                    // through the case-insensitive lookup. The value is the current device time at
                    // packaging.
                    drordini["Datatrasmissione"] = DateTime.Now;
                    drordini["Pagamento"] = testata_cli.Codice_Pagamento;
                } else
                    drordini["Codice_Cliente"] = testata_cli.CodiceFatt;
                drordini["Nome_Cliente1"] = testata_cli.Nome_Cliente1;
                drordini["Codice_Pagamento"] = testata_cli.Codice_Pagamento;
                drordini["Indirizzo"] = testata_cli.Indirizzo;
                drordini["Localita"] = testata_cli.Localita;
                drordini["Cap"] = testata_cli.Cap;
                drordini["Provincia"] = testata_cli.Provincia;
                drordini["Numero_Consegna"] = testata_cli.Numero_Consegna;
                drordini["IVA"] = testata_cli.IVA;
                drordini["TOTALE"] = testata_cli.TOTALE;
                drordini["Stato"] = testata_cli.Stato;
                drordini["Nota"] = testata_cli.Nota;
                drordini["Tiponota"] = testata_cli.Tiponota;
                drordini["zona"] = testata_cli.zona;
                drordini["Vettore"] = testata_cli.Vettore;
                drordini["mionumcons"] = testata_cli.mionumcons;
                drordini["miazonacons"] = testata_cli.miazonacons;
                // With Cartaria, miazonacons is overwritten with the header's Trasporto value,
                // replacing the value written on the line above.
                if (App.MyApplication.Cartaria)
                    drordini["miazonacons"] = testata_cli.Trasporto;
                drordini["Totcauzioni"] = testata_cli.TotCauzioni;
                drordini["BankTransID"] = testata_cli.BankTransID;
                drordini["TipoOrdine"] = testata_cli.tipoordine;
                drordini["CodicePrenotazione"] = testata_cli.CodicePrenotazione;
                drordini["DescrizionePrenotazione"] = testata_cli.DescrizionePrenotazione;
                // totrighe, totpezzi and totcartoni resolve to TotRighe, TotPezzi and TotCartoni
                // through the case-insensitive column lookup.
                drordini["totrighe"] = testata_cli.totrighe;
                drordini["totpezzi"] = testata_cli.totpezzi;
                drordini["totcartoni"] = testata_cli.totcartoni;
                drordini["scontocassa"] = testata_cli.scontocassa;
                drordini["coord_x"] = testata_cli.coord_x;
                drordini["coord_y"] = testata_cli.coord_y;
                // The internal note column is filled from the header's Nota_Ordine_Trasportatore.
                drordini["Nota_Ordine_Interna"] = testata_cli.Nota_Ordine_Trasportatore;

                // The flag becomes true only when the header has a non-blank CodicePrenotazione.
                // For example, "  " trims to empty and leaves it false. It is forwarded to every
                // article line of this order.
                fidoperfuoricitta_allowed = false;
                if (drordini["CodicePrenotazione"].ToString().Trim() != "")
                {
                    fidoperfuoricitta_allowed = true;
                }


                // With Cartaria, the destination code is the joined customer code. Otherwise it is
                // the header's own Codice_Cliente, while Codice_Cliente above carries the billing
                // code.
                if (App.MyApplication.Cartaria)
                {
                    drordini["Codice_Destinazione"] = testata_cli.Codice;
                    drordini["Differito"] = testata_cli.Differito;
                    // Example: Prov_Destinazione "DIFF" with Differito "N" gives Differito "C" and
                    // switches Codice_Cliente from the customer code to the billing code. If
                    // Differito is "S", the values stay as they are.
                    if (testata_cli.Prov_Destinazione == "DIFF" && testata_cli.Differito != "S")
                    {
                        drordini["Differito"] = "C";
                        drordini["Codice_Cliente"] = testata_cli.CodiceFatt;
                    }
                }
                else
                    drordini["Codice_Destinazione"] = testata_cli.Codice_Cliente;
                drordini["Nome_Destinazione"] = testata_cli.Nome_Destinazione;
                drordini["Indirizzo_Destinazione"] = testata_cli.Indirizzo_Destinazione;
                drordini["Localita_Destinazione"] = testata_cli.Localita_Destinazione;
                drordini["Cap_Destinazione"] = testata_cli.Cap_Destinazione;
                drordini["Prov_Destinazione"] = testata_cli.Prov_Destinazione;

                // Abbuono is sent as 0 when the upper-cased company name in the parameters
                // contains the text tested here; otherwise the header's Abbuono is copied. The
                // bonifico row below still uses testata_cli.Abbuono.
                drordini["Abbuono"] = (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARDENIX") >= 0 ?
                    0 : testata_cli.Abbuono);





                drordini["Ispettore"] = testata_cli.Ispettore;
                // Stato, copied from the header a few lines earlier, is overwritten with an empty
                // string on every sent header.
                drordini["Stato"] = "";

                // Raltadex mapping: AUTORIZZATO comes from Tipo_FuoriFido, CONS_ESPRESSA from the
                // header's CIVA5, and DESCRIZIONE_SFORAMENTO from NOTA_MAGAZZINO. SCONTO_RITIRO is
                // always 0.
                if (App.MyApplication.Raltadex)
                {
                    drordini["AUTORIZZATO"] = testata_cli.Tipo_FuoriFido;
                    drordini["CONS_ESPRESSA"] = testata_cli.CIVA5;
                    drordini["SCONTO_RITIRO"] = 0;
                    drordini["DESCRIZIONE_SFORAMENTO"] = testata_cli.NOTA_MAGAZZINO;
                    drordini["KIT_QTA"] = testata_cli.KIT_QTA;
                    drordini["KIT_RAGIONESOCIALE"] = testata_cli.KIT_RAGIONESOCIALE;
                    drordini["KIT_PROPRIETARIO"] = testata_cli.KIT_PROPRIETARIO;
                    drordini["KIT_INDIRIZZO"] = testata_cli.KIT_INDIRIZZO;
                    drordini["KIT_NCIVICO"] = testata_cli.KIT_NCIVICO;
                    drordini["KIT_CITTA"] = testata_cli.KIT_CITTA;
                    drordini["KIT_CAP"] = testata_cli.KIT_CAP;
                    drordini["KIT_TELEFONO"] = testata_cli.KIT_TELEFONO;
                    drordini["KIT_CELLULARE1"] = testata_cli.KIT_CELLULARE1;
                    drordini["KIT_CELLULARE2"] = testata_cli.KIT_CELLULARE2;
                    drordini["KIT_EMAIL"] = testata_cli.KIT_EMAIL;
                    drordini["KIT_CHIUSURA"] = testata_cli.KIT_CHIUSURA;
                    drordini["KIT_EMAIL"] = testata_cli.KIT_EMAIL;
                    drordini["KIT_CHIUSURA"] = testata_cli.KIT_CHIUSURA;
                    drordini["KIT_ORARI"] = testata_cli.KIT_ORARI;
                    drordini["KIT_TOTALE"] = testata_cli.KIT_TOTALE;
                    drordini["KIT_MARCHI"] = testata_cli.KIT_MARCHI;
                    drordini["KIT_NOTA"] = testata_cli.KIT_NOTA;
                    drordini["KIT_INSEGNA"] = testata_cli.KIT_INSEGNA;

                }
                // Outside Raltadex the discount passed to the lines stays 0. With Raltadex it is
                // read back from the scontocassa value just stored in the row.
                Totale_Sconto = 0;
                if (App.MyApplication.Raltadex)
                {
                    Totale_Sconto = drordini["scontocassa"] == null ? 0 : Convert.ToDouble(drordini["scontocassa"].ToString());
                }


                // TimeStamp is the packaging time, not a time taken from the local order.
                drordini["TimeStamp"] = DateTime.Now;
                // Null VAT codes and descriptions become empty strings, so these columns never
                // hold DBNull for them.
                drordini["CIVA1"] = (testata_cli.CIVA1 == null ? "" : testata_cli.CIVA1);
                drordini["CIVA2"] = (testata_cli.CIVA2 == null ? "" : testata_cli.CIVA2);
                drordini["CIVA3"] = (testata_cli.CIVA3 == null ? "" : testata_cli.CIVA3);
                drordini["CIVA4"] = (testata_cli.CIVA4 == null ? "" : testata_cli.CIVA4);
                // The CIVA5 column is filled from the header's Vettore, with null turned into an
                // empty string.
                drordini["CIVA5"] = (testata_cli.Vettore == null ? "" : testata_cli.Vettore);
                drordini["IVAIMPONIBILE1"] = testata_cli.IVAIMPONIBILE1;
                drordini["IVAIMPONIBILE2"] = testata_cli.IVAIMPONIBILE2;
                drordini["IVAIMPONIBILE3"] = testata_cli.IVAIMPONIBILE3;
                drordini["IVAIMPONIBILE4"] = testata_cli.IVAIMPONIBILE4;
                drordini["IVAIMPONIBILE5"] = testata_cli.IVAIMPONIBILE5;
                drordini["IVAIMPOSTA1"] = testata_cli.IVAIMPOSTA1;
                drordini["IVAIMPOSTA2"] = testata_cli.IVAIMPOSTA2;
                drordini["IVAIMPOSTA3"] = testata_cli.IVAIMPOSTA3;
                drordini["IVAIMPOSTA4"] = testata_cli.IVAIMPOSTA4;
                drordini["IVAIMPOSTA5"] = testata_cli.IVAIMPOSTA5;
                drordini["IVADESCRI1"] = (testata_cli.IVADESCRI1 == null ? "" : testata_cli.IVADESCRI1);
                drordini["IVADESCRI2"] = (testata_cli.IVADESCRI2 == null ? "" : testata_cli.IVADESCRI2);
                drordini["IVADESCRI3"] = (testata_cli.IVADESCRI3 == null ? "" : testata_cli.IVADESCRI3);
                drordini["IVADESCRI4"] = (testata_cli.IVADESCRI4 == null ? "" : testata_cli.IVADESCRI4);
                drordini["IVADESCRI5"] = (testata_cli.IVADESCRI5 == null ? "" : testata_cli.IVADESCRI5);
                // TOTOMAGGIO and Sc2–Sc4 are fixed at 0. Sc1 carries the customer's ScontoFisso2
                // from the second query's join.
                drordini["TOTOMAGGIO"] = 0;
                drordini["Sc1"] = testata_cli.ScontoFisso2;
                drordini["Sc2"] = 0;
                drordini["Sc3"] = 0;
                drordini["Sc4"] = 0;
                // The header row is added before its lines. The line rows that follow are filled
                // by the helper methods through the ref row they receive.
                dt_testata_ord.Rows.Add(drordini);

                // estraggo le righe ordine

                var _agente = testata_cli.AGENTE_ORDINE  == null ? 
                    App.MyApplication.MyParametry.AGENTE : testata_cli.AGENTE_ORDINE;
                // Righe di Bonifico
                if (testata_cli.Abbuono != 0 && App.MyApplication.Prinorio)
                {
                    // With Prinorio and a non-zero Abbuono, one extra row built by f_Riga_Bonifico
                    // with type "B" and the abbuono amount is placed ahead of the article lines.
                    System.Data.DataRow drbon = dt_righe_ord.NewRow();
                    f_Riga_Bonifico(App.MyApplication.CodiceBonifico,
                          _agente
                        , testata_cli.Data_Ordine, testata_cli.NumeroOrdine.ToString(), testata_cli.Ispettore, ref drbon, "B", testata_cli.Abbuono);
                    dt_righe_ord.Rows.Add(drbon);
                }

                // With Briravan, a non-blank Nota_Ordine_Trasportatore adds one more row carrying
                // that note. Trim is called on the field directly, so it must not be null when
                // this flag is on.
                if (App.MyApplication.Briravan && testata_cli.Nota_Ordine_Trasportatore.Trim() != "")
                {
                    System.Data.DataRow drnota = dt_righe_ord.NewRow();
                    // The same helper builds the note row, with the fixed article code shown, an
                    // empty Ispettore, the trimmed note in the position used for "B" above, and an
                    // amount of 0.
                    f_Riga_Bonifico(".00001",
                          _agente
                        , testata_cli.Data_Ordine, testata_cli.NumeroOrdine.ToString(), "", ref drnota, testata_cli.Nota_Ordine_Trasportatore.Trim(), 0);
                    dt_righe_ord.Rows.Add(drnota);
                }
               
                // Lines are read per order. Cartaria and the other modes select different joined
                // article fields, such as qxcmin/qxcmax against QxPArt and Accisa.
                List<Righe_Ordini_Art> lista_righeordine = null;

                // The subquery repeats the header filter, so lines are returned only while their
                // header still passes Trasmetti, BLOCCATO and the optional sWhere. The order
                // number is compared as quoted text.
                if (App.MyApplication.Cartaria)
                    lista_righeordine = App.myDB.ReadRighe_OrdArticoli("select righe_ordini.*, Articoli.Codice, Articoli.QxcM as qxcmin, Articoli.QxcC as qxcmax , Articoli.Sottolinea  , Articoli.QxcC as qxcDivC ,Articoli.QxcM as qxcDivM, Articoli.UM ,Articoli.DesMin as UVPZ   from righe_ordini left outer join Articoli on (righe_ordini.Codice_Articolo_Ordine =Articoli.Codice) where numeroordine='" + testata_cli.NumeroOrdine.ToString() + "'"
                        + "  and "
                        + " numeroordine in (select numeroordine from Testata_Ordine where Trasmetti<>'N' " + sWhere + "   "
                                                   + "AND BLOCCATO <>'X' )").Result;
                else
                    lista_righeordine = App.myDB.ReadRighe_OrdArticoli("select righe_ordini.*  , Articoli.Codice    , Articoli.Sottolinea,Articoli.QConf as QxPArt ,Articoli.Accisa  ,  Articoli.QxcC as qxcDivC ,Articoli.QxcM as qxcDivM, Articoli.UM ,Articoli.DesMin as UVPZ   from righe_ordini left outer join Articoli on ( Articoli.Codice = righe_ordini.Codice_Articolo_Ordine) where numeroordine='" + testata_cli.NumeroOrdine.ToString() + "'"
                        +"  and "
                       +" numeroordine in (select numeroordine from Testata_Ordine where Trasmetti<>'N' "+sWhere+"  "
                         +"AND BLOCCATO <>'X' )").Result;

                // Line numbers restart at 1 for each order and advance only when a row is actually
                // added. The bonifico and note rows do not take a number.
                int num_riga = 1;
                // _abbuono stays 0 unless Raltadex sets it to the header Abbuono, and it is passed
                // to every article line of the order.
                double _abbuono = 0;
                // Each stored line can produce an "A" row, an "O" row, both, or neither, depending
                // on the quantities and flags checked below.
                foreach (var rigaord in lista_righeordine)
                {
                    // With Prinorio, only a non-zero ordered quantity makes an "A" row. Without
                    // Prinorio, a zero quantity still makes one if the line has free goods or
                    // Omaggiborsellino. For example, quantity 0 with 3 free units gives an "A" row
                    // only when Prinorio is off.
                    if (rigaord.Quantita_ordine != 0 || ((rigaord.Quantita_Omaggio_ordine !=0 || rigaord.Omaggiborsellino != 0 ) && App.MyApplication.Prinorio == false))
                    {
                        if (App.MyApplication.Raltadex)
                        {
                            _abbuono = testata_cli.Abbuono;
                        }
                        System.Data.DataRow drbon = dt_righe_ord.NewRow();
                        // The "A" row carries the ordered quantity, the order's discount and
                        // abbuono, the reservation flag and the free quantity as the last
                        // argument. The registration date is passed unrounded.
                        f_Nuova_Riga_Ordine(rigaord,
                            _agente
                                , testata_cli.Data_Ordine, testata_cli.Ispettore, ref drbon, "A", num_riga, testata_cli.Data_Registrazione,
                                "", rigaord.Quantita_ordine,
                                "", _abbuono, fidoperfuoricitta_allowed, Totale_Sconto, rigaord.Quantita_Omaggio_ordine);
                        // With Raltadex, an "A" row whose ordered quantity is 0 is built but not
                        // added, so it takes no line number.
                        if (App.MyApplication.Raltadex == false || (App.MyApplication.Raltadex && rigaord.Quantita_ordine != 0))
                        {
                            dt_righe_ord.Rows.Add(drbon);
                            num_riga += 1;
                        }
                    }
                    if (rigaord.Quantita_Omaggio_ordine != 0 && App.MyApplication.Prinorio)
                    {
                        System.Data.DataRow drbon = dt_righe_ord.NewRow();
                        // The "O" row passes 0 for the quantity, the abbuono and the free
                        // quantity; the discount and the reservation flag are still forwarded.
                        f_Nuova_Riga_Ordine(rigaord,
                        _agente
                            , testata_cli.Data_Ordine, testata_cli.Ispettore, ref drbon, "O", num_riga, testata_cli.Data_Registrazione,
                            "",
                            0, "", 0, fidoperfuoricitta_allowed, Totale_Sconto, 0);
                        // The same Raltadex check applies, so with Raltadex an "O" row is added
                        // only when the ordered quantity is non-zero.
                        if (App.MyApplication.Raltadex == false || (App.MyApplication.Raltadex && rigaord.Quantita_ordine != 0))
                        {
                            dt_righe_ord.Rows.Add(drbon);
                            num_riga += 1;
                        }

                    }
                }
            }




            // The incassi table is built with its full schema, but this method adds no rows to it.
            DataTable dt_incassi = new DataTable("LANLENOR_IncassiAgenti");
            dt_incassi.Columns.Add("Agente", typeof(string));
            dt_incassi.Columns.Add("Cliente", typeof(string));
            dt_incassi.Columns.Add("Tipo", typeof(string));
            dt_incassi.Columns.Add("Datascadenza", typeof(DateTime));
            dt_incassi.Columns.Add("Progressivo", typeof(int));
            dt_incassi.Columns.Add("NumeroFattura", typeof(string));
            dt_incassi.Columns.Add("DataFattura", typeof(DateTime));
            dt_incassi.Columns.Add("Incassato", typeof(double));
            dt_incassi.Columns.Add("DataIncasso", typeof(DateTime));
            dt_incassi.Columns.Add("TipoIncasso", typeof(string));
            dt_incassi.Columns.Add("ScadenzaIncasso", typeof(DateTime));
            dt_incassi.Columns.Add("Abi1", typeof(string));
            dt_incassi.Columns.Add("Cab1", typeof(string));
            dt_incassi.Columns.Add("NAssegno", typeof(string));
            dt_incassi.Columns.Add("Abbuono", typeof(double));
            dt_incassi.Columns.Add("Ispettore", typeof(string));
            dt_incassi.Columns.Add("CodiceFatturazione", typeof(string));
            dt_incassi.Columns.Add("Stato", typeof(string));
            dt_incassi.Columns.Add("Seriale", typeof(string));
            dt_incassi.Columns.Add("RegiIva", typeof(int));
            dt_incassi.Columns.Add("NumeroRata", typeof(int));
            dt_incassi.Columns.Add("TotaleDoc", typeof(double));
            dt_incassi.Columns.Add("TimeStamp", typeof(DateTime));
            dt_incassi.Rows.Clear();



            // This table holds order numbers only. Like incassi, it gets no rows in this method.
            DataTable dt_ordiwebdel = new DataTable("Testata_Ordini_Web_Del" );
            dt_ordiwebdel.Columns.Add("NumeroOrd", typeof(string));
            dt_ordiwebdel.Rows.Clear();


            /// CLIENTE 
            DataTable dt_cli = new DataTable("LANLENOR_CLIENTINUOVI_MOD");

            // New or changed customer schema. The table is added to the DataSet with no rows from
            // this method.
            dt_cli.Columns.Add("Agente", typeof(string));
            dt_cli.Columns.Add("Codice", typeof(string));
            dt_cli.Columns.Add("RagioneSociale1", typeof(string));
            dt_cli.Columns.Add("RagioneSociale2", typeof(string));
            dt_cli.Columns.Add("Indirizzo", typeof(string));
            dt_cli.Columns.Add("Citta", typeof(string));
            dt_cli.Columns.Add("Provincia", typeof(string));
            dt_cli.Columns.Add("Cap", typeof(string));
            dt_cli.Columns.Add("Partiva", typeof(string));
            dt_cli.Columns.Add("Pagamento", typeof(string));
            dt_cli.Columns.Add("Scontocassa", typeof(double));
            dt_cli.Columns.Add("ScontoFinanziario", typeof(double));
            dt_cli.Columns.Add("Canale", typeof(string));
            dt_cli.Columns.Add("CodiceListino", typeof(string));
            dt_cli.Columns.Add("NumeroCons", typeof(string));
            dt_cli.Columns.Add("Telefono", typeof(string));
            dt_cli.Columns.Add("Fax", typeof(string));
            dt_cli.Columns.Add("Abi", typeof(string));
            dt_cli.Columns.Add("Cab", typeof(string));
            dt_cli.Columns.Add("Email", typeof(string));
            dt_cli.Columns.Add("TipoCliente", typeof(string));
            dt_cli.Columns.Add("CodiceFatt", typeof(string));
            dt_cli.Columns.Add("Gruppo", typeof(string));
            dt_cli.Columns.Add("FlagFisica", typeof(string));
            dt_cli.Columns.Add("CodiceFiscale", typeof(string));
            dt_cli.Columns.Add("Cellulare", typeof(string));
            dt_cli.Columns.Add("longitudine", typeof(double));
            dt_cli.Columns.Add("latitudine", typeof(double));
            dt_cli.Columns.Add("CodiceMetratura", typeof(string));
            dt_cli.Columns.Add("CodiceRicevimMerce", typeof(string));
            dt_cli.Columns.Add("NoteFattura", typeof(string));
            dt_cli.Columns.Add("NotaCodifica", typeof(string));
            dt_cli.Columns.Add("Tipovisita", typeof(string));
            dt_cli.Columns.Add("GiornoVisita", typeof(int));
            dt_cli.Columns.Add("Oravisita", typeof(string));
            dt_cli.Columns.Add("GGVisita", typeof(string));
            dt_cli.Columns.Add("GGChiusura", typeof(string));
            dt_cli.Columns.Add("TipoAnagrafica", typeof(string));
            dt_cli.Columns.Add("Ispettore", typeof(string));
            dt_cli.Columns.Add("Stato", typeof(string));
            dt_cli.Columns.Add("ISO", typeof(string));
            dt_cli.Columns.Add("TimeStamp", typeof(DateTime));
            dt_cli.Columns.Add("EMAIL_PEC", typeof(string));
            // With CyteVan, the customer table carries extra columns; the schema changes with the
            // flag even though no rows are written here.
            if (App.MyApplication.CyteVan)
            {

                dt_cli.Columns.Add("TPCL12", typeof(string));
                dt_cli.Columns.Add("GRAC12", typeof(string));
                dt_cli.Columns.Add("TMEP12", typeof(string));
                dt_cli.Columns.Add("MQVE12", typeof(double));
                dt_cli.Columns.Add("CAGE04", typeof(string));
                dt_cli.Columns.Add("CDFA04", typeof(string));
                dt_cli.Columns.Add("CDCL04", typeof(string));
                dt_cli.Columns.Add("TIVI04", typeof(string));
                dt_cli.Columns.Add("GIV104", typeof(string));
                dt_cli.Columns.Add("GIV204", typeof(string));
                dt_cli.Columns.Add("GIV304", typeof(string));
                dt_cli.Columns.Add("GIV404", typeof(string));
                dt_cli.Columns.Add("GIV504", typeof(string));
                dt_cli.Columns.Add("GIV604", typeof(string));
                dt_cli.Columns.Add("GIV704", typeof(string));
                dt_cli.Columns.Add("ORV104", typeof(string));
                dt_cli.Columns.Add("ORV204", typeof(string));
                dt_cli.Columns.Add("ORV304", typeof(string));
                dt_cli.Columns.Add("ORV404", typeof(string));
                dt_cli.Columns.Add("ORV504", typeof(string));
                dt_cli.Columns.Add("ORV604", typeof(string));
                dt_cli.Columns.Add("ORV704", typeof(string));
                dt_cli.Columns.Add("GIC104", typeof(string));
                dt_cli.Columns.Add("GIC204", typeof(string));
                dt_cli.Columns.Add("GIC304", typeof(string));
                dt_cli.Columns.Add("GIC404", typeof(string));
                dt_cli.Columns.Add("GIC504", typeof(string));
                dt_cli.Columns.Add("GIC604", typeof(string));
                dt_cli.Columns.Add("GIC704", typeof(string));
                dt_cli.Columns.Add("PECH04", typeof(string));
                dt_cli.Columns.Add("GICO04", typeof(string));
                dt_cli.Columns.Add("PECO04", typeof(string));
                dt_cli.Columns.Add("UPDA04", typeof(string));
                dt_cli.Columns.Add("SGCE04", typeof(string));
                dt_cli.Columns.Add("SGCO04", typeof(string));
                dt_cli.Columns.Add("CIPA12", typeof(string));
            }
            #region ANAGRAFICA NEGATIVA CLIENTE 

            dt_cli.Rows.Clear();

            // The negative-visit table likewise travels with its columns and no rows.
            DataTable dt_negative = new DataTable("LANLENOR_VISITE_NEGATIVE");
            dt_negative.Columns.Add("Agente", typeof(string));
            dt_negative.Columns.Add("Cliente", typeof(string));
            dt_negative.Columns.Add("Data_Visita", typeof(string));
            dt_negative.Columns.Add("Causale", typeof(string));
            dt_negative.Columns.Add("Nota", typeof(string));
            dt_negative.Columns.Add("Ispettore", typeof(string));
            dt_negative.Columns.Add("Codice_Destinazione", typeof(string));
            dt_negative.Columns.Add("Stato", typeof(string));
            dt_negative.Columns.Add("TimeStamp", typeof(DateTime));
            dt_negative.Rows.Clear();
            #endregion 

            #region Annulla ordine
            // The cancellation table has two layouts. Cartaria adds Terminale and IdCancel, and
            // the other modes omit them. No rows are added here.
            DataTable dt_cancellaord = new DataTable("LANLENOR_CLIORDINI");
            if (App.MyApplication.Cartaria)
            {
                dt_cancellaord.Columns.Add("Agente", typeof(string));
                dt_cancellaord.Columns.Add("Terminale", typeof(string));
                dt_cancellaord.Columns.Add("NumeroOrdine", typeof(int));
                dt_cancellaord.Columns.Add("DATAORDINE", typeof(DateTime));
                dt_cancellaord.Columns.Add("CodiceCliente", typeof(string));
                dt_cancellaord.Columns.Add("CodiceDestinazione", typeof(string));
                dt_cancellaord.Columns.Add("Stato", typeof(string));
                dt_cancellaord.Columns.Add("TimeStamp", typeof(DateTime));
                dt_cancellaord.Columns.Add("IdCancel", typeof(string));
            }
            else
            {
                dt_cancellaord.Columns.Add("Agente", typeof(string));
                dt_cancellaord.Columns.Add("NumeroOrdine", typeof(int));
                dt_cancellaord.Columns.Add("DATAORDINE", typeof(DateTime));
                dt_cancellaord.Columns.Add("CodiceCliente", typeof(string));
                dt_cancellaord.Columns.Add("CodiceDestinazione", typeof(string));
                dt_cancellaord.Columns.Add("Stato", typeof(string));
                dt_cancellaord.Columns.Add("TimeStamp", typeof(DateTime));
            }

            #endregion
            dt_cancellaord.Rows.Clear();

            // A one-row table holding the parameter agent code.
            DataTable dt_codageenti = new DataTable("LANLENOR_TERMINALIAGENTI");
            dt_codageenti.Columns.Add("Codice", typeof(string));
            dt_codageenti.Rows.Clear();
            System.Data.DataRow drcodag = dt_codageenti.NewRow();
            drcodag["Codice"] = App.MyApplication.MyParametry.AGENTE;
            dt_codageenti.Rows.Add(drcodag);

            #endregion tAbles

            // The table always holds one row when it reaches this check, so it is added to the
            // DataSet every time.
            if (dt_codageenti.Rows.Count > 0)
            {
                Ds_Comunication.Tables.Add(dt_codageenti);
            }
            // The order of addition fixes the table order inside the DataSet that is passed on:
            // parameters, agent, headers, lines, then the other tables.
            Ds_Comunication.Tables.Add(dt_testata_ord);
            Ds_Comunication.Tables.Add(dt_righe_ord);
            Ds_Comunication.Tables.Add(dt_incassi);
            Ds_Comunication.Tables.Add(dt_cli);
            Ds_Comunication.Tables.Add(dt_negative);
            Ds_Comunication.Tables.Add(dt_cancellaord);
            Ds_Comunication.Tables.Add(dt_ordiwebdel);

            // AcceptChanges marks every row as Unchanged, so the DataSet carries no pending row
            // states when it is passed on.
            Ds_Comunication.AcceptChanges();
            // The completed DataSet is published to the instance field for other members of the
            // partial class.
            this.Ds_Comunication = Ds_Comunication;

            {
                // Receives the DataSet returned by the platform's IDownloadOrdini implementation,
                // which is given the outgoing DataSet, the configured web server address and the
                // "rx" folder under the application directory.
                DataSet dsfile_transfer = null;

                // With Gardenix, every order being sent is marked KIT_NOTA='S' in the local header
                // table before the download call, so the mark is set even if the call later fails.
                if (App.MyApplication.Gardenix)
                {
                    foreach (DataRow dr2 in dt_testata_ord.Rows)
                    {
                        App.myDB.EseguiQuery("UPDATE Testata_Ordine set KIT_NOTA='S' where NumeroOrdine = " + dr2["NumeroOrdine"].ToString());
                    }
                }

                #region richiesta servizio 
                // Scarico aggiornamenti
                try
                {
                    //Standard
                    dsfile_transfer = DependencyService.Get<IDownloadOrdini>().DownloadOrdini(Ds_Comunication, App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER, System.IO.Path.Combine(App.MyApplication.DirApplication, "rx"));

                    // The SetSteps(-2) progress update runs only for full sends; a single-order
                    // send skips it.
                    if (singolo_Ordine == false)
                    {
                        SetSteps(-2);
                    }
                    // A null reply skips all handling. Exceptions from the download or from the
                    // steps below end at the outer catch, which ignores them.
                    if (dsfile_transfer != null)
                    {
                        // The "rx" folder is created if missing before ReadFileFromServer is
                        // handed that path.
                        if (Directory.Exists(System.IO.Path.Combine(App.MyApplication.DirApplication, "rx")) == false)
                        {
                            DirectoryInfo di = Directory.CreateDirectory(System.IO.Path.Combine(App.MyApplication.DirApplication, "rx"));
                        }
                        // A FileTransfer table in the reply selects file-based retrieval. Without
                        // it, the reply itself is treated as the result.
                        if (dsfile_transfer.Tables["FileTransfer"] != null)
                        {
                            try
                            {
                                // Failures inside the file retrieval are caught and ignored by the
                                // inner catch, and then no worker thread is started.
                                dt_ret = ReadFileFromServer(dsfile_transfer, System.IO.Path.Combine(App.MyApplication.DirApplication, "rx"));
                                if (dt_ret != null)
                                {
                                    // ThreadStart passes no arguments, so the result travels
                                    // through the dt_ret field set just before. The thread is only
                                    // started when dt_ret is not null.
                                    ThreadStart tstmess = new ThreadStart(P_AcquisisciDataSet);
                                    Thread aptmess = new Thread(tstmess);
                                    aptmess.Start();
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // The reply DataSet goes directly into dt_ret before P_AcquisisciEsito
                            // is started on its own thread. Trasmetti returns without waiting for
                            // that thread.
                            dt_ret = dsfile_transfer;
                            ThreadStart tstmess = new ThreadStart(P_AcquisisciEsito);
                            Thread aptmess = new Thread(tstmess);
                            aptmess.Start();
                        }
                    }

                }
                catch (Exception)
                {
                }
                #endregion


            }

        }
    }
}
