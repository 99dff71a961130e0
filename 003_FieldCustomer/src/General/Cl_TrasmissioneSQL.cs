/*
 * Handles data exchange with a web service for the field app. swebservice holds the service
 * address: Verifica_Web_Service checks that it can be reached through a platform service, and
 * DownloadOrdini and ReadAggiornamenti both work against the rx folder under the application
 * directory. Each static F_record_Row_ method turns one DataRow of a received DataSet into one
 * model object, trims most text and replaces DBNull with an empty string, zero, a DateTime bound
 * or a fixed default. Several converters read flags on App.MyApplication or its parameters, so
 * those must be loaded before any row is converted. SetSteps passes the current bystep value on to
 * WillUpdateSteps handlers.
 */
using System;
using System.Timers;
using System.Data;
using Xamarin.Forms;
using SQLite;
using Newtonsoft.Json;
using System.IO ;
using FieldCustomer.Models;
using Syncfusion.XForms.ProgressBar;

using System.Security.Cryptography.X509Certificates;
using Rebex.Net;
using System.Net.Security;
using System.Security.Authentication;

using Rebex;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {

        /// <summary>
        /// Service address used by both the reachability check and the order download; neither
        /// method sets it, so it must be assigned before either is called.
        /// </summary>
        public string swebservice;

        bool acquisito_canvass;

        bool ricevuto_ordine;

        DataSet dt_ret = null;

        System.Data.DataSet Ds_Comunication;

        bool singolo_Ordine;

        bool Trasmetti_incassi;

        bool Ricevi_Aggiornamenti;

        Editor edt;

        /// <summary>
        /// Step number that SetSteps boxes and hands to WillUpdateSteps as the sender, so handlers
        /// read the step from the sender argument.
        /// </summary>
        int bystep;

        SfStepProgressBar timelineimport;

        /// <summary>
        /// Declared as a plain delegate field rather than an event, so outside code can assign it
        /// directly as well as add to it; SetSteps invokes it.
        /// </summary>
        public EventHandler<EventArgs> WillUpdateSteps;
        public event EventHandler<EventArgs> WillStopEvent;

        /// <summary>
        /// Has no body, so disposing releases nothing; it only lets instances be used in a using
        /// block.
        /// </summary>
        public void Dispose()
        {
        }

        public Cl_TrasmissioneSQL()
        {
        }

        /// <summary>
        /// Has the event-handler signature so it can be attached to an event such as a timer tick;
        /// Sender and evt are ignored, and only bystep is passed on.
        /// </summary>
        private void SetSteps(object Sender, EventArgs evt)
        {
            // With no handler attached the delegate is null, and calling it would throw
            // NullReferenceException; the check turns that case into a no-op.
            if (WillUpdateSteps != null)
            {
                WillUpdateSteps(bystep, new EventArgs());
            }
        }

        /// <summary>
        /// Resolves the platform implementation through the Xamarin.Forms DependencyService and
        /// returns its answer for swebservice unchanged.
        /// </summary>
        public bool Verifica_Web_Service()
        {
            // An implementation of the interface must be registered for the running platform;
            // DependencyService.Get returns null otherwise and the call on the next line would
            // throw.
            IVerifica_Internet_Web_Service dp = DependencyService.Get<IVerifica_Internet_Web_Service>();
            return dp.Verifica_Internet_Web_Service(swebservice);
        }

        /// <summary>
        /// Download dei files degli ordini dal webservice
        /// </summary>
        /// <param name="dordini"></param>
        /// <returns></returns>
        public DataSet DownloadOrdini(DataSet dordini)
        {
            IDownloadOrdini dp = DependencyService.Get<IDownloadOrdini>();
            // The target folder is rx under DirApplication; Path.Combine adds the separator, so a
            // DirApplication of /data/app gives /data/app/rx.
            return dp.DownloadOrdini(dordini, swebservice, System.IO.Path.Combine(App.MyApplication.DirApplication, "rx"));
        }

        /// <summary>
        /// Uses the same rx folder as DownloadOrdini, so both methods read and write one location.
        /// </summary>
        public DataSet ReadAggiornamenti(DataSet dsret)
        {
            // Aggiornamento dei files del dataset
            return ReadFileFromServer(dsret, System.IO.Path.Combine(App.MyApplication.DirApplication, "rx")) ;
        }

        static LANLENOR_SCOCAR F_record_Row_LANLENOR_SCOCAR(DataRow dtrow)
        {
            LANLENOR_SCOCAR dporg = new LANLENOR_SCOCAR()
            {

                Codice = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim(),
                Descrizione = dtrow["Descrizione"] == DBNull.Value ? "" : dtrow["Descrizione"].ToString().Trim(),
                Macroreparto = dtrow["Macroreparto"] == DBNull.Value ? "" : dtrow["Macroreparto"].ToString().Trim(),
                SOGLIA_PALLET = dtrow["SOGLIA_PALLET"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["SOGLIA_PALLET"].ToString()),
                SCONTO_PERC = dtrow["SCONTO_PERC"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["SCONTO_PERC"].ToString())
            };

            return dporg;

        }

        /// <summary>
        /// Maps a price-list and department margin row to a commission record: CodiceListino fills
        /// CLIENTE, CodiceMacroreparto fills ARTICOLO and Margine fills SCONTO, while the agent
        /// code comes from the TERMINALE parameter and not from the row.
        /// </summary>
        static SIAPROVVIGIONI F_record_Row_LANLENOR_PROVVIGIONI(DataRow dtrow)
        {
            SIAPROVVIGIONI dporg = new SIAPROVVIGIONI()
            {
                CodiceAgente = App.MyApplication.MyParametry.TERMINALE,
                CLIENTE = dtrow["CodiceListino"] == DBNull.Value ? "" : dtrow["CodiceListino"].ToString().Trim(),
                ARTICOLO = dtrow["CodiceMacroreparto"] == DBNull.Value ? "" : dtrow["CodiceMacroreparto"].ToString().Trim(),
                SCONTO = dtrow["Margine"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Margine"].ToString()),
                PROVVIGIONE = dtrow["PROVVIGIONE"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["PROVVIGIONE"].ToString())
            };

            return dporg;

        }
        /// <summary>
        /// All four columns are text, trimmed, with DBNull as an empty string, so this converter
        /// cannot throw on a null value.
        /// </summary>
        static REGIONI F_record_Row_REGIONI(DataRow dtrow)
        {
            REGIONI dporg = new REGIONI()
            {

                Codice = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim(),
                Regione = dtrow["Regione"] == DBNull.Value ? "" : dtrow["Regione"].ToString().Trim(),
                CodProv = dtrow["CodProv"] == DBNull.Value ? "" : dtrow["CodProv"].ToString().Trim(),
                Zona = dtrow["Zona"] == DBNull.Value ? "" : dtrow["Zona"].ToString().Trim()
            };

            return dporg;

        }
        /// <summary>
        /// Only the list code, description, empty-container code and CAUZIONECASSA come from the
        /// row; BOTTPERCAS is fixed at 1, and the bottle deposit and both mercuriale values are
        /// fixed at 0.
        /// </summary>
        static SIALISCAU F_record_Row_SIALISCAU(DataRow dtrow)
        {
            SIALISCAU dporg = new SIALISCAU()
            {

                CODICELISTINO = dtrow["CODICELISTINO"] == DBNull.Value ? "" : dtrow["CODICELISTINO"].ToString().Trim(),

                DESCRIZIONE = dtrow["Descrizione"] == DBNull.Value ? "" : dtrow["Descrizione"].ToString().Trim(),

                BOTTPERCAS = Convert.ToInt32(1),

                CAUZIONEBOTTIGLIA = Convert.ToDouble(0),

                CODICEVUOTO = dtrow["CODICEVUOTO"] == DBNull.Value ? "" : dtrow["CODICEVUOTO"].ToString().Trim(),

                MERCURIALEBOTTIGLIA = Convert.ToDouble(0),

                MERCURIALECASSA = Convert.ToDouble(0),

                CAUZIONECASSA = dtrow["CAUZIONECASSA"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["CAUZIONECASSA"].ToString()),

            };

            return dporg;

        }

        /// <summary>
        /// The GIV, ORV and GIC columns carry a digit for the weekday before the 04 suffix, running
        /// from 1 for Lunedi to 7 for Domenica; so GIV304 fills Mercoledi and GIC704 fills
        /// Chiusura_Domenica. The three key fields are trimmed but the per-day values are not, so
        /// any padding in the source stays in them.
        /// </summary>
        static SIAGIRI_CHIUSURE F_record_Row_SIAGIRI_CHIUSURE(DataRow dtrow)
        {
            SIAGIRI_CHIUSURE dporg = new SIAGIRI_CHIUSURE()
            {
                ClienteFatturazione = dtrow["CDFA04"] == DBNull.Value ? "" : dtrow["CDFA04"].ToString().Trim(),
                ClienteDestinazione = dtrow["CDCL04"] == DBNull.Value ? "" : dtrow["CDCL04"].ToString().Trim(),
                TipoVisita = dtrow["TIVI04"] == DBNull.Value ? "" : dtrow["TIVI04"].ToString().Trim(),
                Lunedi = dtrow["GIV104"] == DBNull.Value ? "" : dtrow["GIV104"].ToString(),
                Martedi = dtrow["GIV204"] == DBNull.Value ? "" : dtrow["GIV204"].ToString(),
                Mercoledi = dtrow["GIV304"] == DBNull.Value ? "" : dtrow["GIV304"].ToString(),
                Giovedi = dtrow["GIV404"] == DBNull.Value ? "" : dtrow["GIV404"].ToString(),
                Venerdi = dtrow["GIV504"] == DBNull.Value ? "" : dtrow["GIV504"].ToString(),
                Sabato = dtrow["GIV604"] == DBNull.Value ? "" : dtrow["GIV604"].ToString(),
                Domenica = dtrow["GIV704"] == DBNull.Value ? "" : dtrow["GIV704"].ToString(),
                OraVisita_Lunedi = dtrow["ORV104"] == DBNull.Value ? "" : dtrow["ORV104"].ToString(),
                OraVisita_Martedi = dtrow["ORV204"] == DBNull.Value ? "" : dtrow["ORV204"].ToString(),
                Ora_Visita_Mercoledi = dtrow["ORV304"] == DBNull.Value ? "" : dtrow["ORV304"].ToString(),
                Ora_Visita_Giovedi = dtrow["ORV404"] == DBNull.Value ? "" : dtrow["ORV404"].ToString(),
                Ora_Visita_Venerdi = dtrow["ORV504"] == DBNull.Value ? "" : dtrow["ORV504"].ToString(),
                Ora_Visita_Sabato = dtrow["ORV604"] == DBNull.Value ? "" : dtrow["ORV604"].ToString(),
                Ora_Visita_Domenica = dtrow["ORV704"] == DBNull.Value ? "" : dtrow["ORV704"].ToString(),

                Chiusura_Lunedi = dtrow["GIC104"] == DBNull.Value ? "" : dtrow["GIC104"].ToString(),
                Chiusura_Martedi = dtrow["GIC204"] == DBNull.Value ? "" : dtrow["GIC204"].ToString(),
                Chiusura_Mercoledi = dtrow["GIC304"] == DBNull.Value ? "" : dtrow["GIC304"].ToString(),
                Chiusura_Giovedi = dtrow["GIC404"] == DBNull.Value ? "" : dtrow["GIC404"].ToString(),
                Chiusura_Venerdi = dtrow["GIC504"] == DBNull.Value ? "" : dtrow["GIC504"].ToString(),
                Chiusura_Sabato = dtrow["GIC604"] == DBNull.Value ? "" : dtrow["GIC604"].ToString(),
                Chiusura_Domenica = dtrow["GIC704"] == DBNull.Value ? "" : dtrow["GIC704"].ToString()
            };

            return dporg;
            

        }

        /// <summary>
        /// Same text handling as the SCOCAR converter for the shared Codice, Descrizione and
        /// Macroreparto columns, without the numeric fields.
        /// </summary>
        static LANLENOR_CFGGRP F_record_Row_LANLENOR_CFGGRP(DataRow dtrow)
        {
            LANLENOR_CFGGRP dporg = new LANLENOR_CFGGRP()
            {

                Codice = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim(),
                Descrizione = dtrow["Descrizione"] == DBNull.Value ? "" : dtrow["Descrizione"].ToString().Trim(),
                Macroreparto = dtrow["Macroreparto"] == DBNull.Value ? "" : dtrow["Macroreparto"].ToString().Trim()
            };

            return dporg;

        }

        /// <summary>
        /// LitriDa and LitriA become 0 when null, so a row with both bounds null reads as a range
        /// from 0 to 0 litres.
        /// </summary>
        static COSTITrasporto F_record_Row_COSTITrasporto(DataRow dtrow)
        {
            COSTITrasporto dporg = new COSTITrasporto()
            {
                Codice = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim(),
                Regione = dtrow["Regione"] == DBNull.Value ? "" : dtrow["Regione"].ToString().Trim(),
                LitriDa = dtrow["LitriDa"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["LitriDa"].ToString().Trim()),
                LitriA =  dtrow["LitriA"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["LitriA"].ToString().Trim()),
                Costo = dtrow["Costo"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Costo"].ToString().Trim())
            };

            return dporg;

        }

        /// <summary>
        /// Builds an agent budget record: CodBors becomes the customer category and Saldo the
        /// invoiced amount, while the consumed amounts start at zero and the product category is
        /// fixed.
        /// </summary>
        static SIABORS F_record_Row_BORSELLINO_AGENTE(DataRow dtrow)
        {
            SIABORS dporg = new SIABORS();
            dporg.AGENTE = dtrow["CodAge"] == DBNull.Value ? "" : dtrow["CodAge"].ToString().Trim();
            dporg.CATCLIENTE = dtrow["CodBors"] == DBNull.Value ? "" : dtrow["CodBors"].ToString().Trim();
            dporg.ANNO = dtrow["Anno"] == DBNull.Value ? "" : dtrow["Anno"].ToString().Trim();
            dporg.MESE = dtrow["Mese"] == DBNull.Value ? "" : dtrow["Mese"].ToString().Trim();
            dporg.FATTURATO = dtrow["Saldo"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Saldo"].ToString().Trim());
            dporg.CONSFATTURATO = 0 ;
            dporg.CONSOMAGGI = 0;
            // Discounts are enabled for every category except the one coded POS; the comparison
            // runs on the trimmed value and is case-sensitive, so pos keeps S.
            dporg.ABILITA_SC = "S";
            if (dporg.CATCLIENTE == "POS")
            {
                dporg.ABILITA_SC = "N";
            }
            dporg.ABILITA_OMA = "S";
            // Pads the month to two digits: 3 becomes 03, 12 stays 12, and a null month, which is
            // an empty string, becomes 00.
            dporg.MESE = dporg.MESE.PadLeft(2, '0');
            dporg.CATPRODOTTO = "01";
            return dporg;
            

        }

        /// <summary>
        /// Massimale becomes 0 when null; CausaleSconto is the only text column here that is not
        /// trimmed.
        /// </summary>
        static BORSELLINO_REPARTO F_record_Row_BORSELLINO_REPARTO(DataRow dtrow)
        {
            BORSELLINO_REPARTO dporg = new BORSELLINO_REPARTO()
            {
                
                CodBors = dtrow["CodBors"] == DBNull.Value ? "" : dtrow["CodBors"].ToString().Trim(),
                DscBors = dtrow["DscBors"] == DBNull.Value ? "" : dtrow["DscBors"].ToString().Trim(),
                Macroreparto = dtrow["Macroreparto"] == DBNull.Value ? "" : dtrow["Macroreparto"].ToString().Trim(),
                StarterKit = dtrow["StarterKit"] == DBNull.Value ? "" : dtrow["StarterKit"].ToString().Trim(),
                Reso = dtrow["Reso"] == DBNull.Value ? "" : dtrow["Reso"].ToString().Trim(),
                Massimale = dtrow["Massimale"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Massimale"].ToString().Trim()),
                CausaleSconto = dtrow["CausaleSconto"] == DBNull.Value ? "" : dtrow["CausaleSconto"].ToString(),

            };
            return dporg;

        }


        /// <summary>
        /// Null OraDal and OraAl become DateTime.MinValue, while GiornoAdd1 and GiornoAdd2 default
        /// to 1 rather than 0; BUSINESS_UNIT is always empty here.
        /// </summary>
        static CALCOLO_DATE_AXD F_record_Row_CALCOLO_DATE_AXD(DataRow dtrow)
        {
            CALCOLO_DATE_AXD dporg = new CALCOLO_DATE_AXD()
            {
                BUSINESS_UNIT = "",
                Codice = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim(),
                Ora_Dal = dtrow["OraDal"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["OraDal"].ToString().Trim()),
                Ora_Al = dtrow["OraAl"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["OraAl"].ToString().Trim()),
                GiornoAdd1 =   dtrow["GiornoAdd1"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["GiornoAdd1"].ToString().Trim()),
                GiornoAdd2 = dtrow["GiornoAdd2"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["GiornoAdd2"].ToString().Trim()),
            };
            return dporg;

        }

        /// <summary>
        /// The Giorno column feeds both NumeroGiro as text and Giorno as an integer: a row with
        /// Giorno 3 gives NumeroGiro 3 and Giorno 3, and a null gives an empty NumeroGiro with
        /// Giorno 1. NumSeq is always left empty.
        /// </summary>
        static GIRICONSEGNA F_record_Row_GIRICONSEGNA_STandard(DataRow dtrow)
        {
            GIRICONSEGNA dporg = new GIRICONSEGNA()
            {

                Cliente = dtrow["Cliente"] == DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim(),
                Consegnatario = dtrow["Consegnatario"] == DBNull.Value ? "" : dtrow["Consegnatario"].ToString().Trim(),
                NumeroGiro = dtrow["Giorno"] == DBNull.Value ? "" : dtrow["Giorno"].ToString().Trim(),
                NumSeq = "",
                Giorno = dtrow["Giorno"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["Giorno"].ToString().Trim())
            };

            return dporg;

        }

        /// <summary>
        /// IDGiro fills both Consegnatario and NumeroGiro, and Posiz becomes the sequence text; a
        /// null GiornoSett gives day 1.
        /// </summary>
        static GIRICONSEGNA F_record_Row_GIRICONSEGNA(DataRow dtrow)
        {
            GIRICONSEGNA dporg = new GIRICONSEGNA();
            dporg.Cliente = dtrow["IDClifor"] == DBNull.Value ? "" : dtrow["IDClifor"].ToString().Trim();
            dporg.Consegnatario = dtrow["IDGiro"] == DBNull.Value ? "" : dtrow["IDGiro"].ToString().Trim();
            dporg.NumeroGiro = dtrow["IDGiro"] == DBNull.Value ? "" : dtrow["IDGiro"].ToString().Trim();
            dporg.NumSeq = dtrow["Posiz"] == DBNull.Value ? "" : dtrow["Posiz"].ToString().Trim();
            dporg.Giorno = dtrow["GiornoSett"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["GiornoSett"].ToString().Trim());
            // When Briravan is set, day numbers of 2 or more move down by one: GiornoSett 2
            // becomes 1 and 7 becomes 6, while 1 stays 1, so both 1 and 2 end up as day 1.
            if (App.MyApplication.Briravan)
            {
                if (dporg.Giorno >= 2)
                {
                    dporg.Giorno = dporg.Giorno - 1;
                }
            }

            return dporg;

        }

        /// <summary>
        /// Applies the same day shift as the delivery-route converter but without checking
        /// Briravan; the agent comes from the AGENTE parameter, SETTIMANA is fixed at 1, and a null
        /// posiz gives PROGRESSIVO 0.
        /// </summary>
        static GIRVIS F_record_Row_GIRVIS_Briravan(DataRow dtrow)
        {
            GIRVIS dporg = new GIRVIS();
            dporg.AGENTE = App.MyApplication.MyParametry.AGENTE;
            dporg.CLIENTE = dtrow["IDClifor"] == DBNull.Value ? "" : dtrow["IDClifor"].ToString().Trim();
            dporg.GIORNO = dtrow["GiornoSett"] == DBNull.Value ? 1 : Convert.ToInt32(dtrow["GiornoSett"].ToString().Trim());
            dporg.PROGRESSIVO = dtrow["posiz"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["posiz"].ToString().Trim());
            dporg.SETTIMANA = 1;
            if (dporg.GIORNO >= 2)
            {
                dporg.GIORNO = dporg.GIORNO - 1;
            }

            return dporg;

        }

        /// <summary>
        /// QTA_MAX is parsed with Convert.ToInt32 on its string form, so an integer string converts
        /// but a decimal string such as 5.0 throws FormatException; DBNull gives 0.
        /// </summary>
        static CANVASSM_MAX_QTA F_record_Row_LANLENOR_MAX_QTA(DataRow dtrow)
        {
            CANVASSM_MAX_QTA dporg = new CANVASSM_MAX_QTA()
            {
                ID = dtrow["ID"] == DBNull.Value ? "" : dtrow["ID"].ToString().Trim(),
                PROGRESSIVO = dtrow["PROGRESSIVO"] == DBNull.Value ? "" : dtrow["PROGRESSIVO"].ToString().Trim(),
                CODICE_GRUPPO = dtrow["CODICE_GRUPPO"] == DBNull.Value ? "" : dtrow["CODICE_GRUPPO"].ToString().Trim(),
                QTA_MAX = dtrow["QTA_MAX"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["QTA_MAX"].ToString())
            };

            return dporg;

        }

        /// <summary>
        /// Null Dal becomes DateTime.MinValue and null Al becomes DateTime.MaxValue, so a missing
        /// bound leaves the canvass period open on that side; Soglia, Sconto and Omaggi default to
        /// 1 rather than 0 when null.
        /// </summary>
        static CANVASSM F_record_Row_Canvassm(DataRow dtrow)
        {
            CANVASSM dporg = new CANVASSM();
            dporg.ID = dtrow["ID"] == DBNull.Value ? "" : dtrow["ID"].ToString().Trim();
            dporg.PROGRESSIVO = dtrow["PROGRESSIVO"] == DBNull.Value ? "" : dtrow["PROGRESSIVO"].ToString().Trim();
            dporg.DESCRIZIONE = dtrow["DESCRIZIONE"] == DBNull.Value ? "" : dtrow["DESCRIZIONE"].ToString().Trim();
            dporg.Dal = dtrow["Dal"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Dal"].ToString());
            dporg.Al = dtrow["Al"] == DBNull.Value ? DateTime.MaxValue : Convert.ToDateTime(dtrow["Al"].ToString());
            dporg.Tutti = dtrow["Tutti"] == DBNull.Value ? "" : dtrow["Tutti"].ToString().Trim();
            dporg.Canale = dtrow["Canale"] == DBNull.Value ? "" : dtrow["Canale"].ToString().Trim();
            dporg.Filiale = dtrow["Filiale"] == DBNull.Value ? "" : dtrow["Filiale"].ToString().Trim();
            dporg.Agente = dtrow["Agente"] == DBNull.Value ? "" : dtrow["Agente"].ToString().Trim();
            dporg.Tipocliente = dtrow["Tipocliente"] == DBNull.Value ? "" : dtrow["Tipocliente"].ToString().Trim();
            dporg.Cliente = dtrow["Cliente"] == DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
            dporg.Soglia = dtrow["Soglia"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["Soglia"].ToString());
            dporg.Tiposconto = dtrow["Tiposconto"] == DBNull.Value ? "" : dtrow["Tiposconto"].ToString().Trim() ;
            dporg.Ok = "";
            dporg.Obbligatorio = dtrow["Obbligatorio"] == DBNull.Value ? "" : dtrow["Obbligatorio"].ToString().Trim();
            dporg.Sottocanale = dtrow["Sottocanale"] == DBNull.Value ? "" : dtrow["Sottocanale"].ToString().Trim();
            dporg.Tipologia = dtrow["Tipologia"] == DBNull.Value ? "" : dtrow["Tipologia"].ToString().Trim();
            dporg.Flag1 = dtrow["Flag1"] == DBNull.Value ? "": dtrow["Flag1"].ToString().Trim();
            dporg.Flag2 = dtrow["Flag2"] == DBNull.Value ? "" : dtrow["Flag2"].ToString().Trim();
            dporg.Flag3 = dtrow["Flag3"] == DBNull.Value ? "" : dtrow["Flag3"].ToString().Trim();
            dporg.Flag4 = dtrow["Flag4"] == DBNull.Value ? "" : dtrow["Flag4"].ToString().Trim();
            dporg.Flag5 = dtrow["Flag5"] == DBNull.Value ? "" : dtrow["Flag5"].ToString().Trim();
            dporg.Flag6 = dtrow["Flag6"] == DBNull.Value ? "" : dtrow["Flag6"].ToString().Trim();
            dporg.Flag7 = dtrow["Flag7"] == DBNull.Value ? "" : dtrow["Flag7"].ToString().Trim();
            dporg.Flag8 = dtrow["Flag8"] == DBNull.Value ? "" : dtrow["Flag8"].ToString().Trim();

            dporg.Filiale2 = dtrow["Filiale2"] == DBNull.Value ? "" : dtrow["Filiale2"].ToString().Trim();
            // With Prinorio set, Filiale2 is replaced by the trimmed ID_PRENOTAZIONE column, so
            // that column must exist in the row.
            if (App.MyApplication.Prinorio)
            {
                dporg.Filiale2 = dtrow["ID_PRENOTAZIONE"] == DBNull.Value ? "" : dtrow["ID_PRENOTAZIONE"].ToString().Trim();
            }

            dporg.Listino = dtrow["Listino"] == DBNull.Value ? "" : dtrow["Listino"].ToString().Trim();
            // Because && binds tighter than ||, the list code is cleared either when it is TT and
            // Lorbedor_Lek is set, or for every row whatever its list code when the company name
            // contains SERRA in any letter case.
            if (dporg.Listino == "TT" && App.MyApplication.Lorbedor_Lek || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
            {
                // codice listino TT 
                dporg.Listino = "";

            }

            dporg.NOTA_CANVASS = dtrow["NOTA_CANVASS"] == DBNull.Value ? "" : dtrow["NOTA_CANVASS"].ToString().Trim();
            dporg.PREZZIIW = "";
            dporg.Escludi_Sconto_Logistico = "";
            dporg.Escludi_Sconto_Quantita = "";
            dporg.Sconto = dtrow["Sconto"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["Sconto"].ToString());
            dporg.Omaggi = dtrow["Omaggi"] == DBNull.Value ? 1 : Convert.ToDouble(dtrow["Omaggi"].ToString());
            dporg.Descrizionecanale = "";
            dporg.Nomeagente = "";
            dporg.Nomecliente = "";
            dporg.BUSINESS_UNIT = "";
            // With Cartaria set, the customer and agent read from the row are cleared, so the
            // record no longer carries a customer or an agent.
            if (App.MyApplication.Cartaria)
            {
                dporg.Cliente = "";
                dporg.Agente = "";
            }

            if (dporg.Filiale2.Trim() != "")
            {
                dporg.Filiale2 = dporg.Filiale2;
            }

            // With Raltadex set, MonoCodVen and MonoCodQta equal to exactly Y give F in Flag8 and
            // Flag5; any other value, including y or null, gives an empty string, which replaces
            // what the Flag columns held.
            if (App.MyApplication.Raltadex)
            {
                dporg.Flag8 = dtrow["MonoCodVen"] == DBNull.Value ? "" : dtrow["MonoCodVen"].ToString() == "Y" ? "F" : "";
                dporg.Flag5 = dtrow["MonoCodQta"] == DBNull.Value ? "" : dtrow["MonoCodQta"].ToString() == "Y" ? "F" : "";
            }

            // All five reset flags start at S; only under Raltadex are they read from the row,
            // where a null gives an empty string rather than S, and BUSINESS_UNIT is read as well.
            dporg.AZZERA_SC1 = "S";
            dporg.AZZERA_SC2 = "S";
            dporg.AZZERA_SC3 = "S";
            dporg.AZZERA_SC4 = "S";
            dporg.AZZERA_SC5 = "S";

            if (App.MyApplication.Raltadex)
            {
                dporg.AZZERA_SC1 = dtrow["AZZERA_SC_1"] == DBNull.Value ? "" : dtrow["AZZERA_SC_1"].ToString();
                dporg.AZZERA_SC2 = dtrow["AZZERA_SC_2"] == DBNull.Value ? "" : dtrow["AZZERA_SC_2"].ToString();
                dporg.AZZERA_SC3 = dtrow["AZZERA_SC_3"] == DBNull.Value ? "" : dtrow["AZZERA_SC_3"].ToString();
                dporg.AZZERA_SC4 = dtrow["AZZERA_SC_4"] == DBNull.Value ? "" : dtrow["AZZERA_SC_4"].ToString();
                dporg.AZZERA_SC5 = dtrow["AZZERA_SC_5"] == DBNull.Value ? "" : dtrow["AZZERA_SC_5"].ToString();
                dporg.BUSINESS_UNIT = dtrow["BUSINESS_UNIT"] == DBNull.Value ? "" : dtrow["BUSINESS_UNIT"].ToString().Trim();
            }

            // Under Serra an empty Tiposconto becomes T; this checks the Serra flag, not the
            // company-name test applied to the list code above.
            if (App.MyApplication.Serra)
            {
                if (dporg.Tiposconto.Trim() == "")
                {
                    dporg.Tiposconto = "T" ;   // solo con sconti su testata 
                }

            }

            // A company name containing DIAMETRO in any letter case sets Flag7 to S, overriding
            // the value read from the row.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DIAMETRO") >= 0)
            {
                dporg.Flag7 = "S";
            }
            return dporg;

        }


    }
}
