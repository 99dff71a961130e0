/*
 * Holds application-wide state for the field app and computes delivery dates and order-line
 * prices. The constructor gets the device data folder through the Xamarin.Forms DependencyService
 * and creates the photo and PDF subfolders when they are absent. Calcola_DataCons builds a first
 * delivery date from the clock and MyParametry, then passes it by reference to F_Giro_Default,
 * which moves it onto a weekday found in the customer's route list. f_tot_riga and f_PrNetto run
 * the same chain on a TableArticoli: cascading discounts, division by pieces, cash discount, extra
 * charges and VAT on sold and free goods, then scaling by the unit of sale. They return the amount
 * and fill deposit, weight and VAT through ref parameters, reading flags, MyParametry and MyOrder
 * from App.MyApplication rather than from this instance, so that object must be loaded before they
 * run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using Newtonsoft.Json;
using FieldCustomer.Models;

namespace FieldCustomer.General
{
    /// <summary>
    /// Plain holder of configuration and session data; besides data fields it carries feature flags
    /// that switch branches in the date and pricing methods below.
    /// </summary>
    public class Cl_Application
    {

        

        #region "Variabili "
       
        public int Type_Canvass = 100;
        public string VersioneSoftware = "1.0";
        public string DirApplication { get; set; }
        public string DirPDF { get; set; }
        public string DirPhoto { get; set; }
        public string filelogo = "";
        public string Ordine_Piu_Recente_trasmesso="";

        public string Tipo_Azienda { get; set; }
        public int Decimali { get; set; }
        /// <summary>
        /// Backing field for List_Tuttiprodotti; the constructor starts it as an empty list, so it
        /// is null only if null is assigned later.
        /// </summary>
        private List<QUERY_RICERCA_PRODOTTI> list_tutti_prodotti;
        public List<QUERY_RICERCA_PRODOTTI> List_Tuttiprodotti
        {
            get { return list_tutti_prodotti; }
            set { list_tutti_prodotti = value; }
        }
        
        public List<Testata_Ordine> list_revorders;
        public string Azienda_Default_Rossetto { get; set; }
        /// <summary>
        /// The date and pricing methods dereference App.MyApplication.MyParametry (GiorniConsegna,
        /// TIPOSCONTO1 to 4, ESCLUDI_SCONTOPAGAMENTO, rivalsaomaggi, Societa), so it must be
        /// assigned before any of them runs.
        /// </summary>
        public PARAMETRI MyParametry { get; set; }
        public DRANELIO MyParametryCustomer { get; set; }
        public string s_datafiltro="00000000000000";
        public int Filter_Detail_Order { get; set; }
        /// <summary>
        /// f_tot_riga and f_PrNetto read MyOrder.MyCustomer.MyCustomerDestination for IW and
        /// ScontoCassa, and f_PrNetto also reads myList_Promo_Quantita, so an order with a customer
        /// destination must be set before pricing.
        /// </summary>
        public Cl_Order MyOrder { get; set; }
        public bool Gestione_Customer=true;

        /// <summary>
        /// MacroEvents, Lstestatacanvass, LsCliart and list_revorders have no initializer and the
        /// constructor leaves them alone, so they stay null until assigned.
        /// </summary>
        public List<FieldCustomer.Models.MacroModel> MacroEvents;
        public List<FieldCustomer.Models.CANVASSM> Lstestatacanvass;
        public List<CLIENTIARTICOLIBtoB> LsCliart;
        /// <summary>
        /// Feature flags, all false until set; the methods here test Briravan, Cartaria, Raltadex
        /// and Prinorio through App.MyApplication, so values set on another instance do not change
        /// their results.
        /// </summary>
        public bool  View_Macrolist,FooterCanvass, Gestione_Carrello,Prinorio,Torbenor,
            Opera_Keys,ValleNix,DRAVOZO,AbilitaTentataVendita,Zalterel,TALRIRO,Gestione_Blu,MISAVAN,
            VELLAVIA,TORMETRO, Diametro,PriveNia,Lorbedor_Lek,Raltadex,Briravan,Rossetto,BELSAVIO,ELLELIX2,ELLELIX,VALDATEC,Demo,Cima,Cartaria,DalbeLor,Galtedex,Serra
            , BackFooter, PagamentoOrdineCard,AccisaUv, Garroren, MARCHISPA, AlvaNor, AlnezoZendaren, Gardenix, Boma_Lek, CyteVan, MGDF, AGDistr;
        public string CodiceBonifico = "";
        public bool ricez_iniz=false, ricevi_aggior=false;
        public DateTime data_inizializza = DateTime.MinValue;
        public string CodiceListinoSpeciale = "";
        public string CodiceListinoRiferimento = "";
        public string ListinoCauzioni = "";

        public string CodiceGamma = "";
        public string CodiceScontoSpeciale = "";
        public string CodiceSconto = "";
        public int Giorni_Tolleranza_Fido=0;
        public double SpeseSpedizione = 0.0;
        #endregion
        /// <summary>
        /// Sets Tipo_Azienda to "STANDARD" and Decimali to 2, resolves the folders and starts an
        /// empty product list; the rounding below uses a fixed 2 decimals, not Decimali.
        /// </summary>
        public Cl_Application()
        {

            Tipo_Azienda = "STANDARD";
            Decimali = 2;
            // Needs an IDevicePath implementation registered with DependencyService; every folder
            // path below is built from this value.
            DirApplication =   DependencyService.Get<IDevicePath>().GetDevicePath();
            DirPhoto = Path.Combine(DirApplication, "foto");
            // DirPDF points at the PATHPDF subfolder; the separate "pdf" folder created below is
            // kept in no property.
            DirPDF = Path.Combine(DirApplication, "PATHPDF");
            if (!Directory.Exists(DirPhoto))
            {
                Directory.CreateDirectory(DirPhoto);
            }

            if (!Directory.Exists(Path.Combine(DirApplication,"pdf")) )
            {
                Directory.CreateDirectory(Path.Combine(DirApplication, "pdf"));
            }

            if (!Directory.Exists(Path.Combine(DirApplication, "PATHPDF")))
            {
                Directory.CreateDirectory(Path.Combine(DirApplication, "PATHPDF"));
            }

            List_Tuttiprodotti = new List<QUERY_RICERCA_PRODOTTI>();
        }
        /// <summary>
        /// Moves DataConsegna forward onto a weekday listed in myCollection_Giri, whose Giorno uses
        /// 1 for Monday to 7 for Sunday and 0 for any day; the caller sees the change through the
        /// ref parameter.
        /// </summary>
        public  void F_Giro_Default(ref  DateTime DataConsegna, List<TableItem_Giri> myCollection_Giri)
        {
            bool ok = false;
            bool OkTutti = false;
            // An empty route list leaves the date as it is.
            if (myCollection_Giri.Count == 0)
                return;
            // Maps the date's weekday to 1 to 7 in the same numbering as f_Giorno and the Giorno
            // values; Monday ends with the starting value 1.
            int nGiorno=1;
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SUNDAY")
                nGiorno = 7;
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "SATURDAY")
                nGiorno = 6;
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "FRIDAY")
                nGiorno = 5;
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "THURSDAY")
                nGiorno = 4;
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "WEDNESDAY")
                nGiorno = 3;
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "TUESDAY")
                nGiorno = 2;
            if (DataConsegna.DayOfWeek.ToString().Trim().ToUpper() == "MUNDAY")
                nGiorno = 1;
            
           
            // OkTutti turns true once any entry names a specific day; from then on Giorno 0
            // entries no longer accept the date.
            for (int nCounter = 0;nCounter <= myCollection_Giri.Count - 1; nCounter++)
                if (myCollection_Giri[nCounter].Giorno != 0)
                {
                    OkTutti = true;
                    break;
                }
            for (int nCounter=0;nCounter <= myCollection_Giri.Count - 1; nCounter++)
            {
                // When every entry has Giorno 0, the first one accepts the current date.
                if (myCollection_Giri[nCounter].Giorno == 0 && !OkTutti)
                {
                    ok = true; break;
                }

                if (myCollection_Giri[nCounter].Giorno == nGiorno)
                {
                    // With the Briravan flag a match on the current weekday is refused, so the
                    // scan below looks for a later route day; if that weekday is the only route
                    // day, six days pass without a match and the date stays unchanged.
                    if (App.MyApplication.Briravan)
                        break;
                    ok = true; break;
                }
            }

            DateTime xgg = DataConsegna;
            if (!ok)
            {
                // Tries the next six days in order and stops at the first whose weekday is a route
                // day; example: Wednesday (3) with routes {1, 4} becomes Thursday. Giorno 0
                // entries are not wildcards here, and when nothing matches, such as all Giorno
                // values outside 1 to 7, the date is returned unchanged.
                for(int nn=1;nn< 7; nn++)
                {
                    xgg = xgg.AddDays(1);
                    // Reset each pass so one day's number does not carry into the next; Monday
                    // ends with this value.
                    nGiorno = 1;
                    if (xgg.DayOfWeek.ToString().Trim().ToUpper() == "SUNDAY")
                        nGiorno = 7;
                    if (xgg.DayOfWeek.ToString().Trim().ToUpper() == "SATURDAY")
                        nGiorno = 6;
                    if (xgg.DayOfWeek.ToString().Trim().ToUpper() == "FRIDAY")
                        nGiorno = 5;
                    if (xgg.DayOfWeek.ToString().Trim().ToUpper() == "THURSDAY")
                        nGiorno = 4;
                    if (xgg.DayOfWeek.ToString().Trim().ToUpper() == "WEDNESDAY")
                        nGiorno = 3;
                    if (xgg.DayOfWeek.ToString().Trim().ToUpper() == "TUESDAY")
                        nGiorno = 2;
                    if (xgg.DayOfWeek.ToString().Trim().ToUpper() == "MUNDAY")
                        nGiorno = 1;
                    for (int cc = 0; cc <= myCollection_Giri.Count - 1; cc++)
                    {
                        
                        if (myCollection_Giri[cc].Giorno == nGiorno)
                        {
                            ok = true; break;
                        }
                    }
                    if(ok)
                    {
                        DataConsegna = xgg; return;
                    }
                }
            }
            
          
               
        }
        /// <summary>
        /// Works out the default delivery date: today plus GiorniConsegna, one more day after the
        /// afternoon cut-off, Sunday pushed to Monday, then aligned to the customer's route days.
        /// </summary>
        public DateTime Calcola_DataCons()
        {
            // Route days come from the database for MyParametry.Cliente_Codice_Fittizio.
            List<TableItem_Giri> myCollection_Giri = App.myDB.Recupera_ElencoGiri(App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
            DateTime DataConsegna = DateTime.Today.AddDays(App.MyApplication.MyParametry.GiorniConsegna);
            // Cut-off is 14:30: && binds tighter than ||, so the test is hour over 14, or hour 14
            // with minutes over 30; 14:30 exactly still counts as before. Example: GiorniConsegna
            // 1, Friday at 15:00 gives Saturday, then Sunday here, then Monday below.
            if (DateTime.Now.Hour > 14 || (DateTime.Now.Hour == 14) && (DateTime.Now.Minute > 30))
            {
                DataConsegna = DataConsegna.AddDays(1);
            }

            // DayOfWeek value 0 is Sunday.
            if ((int)DataConsegna.DayOfWeek == 0)
            {
                DataConsegna = DataConsegna.AddDays(1); //SE CADE NELLA DOMENICA RITARDO I GIORNI
            }

            F_Giro_Default(ref DataConsegna, myCollection_Giri);
            // If the route shift left a date before today, it falls back to today plus
            // GiorniConsegna without the cut-off or Sunday rule.
            if (DataConsegna < DateTime.Today)
                DataConsegna = DateTime.Today.AddDays(App.MyApplication.MyParametry.GiorniConsegna);
            myCollection_Giri.Clear(); myCollection_Giri = null;
            return DataConsegna;
        }
        public void f_SalvaLog(string smsgerror)
        {
        }
        /// <summary>
        /// Returns the rounded net amount of one order line for all of QtaOrdinata and fills
        /// tot_cau (deposit), tot_peso (weight) and totiva (VAT on sold plus free goods); stiposco
        /// picks how discount 5 applies.
        /// </summary>
        public double f_tot_riga(TableArticoli item_articolo, ref double tot_cau, ref double tot_peso, ref double totiva,  string stiposco)
        {
            double tot = 0;
            double tv = 0;
            double to = 0;
            double tp = 0;
            // The out values are reset first, so callers summing several lines must add each
            // result themselves.
            tot_cau = 0;
            tot_peso = 0;
            totiva = 0;
            tot = item_articolo.PrezzoApplicato;
            // These two article codes return PrezzoApplicato as is, with deposit, weight and VAT
            // left at zero.
            if ((item_articolo.Codice.ToUpper() == "W_018") || (item_articolo.Codice.ToUpper() == "W_029"))
            {
                return tot;
            }
            tp = item_articolo.PrezzoApplicato / item_articolo.QxP;
            // With the Cartaria flag Maggiorazione_ordine is a percentage markup added before any
            // discount.
            if (App.MyApplication.Cartaria)
                tot = tot + (tot * item_articolo.Maggiorazione_ordine / 100);
            // Discounts 1 to 4 are applied one after another on the running value, as a percentage
            // when the type is "P" or "%" and as a fixed amount otherwise; example: 100 with 10 %
            // gives 90, then 5 % gives 85.5, then a fixed 2 gives 83.5.
            if ((item_articolo.Tipo_Sconto1 == "P") || (item_articolo.Tipo_Sconto1 == "%"))
            {
                tot = tot - (tot * item_articolo.ScontoP1Applicato / 100);
            }
            else
            {
                tot = tot - item_articolo.ScontoP1Applicato;
            }
            if ((item_articolo.Tipo_Sconto2 == "P") || (item_articolo.Tipo_Sconto2 == "%"))
            {
                tot = tot - (tot * item_articolo.ScontoP2Applicato / 100);
            }
            else
            {
                tot = tot - item_articolo.ScontoP2Applicato;
            }
            if ((item_articolo.Tipo_Sconto3 == "P") || (item_articolo.Tipo_Sconto3 == "%"))
            {
                tot = tot - (tot * item_articolo.ScontoP3Applicato / 100);
            }
            else
            {
                tot = tot - item_articolo.ScontoP3Applicato;
            }
            if ((item_articolo.Tipo_Sconto4 == "P") || (item_articolo.Tipo_Sconto4 == "%"))
            {
                tot = tot - (tot * item_articolo.ScontoP4Applicato / 100);
            }
            else
            {
                tot = tot - item_articolo.ScontoP4Applicato;
            }
            // Discount 5 is a fixed amount when stiposco is "F" and a percentage for any other
            // value.
            if (stiposco == "F")
            {
                tot = tot - (item_articolo.ScontoP5Applicato);
                
            }
            else
            {
                tot = tot - (tot * item_articolo.ScontoP5Applicato / 100);
            }
            // Scontoborsellino is always a percentage and always applied.
            tot = tot - (tot * item_articolo.Scontoborsellino / 100);
            // Discounts 6 and 7 apply only when the destination's IW is not "1", and only type "P"
            // counts as a percentage here; "%" is taken as a fixed amount.
            if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.IW != "1")
            {
                if (item_articolo.Tipo_Sconto6 == "P")
                {
                    tot = tot - (tot * item_articolo.ScontoP6Applicato / 100);
                }
                else
                {
                    tot = tot - item_articolo.ScontoP6Applicato;
                }
                if (item_articolo.Tipo_Sconto7 == "P")
                {
                    tot = tot - (tot * item_articolo.ScontoP7Applicato / 100);
                }
                else
                {
                    tot = tot - item_articolo.ScontoP7Applicato;
                }
               

            }
            // A QxP of 0 is changed to 1 on the article itself, so the caller's object keeps the
            // change; the division then gives the price per piece.
            if (item_articolo.QxP == 0)
            {
                item_articolo.QxP = 1;
            }
            tot = tot / item_articolo.QxP;
            // The destination's ScontoCassa percentage is taken off the per-piece price unless
            // ESCLUDI_SCONTOPAGAMENTO is set.
            if (!App.MyApplication.MyParametry.ESCLUDI_SCONTOPAGAMENTO)
            {
                tot = tot - (tot * App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoCassa / 100);
            }
            // tv becomes the VAT on sold goods: net price, times Pesopezzo for weight-priced
            // items, plus Accisa, Conai, Contrassegno and Tassa, times IVA/100; tot gets the same
            // four charges added.
            tv = tot;
            if (App.MyApplication.Cartaria)
                to = tot;

            if (item_articolo.FlagPeso == "S")
            {
                tv = tv * item_articolo.Pesopezzo;
            }

           tv = tv + item_articolo.Accisa + item_articolo.Conai + item_articolo.Contrassegno + item_articolo.Tassa;
            tv = tv * item_articolo.IVA / 100;
            tot = tot + item_articolo.Accisa + item_articolo.Conai + item_articolo.Contrassegno + item_articolo.Tassa;
            // Charges due on free goods (QtaOmaggio plus Omaggiborsellino) are kept only with the
            // Raltadex flag and are added to the line total at the end.
            double tot_acc = (item_articolo.Accisa + item_articolo.Conai + item_articolo.Contrassegno + item_articolo.Tassa) * (item_articolo.QtaOmaggio + item_articolo.Omaggiborsellino);
            if (!App.MyApplication.Raltadex)
            {
                tot_acc = 0;
            }

            // to becomes the VAT on free goods: based on list price per piece, or on the
            // discounted net with Cartaria, plus Accisa with Raltadex and Conai with Cartaria,
            // weighted when needed, times IVA/100.
            if (!App.MyApplication.Cartaria)
                to = item_articolo.PrezzoApplicato / item_articolo.QxP;
            if ((App.MyApplication.Raltadex))
            {
                to = to + item_articolo.Accisa;
            }
            if ((App.MyApplication.Cartaria))
            {
                to = to + item_articolo.Conai;
            }
            if (item_articolo.FlagPeso == "S")
            {
                to = to * item_articolo.Pesopezzo;
            }
            to = to * item_articolo.IVA / 100;
            // VAT on free goods is dropped when the article has Flag_Rivalsa "1", when
            // rivalsaomaggi is not "S", with Prinorio, or with Raltadex for an article not on
            // offer.
            if ((item_articolo.Flag_Rivalsa == "1") || (App.MyApplication.MyParametry.rivalsaomaggi != "S")|| (App.MyApplication.Prinorio) || ((App.MyApplication.Raltadex) && (item_articolo.InOfferta == 0)))
            {
                to = 0;
            }

            // Scales per-piece values to the unit of sale: "U" uses QxcM, "K" uses QxcK and any
            // other value QxcC. Weight and deposit count ordered plus free quantity.
            if (item_articolo.UVOrdinata == "U")
            {
                tot = tot * item_articolo.QxcM;
                tv = tv * item_articolo.QxcM;
                to = to * item_articolo.QxcM;
                tot_peso = tot_peso + (item_articolo.QxcM * item_articolo.Pesopezzo * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio));
                tot_acc = tot_acc * item_articolo.QxcM;
                tot_cau = item_articolo.CauzioneBottiglia * item_articolo.QxcM * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
            }
            else

            if (item_articolo.UVOrdinata == "K")
            {
                tot = tot * item_articolo.QxcK;
                tv = tv * item_articolo.QxcK;
                to = to * item_articolo.QxcK;
                tot_peso = tot_peso + (item_articolo.QxcK * item_articolo.Pesopezzo * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio));
                tot_cau = item_articolo.CauzioneBottiglia * item_articolo.QxcK * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
                tot_acc = tot_acc * item_articolo.QxcK;
            }
            else
            {
                tot = tot * item_articolo.QxcC;
                tv = tv * item_articolo.QxcC;
                to = to * item_articolo.QxcC;
                tot_peso = tot_peso + (item_articolo.QxcC * item_articolo.Pesopezzo * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio));
                // In the default unit a nonzero CauzioneCassa is a flat deposit per unit ordered;
                // otherwise bottles are counted as CauzioneBottiglia times QxcC.
                if (item_articolo.CauzioneCassa == 0)
                {
                    tot_cau = item_articolo.CauzioneBottiglia * item_articolo.QxcC * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
                }
                else
                {
                    tot_cau = item_articolo.CauzioneCassa * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
                }
                tot_acc = tot_acc * item_articolo.QxcC;
            }
            // The net and its VAT scale with QtaOrdinata, the free-goods VAT with the free
            // quantities.
            tot = tot * item_articolo.QtaOrdinata;
            tv = tv * item_articolo.QtaOrdinata;
            to = to * (item_articolo.QtaOmaggio + item_articolo.Omaggiborsellino);

            // For weight-priced items Pesopezzo multiplies tot here, charges included, while tv
            // was weighted before its charges were added.
            if (item_articolo.FlagPeso == "S")
            {
                tot = tot * item_articolo.Pesopezzo;
            }

            tot = tot + tot_acc;
            totiva = tv + to;
            // Only the returned total is rounded, to 2 decimals through decimal.Round, whose
            // default rounds halves to even (2.345 gives 2.34); totiva, tot_cau and tot_peso stay
            // unrounded.
            tot = System.Convert.ToDouble (decimal.Round (System.Convert.ToDecimal( tot),2));
            // segnomeno flips only the returned amount; deposit, weight and VAT keep their sign.
            if (item_articolo.segnomeno)
                tot = -tot;
            return tot;
        }
        /// <summary>
        /// Applies discounts 1 to 4 to a bare price using the global TIPOSCONTO1 to 4 types, where
        /// only "P" means percentage; example: 50 with 10 % gives 45, then a fixed 3 gives 42. No
        /// article data, division by pieces or rounding.
        /// </summary>
        public double f_PrNettoSto(double tot, double sconto1,double sconto2, double sconto3, double sconto4, double sconto5)
        {
            if (App.MyApplication.MyParametry.TIPOSCONTO1 == "P")
            {
                tot = tot - (tot * sconto1 / 100);
            }
            else
            {
                tot = tot - sconto1;
            }
            if (App.MyApplication.MyParametry.TIPOSCONTO2 == "P")
            {
                tot = tot - (tot * sconto2 / 100);
            }
            else
            {
                tot = tot - sconto2;
            }
            if (App.MyApplication.MyParametry.TIPOSCONTO3 == "P")
            {
                tot = tot - (tot * sconto3 / 100);
            }
            else
            {
                tot = tot - sconto3;
            }
            if (App.MyApplication.MyParametry.TIPOSCONTO4 == "P")
            {
                tot = tot - (tot * sconto4 / 100);
            }
            else
            {
                tot = tot - sconto4;
            }
        // Discount 5 is always a percentage here.
        tot = tot - (tot * sconto5 / 100);
            return tot;
        }
        /// <summary>
        /// Same chain as f_tot_riga, but the amount is for one unit of sale: nothing is multiplied
        /// by QtaOrdinata, and neither VAT value is scaled by quantity. The cash discount needs
        /// applicasccassa, and qta chooses a quantity promotion price.
        /// </summary>
        public double f_PrNetto(TableArticoli item_articolo, ref double tot_cau, ref double tot_peso, ref double totiva, string stiposco,bool applicasccassa, double qta)
        {
            double tot = 0;
            double tv = 0;
            double to = 0;
            double tc = 0;
            tot_cau = 0;
            tot_peso = 0;
            totiva = 0;
            tot = item_articolo.PrezzoApplicato;
            if ((item_articolo.Codice.ToUpper() == "W_018") || (item_articolo.Codice.ToUpper() == "W_029"))
            {
                return tot;
            }
           
                if (App.MyApplication.Cartaria)
                    tot = tot + (tot * item_articolo.Maggiorazione_ordine / 100);
                if ((item_articolo.Tipo_Sconto1 == "P") || (item_articolo.Tipo_Sconto1 == "%"))
                {
                    tot = tot - (tot * item_articolo.ScontoP1Applicato / 100);
                }
                else
                {
                    tot = tot - item_articolo.ScontoP1Applicato;
                }
                if ((item_articolo.Tipo_Sconto2 == "P") || (item_articolo.Tipo_Sconto2 == "%"))
                {
                    tot = tot - (tot * item_articolo.ScontoP2Applicato / 100);
                }
                else
                {
                    tot = tot - item_articolo.ScontoP2Applicato;
                }
                if ((item_articolo.Tipo_Sconto3 == "P") || (item_articolo.Tipo_Sconto3 == "%"))
                {
                    tot = tot - (tot * item_articolo.ScontoP3Applicato / 100);
                }
                else
                {
                    tot = tot - item_articolo.ScontoP3Applicato;
                }
                if ((item_articolo.Tipo_Sconto4 == "P") || (item_articolo.Tipo_Sconto4 == "%"))
                {
                    tot = tot - (tot * item_articolo.ScontoP4Applicato / 100);
                }
                else
                {
                    tot = tot - item_articolo.ScontoP4Applicato;
                }
                if (stiposco == "F")
                {
                    tot = tot - (item_articolo.ScontoP5Applicato);

                }
                else
                {
                    tot = tot - (tot * item_articolo.ScontoP5Applicato / 100);
                }
                tot = tot - (tot * item_articolo.Scontoborsellino / 100);
                if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.IW != "1")
                {
                    if (item_articolo.Tipo_Sconto6 == "P")
                    {
                        tot = tot - (tot * item_articolo.ScontoP6Applicato / 100);
                    }
                    else
                    {
                        tot = tot - item_articolo.ScontoP6Applicato;
                    }
                    if (item_articolo.Tipo_Sconto7 == "P")
                    {
                        tot = tot - (tot * item_articolo.ScontoP7Applicato / 100);
                    }
                    else
                    {
                        tot = tot - item_articolo.ScontoP7Applicato;
                    }


                }


                //SE DIVERSO DA DEFAULT DEVO RECUPERARE LO SCONTO PER QUANTITA'
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA") >= 0 && item_articolo.InOfferta == 1)
                {
                    // Quantity promotions apply only when Societa contains "LINEA" in any case,
                    // the article has InOfferta 1 and the order carries a promotion list.
                    if (App.MyApplication.MyOrder.myList_Promo_Quantita != null)
                    {
                        // Rows for this article are tried from the highest DAQUANTITA down; the
                        // first range holding qta sets the price and stops the scan, or keeps the
                        // discounted price when its PREZZO is 0. Example: ranges 10 to 49 at 8.0
                        // and 50 to 999 at 7.5 with qta 60 give 7.5.
                        foreach (SIALISQUANTITA item_qta in (App.MyApplication.MyOrder.myList_Promo_Quantita.Where(ee => ee.ARTICOLO == item_articolo.Codice)).OrderByDescending(pp => pp.DAQUANTITA))
                        {

                            if ((item_qta.DAQUANTITA <= qta) && (item_qta.AQUANTITA >= qta))
                            {
                                if (item_qta.PREZZO == 0)
                                {
                                    break;
                                }
                                // The promotion price replaces the value after discounts 1 to 7,
                                // then goes through the division by pieces and cash discount
                                // below.
                                tot = item_qta.PREZZO;
                                break;
                            }
                            else
                            if ((item_qta.DAQUANTITA == 0) && (item_qta.AQUANTITA == 0) && (item_qta.PREZZO !=0))
                            {
                                tot = item_qta.PREZZO;

                            }
                        }
                    }
                }




                if (item_articolo.QxP == 0)
                    item_articolo.QxP = 1;
                tot = tot / item_articolo.QxP;
                // The cash discount applies only when the parameters allow it and the caller
                // passes applicasccassa true.
                if (!App.MyApplication.MyParametry.ESCLUDI_SCONTOPAGAMENTO && applicasccassa)
                {
                    tot = tot - (tot * App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoCassa / 100);
                }
                tv = tot;
                if (App.MyApplication.Cartaria)
                    to = tot;

                if (item_articolo.FlagPeso == "S")
                {
                    tv = tv * item_articolo.Pesopezzo;
                }

                tv = tv + item_articolo.Accisa + item_articolo.Conai + item_articolo.Contrassegno + item_articolo.Tassa;
                tv = tv * item_articolo.IVA / 100;
                tot = tot + item_articolo.Accisa + item_articolo.Conai + item_articolo.Contrassegno + item_articolo.Tassa;


          
                // tc holds charges on the free quantities, kept only with the Raltadex flag, and
                // is scaled by the unit-of-sale factor below like tot_acc in f_tot_riga.
                tc= (item_articolo.Accisa + item_articolo.Conai + item_articolo.Contrassegno + item_articolo.Tassa)*(item_articolo.QtaOmaggio + item_articolo.Omaggiborsellino);
                if (!App.MyApplication.Raltadex)
                {
                    tc = 0;
                }

                if (!App.MyApplication.Cartaria)
                    to = item_articolo.PrezzoApplicato / item_articolo.QxP;
                if ((App.MyApplication.Raltadex))
                {
                    to = to + item_articolo.Accisa;
                }
                if ((App.MyApplication.Cartaria))
                {
                    to = to + item_articolo.Conai;
                }
                if (item_articolo.FlagPeso == "S")
                {
                    to = to * item_articolo.Pesopezzo;
                }
                to = to * item_articolo.IVA / 100;
                if ((item_articolo.Flag_Rivalsa == "1") || (App.MyApplication.MyParametry.rivalsaomaggi != "S") || (App.MyApplication.Prinorio) || ((App.MyApplication.Raltadex) && (item_articolo.InOfferta == 0)))
                {
                    to = 0;
                }

                // Same unit-of-sale scaling as f_tot_riga; tot_peso and tot_cau still cover the
                // full ordered plus free quantity.
                if (item_articolo.UVOrdinata == "U")
                {
                    tot = tot * item_articolo.QxcM;
                    tv = tv * item_articolo.QxcM;
                    to = to * item_articolo.QxcM;
                    tot_peso = tot_peso + (item_articolo.QxcM * item_articolo.Pesopezzo * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio));
                    tc = tc * item_articolo.QxcM;
                    tot_cau = item_articolo.CauzioneBottiglia * item_articolo.QxcM * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
                }
                else
                if (item_articolo.UVOrdinata == "K")
                {
                    tot = tot * item_articolo.QxcK;
                    tv = tv * item_articolo.QxcK;
                    to = to * item_articolo.QxcK;
                    tot_peso = tot_peso + (item_articolo.QxcK * item_articolo.Pesopezzo * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio));
                    tot_cau = item_articolo.CauzioneBottiglia * item_articolo.QxcK * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
                    tc = tc * item_articolo.QxcK;
                }
                else
                {
                    tot = tot * item_articolo.QxcC;
                    tv = tv * item_articolo.QxcC;
                    to = to * item_articolo.QxcC;
                    tot_peso = tot_peso + (item_articolo.QxcC * item_articolo.Pesopezzo * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio));
                    if (item_articolo.CauzioneCassa == 0)
                    {
                        tot_cau = item_articolo.CauzioneBottiglia * item_articolo.QxcC * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
                    }
                    else
                    {
                        tot_cau = item_articolo.CauzioneCassa * (item_articolo.QtaOrdinata + item_articolo.QtaOmaggio);
                    }
                    tc = tc * item_articolo.QxcC;
                }
                 // No multiplication by QtaOrdinata follows, so the result is the price of one
                 // unit of sale plus tc, rounded to 2 decimals.
                 if (item_articolo.FlagPeso == "S")
                {
                    tot = tot * item_articolo.Pesopezzo;
                }

                tot = tot + tc;
                 totiva = tv + to;
                tot = System.Convert.ToDouble(decimal.Round(System.Convert.ToDecimal(tot), 2));
                if (item_articolo.segnomeno)
                    tot = -tot;
                return tot;
           
          
        }
       
        /// <summary>
        /// Returns 1 for Monday through 7 for Sunday, the numbering used by F_Giro_Default and the
        /// route Giorno values; every DayOfWeek is covered, so 0 is never returned.
        /// </summary>
        public int f_Giorno(DateTime dt)
        {
            int nGiorno = 0;
            if (dt.DayOfWeek == DayOfWeek.Monday)
                nGiorno = 1;
            if (dt.DayOfWeek == DayOfWeek.Tuesday)
                nGiorno = 2;
            if (dt.DayOfWeek == DayOfWeek.Wednesday)
                nGiorno = 3;
            if (dt.DayOfWeek == DayOfWeek.Thursday)
                nGiorno = 4;
            if (dt.DayOfWeek == DayOfWeek.Friday)
                nGiorno = 5;
            if (dt.DayOfWeek == DayOfWeek.Saturday)
                nGiorno = 6;
            if (dt.DayOfWeek == DayOfWeek.Sunday)
                nGiorno = 7;
            return nGiorno;
        }
        
    }
}
