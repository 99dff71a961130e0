/*
 * Builds the product catalogue for an order screen. The constructor turns each distinct product in
 * App.MyApplication.List_Tuttiprodotti into a TableArticoli row in EventItems, filling in its
 * order quantities, net price, photos and promotion flags. It then derives the promo, new, history
 * and footer lists from those same row objects. SelectedIndex routes two shared search boxes, a
 * plain one and a macro one, into per-tab filter properties that the view binds to.
 * RefreshCanvassItems and Show_Canvass load one canvass campaign's rows as copies of catalogue
 * rows and push a page that shows them. Setting_ItemArticoli and Setting_PrezziVisualizza
 * recompute a row from its source product and rebuild its display prices through helpers on
 * App.MyApplication and Cl_Setting_Item.
 */
using System;
using System.Linq;
using Xamarin.Forms.Internals;
using FieldCustomer.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using FieldCustomer.Views;
using FieldCustomer.General;
using System.IO;
using Syncfusion.SfPdfViewer.XForms;

namespace FieldCustomer.ViewModels
{
	/// <summary>
	/// Preserve with AllMembers set to true tells the Xamarin linker to keep every member of the
	/// class, so properties that are reached only through XAML bindings survive a linked build.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class EventListViewModel : BaseViewModelList
    {
		/// <summary>
		/// Backing field for the master catalogue list; every other TableArticoli list in this view
		/// model either filters it or copies rows out of it.
		/// </summary>
		List<TableArticoli> eventItems;
		/// <summary>
		/// The setter raises a change notification only when the whole list is replaced; adding
		/// rows to the existing list does not notify the view.
		/// </summary>
		public List<TableArticoli> EventItems
		{
			get
			{
				return eventItems;
			}
			set
			{
				eventItems = value;
				NotifyPropertyChanged("EventItems");
			}
		}
        /// <summary>
        /// Backing field for the macro-department list, which the constructor loads from
        /// App.myDB.Leggi_Macroreparti.
        /// </summary>
        List<MacroModel> macrorep;
        public List<MacroModel> MacroEvents
        {
            get
            {
                return macrorep;
            }
            set
            {
                macrorep = value;
                NotifyPropertyChanged("MacroEvents");
            }
        }
        /// <summary>
        /// Backing field for the rows that have an ordered or free quantity above zero; the
        /// constructor builds it and RefreshFooterItems rebuilds it.
        /// </summary>
        List<TableArticoli> footerItems;
		public List<TableArticoli> FooterItems {
			get { return this.footerItems; }
			set
			{
				footerItems = value;
				NotifyPropertyChanged("FooterItems");
			}
		}
        /// <summary>
        /// Backing field for the copies of the "V" rows of the canvass chosen last;
        /// RefreshCanvassItems fills it in place with Clear and Add, which raise no property
        /// notification.
        /// </summary>
        List<TableArticoli> canvassVItems;
        public List<TableArticoli> CanvassVItems
        {
            get { return this.canvassVItems; }
            set
            {
                canvassVItems = value;
                NotifyPropertyChanged("CanvassVItems");
            }
        }
        /// <summary>
        /// Backing field for the copies of the "O" rows of the chosen canvass; each copy gets
        /// QtaMaxCanvass set to 1 when it is added.
        /// </summary>
        List<TableArticoli> canvassOItems;
        public List<TableArticoli> CanvassOItems
        {
            get { return this.canvassOItems; }
            set
            {
                canvassOItems = value;
                NotifyPropertyChanged("CanvassOItems");
            }
        }
		
		/// <summary>
		/// Backing field for the rows whose Novita flag is true, selected once in the constructor.
		/// </summary>
		List<TableArticoli> upcomingEventItems;
		public List<TableArticoli> UpcomingEventItems
		{

			get { return this.upcomingEventItems; }
			set
			{
				upcomingEventItems = value;
				NotifyPropertyChanged("UpcomingEventItems");
			}
		}

		/// <summary>
		/// Backing field for the rows whose InOfferta is 1 after all the promotion checks in the
		/// constructor.
		/// </summary>
		List<TableArticoli> inpromoList;
		public List<TableArticoli>  InPromoEventList
		{
			get { return this.inpromoList; }
			set
			{
				inpromoList = value;
				NotifyPropertyChanged("InPromoEventList");
			}
		}
        /// <summary>
        /// Backing field for the canvass headers; the constructor points it at
        /// App.MyApplication.Lstestatacanvass itself, so both refer to one list and no notification
        /// is raised at construction.
        /// </summary>
        List<CANVASSM> incanvassmList;
        public List<CANVASSM> List_Canvass
        {
            get { return this.incanvassmList; }
            set
            {
                incanvassmList = value;
                NotifyPropertyChanged("List_Canvass");
            }
        }
        /// <summary>
        /// Backing field for the rows with a sold quantity above zero, ordered with the most recent
        /// DataAcquisto first.
        /// </summary>
        List<TableArticoli> historyEventItems;
		public List<TableArticoli> HistoryEventList
		{
			get { return this.historyEventItems; }
			set
			{
				historyEventItems = value;
				NotifyPropertyChanged("HistoryEventList");
			}
		}
		/// <summary>
		/// Public field; writing it directly skips every side effect of the SelectedIndex setter
		/// below.
		/// </summary>
		public int selectedIndex;
		public int SelectedIndex
		{
			// The index is stored before the search boxes are cleared. Clearing SearchText or
			// SearchTextMacro runs UpdateSelectedText or UpdateSelectedTextMacro, which read
			// selectedIndex, so the empty text lands in the newly selected tab's filter property.
			// The setter raises no notification for SelectedIndex itself.
			set
			{
				selectedIndex = value;
				if (SearchText != null)
				{
					SearchText = string.Empty;
				}
                if (SearchTextMacro != null)
                {
                    SearchTextMacro = string.Empty;
                }

                // Each of the four tabs writes its own fixed code into
                // App.MyApplication.Filter_Detail_Order; index 1, for example, stores 50. An index
                // outside 0 to 3 is still stored, but it leaves Filter_Detail_Order unchanged.
                if (selectedIndex == 0)
                {
                    App.MyApplication.Filter_Detail_Order = 54;
                }
                else if (selectedIndex == 1)
                {
                    App.MyApplication.Filter_Detail_Order = 50;
                }
                else if (selectedIndex == 2)
                {
                    App.MyApplication.Filter_Detail_Order = 51;
                }
                else if (selectedIndex == 3)
                {
                    App.MyApplication.Filter_Detail_Order = 52;
                }
			}
			get { return selectedIndex; }
		}
        /// <summary>
        /// Text of the shared plain search box; UpdateSelectedText copies it into exactly one
        /// per-tab property, chosen by selectedIndex.
        /// </summary>
        public string searchText;
        public string searchTextMacro;
        /// <summary>
        /// The value is stored, then routed to MacroLisSearchTextMacro and the current tab's macro
        /// filter, and only then announced, so the per-tab properties already hold the new text
        /// when listeners of SearchTextMacro run.
        /// </summary>
        public string SearchTextMacro
        {
            set
            {
                searchTextMacro = value;
                UpdateSelectedTextMacro();
                NotifyPropertyChanged("SearchTextMacro");
            }
            get { return searchTextMacro; }
        }
        /// <summary>
        /// The value is routed into the current tab's plain filter property through
        /// UpdateSelectedText before the SearchText notification is raised.
        /// </summary>
        public string SearchText
		{
			set
			{
				searchText = value;
				UpdateSelectedText();
                try
                {
                    NotifyPropertyChanged("SearchText");
                }
                catch
                {

                }
			}
			get { return searchText; }
		}
		/// <summary>
		/// Plain filter text for tab 0; only UpdateSelectedText writes it.
		/// </summary>
		public string allListSearchText;
		public string AllListSearchText
		{
			set
			{
				allListSearchText = value;
				NotifyPropertyChanged("AllListSearchText");
			}
			get { return allListSearchText; }
		}
        /// <summary>
        /// Macro filter text for tab 0; only UpdateSelectedTextMacro writes it.
        /// </summary>
        public string allListSearchTextMacro;
        public string AllListSearchTextMacro
        {
            set
            {
                allListSearchTextMacro = value;
                NotifyPropertyChanged("AllListSearchTextMacro");
            }
            get { return allListSearchTextMacro; }
        }
        /// <summary>
        /// Mirrors every SearchTextMacro value, whichever tab is selected.
        /// </summary>
        public string macroLisSearchTextMacro;
        public string MacroLisSearchTextMacro
        {
            set
            {
                macroLisSearchTextMacro = value;
                try
                {
                    NotifyPropertyChanged("MacroLisSearchTextMacro");
                }
                catch
                {

                }
            }
            get { return macroLisSearchTextMacro; }
        }
        /// <summary>
        /// Plain filter text for tab 3.
        /// </summary>
        public string upcomingListSearchText;
		public string UpcomingListSearchText
		{
			set
			{
				upcomingListSearchText = value;
				NotifyPropertyChanged("UpcomingListSearchText");
			}
			get { return upcomingListSearchText; }
		}
        /// <summary>
        /// Macro filter text for tab 3.
        /// </summary>
        public string upcomingListSearchTextMacro;
        public string UpcomingListSearchTextMacro
        {
            set
            {
                upcomingListSearchTextMacro = value;
                NotifyPropertyChanged("UpcomingListSearchTextMacro");
            }
            get { return upcomingListSearchTextMacro; }
        }
        /// <summary>
        /// Plain filter text for tab 2 when App.MyApplication.Type_Canvass is not 100.
        /// </summary>
        public string promoListSearchText;
		public string PromoListSearchText
		{
			set
			{
				promoListSearchText = value;
				NotifyPropertyChanged("PromoListSearchText");
			}
			get { return promoListSearchText; }
		}
        /// <summary>
        /// Plain filter text for tab 2 when App.MyApplication.Type_Canvass equals 100.
        /// </summary>
        public string canvassListSearchText;
        public string CanvassListSearchText
        {
            set
            {
                canvassListSearchText = value;
                NotifyPropertyChanged("CanvassListSearchText");
            }
            get { return canvassListSearchText; }
        }
        /// <summary>
        /// Macro filter text for tab 2 when Type_Canvass equals 100.
        /// </summary>
        public string canvassListSearchTextMacro;
        public string CanvassListSearchTextMacro
        {
            set
            {
                canvassListSearchTextMacro = value;
                NotifyPropertyChanged("CanvassListSearchTextMacro");
            }
            get { return canvassListSearchTextMacro; }
        }

        /// <summary>
        /// Macro filter text for tab 2 when Type_Canvass is not 100.
        /// </summary>
        public string promoListSearchTextMacro;
        public string PromoListSearchTextMacro
        {
            set
            {
                promoListSearchTextMacro = value;
                NotifyPropertyChanged("PromoListSearchTextMacro");
            }
            get { return promoListSearchTextMacro; }
        }
        /// <summary>
        /// Plain filter text for tab 1.
        /// </summary>
        public string historyListSearchText;
		public string HistoryListSearchText
		{
			set
			{
				historyListSearchText = value;
				NotifyPropertyChanged("HistoryListSearchText");
			}
			get { return historyListSearchText; }
		}
        /// <summary>
        /// Macro filter text for tab 1.
        /// </summary>
        public string historyListSearchTextMacro;
        public string HistoryListSearchTextMacro
        {
            set
            {
                historyListSearchTextMacro = value;
                NotifyPropertyChanged("HistoryListSearchTextMacro");
            }
            get { return historyListSearchTextMacro; }
        }
        public string CodiceMacroSelected;
        public int selectedCodiceMacro;
        /// <summary>
        /// Stores the value into selectedCodiceMacro without raising a change notification.
        /// </summary>
        public int SelectedIndexMacro
        {
            set
            {
                selectedCodiceMacro = value;
            }
            get { return selectedCodiceMacro; }
        }
        /// <summary>
        /// Reads App.MyApplication.List_Tuttiprodotti, MyParametry, MyOrder and Lstestatacanvass,
        /// and App.myDB, so all of them must be loaded before the view model is created. The
        /// duplicate check scans EventItems once for every product, so construction time grows with
        /// the square of the product count.
        /// </summary>
        public EventListViewModel()
        {
            EventItems = new List<TableArticoli>();
            foreach (var itt in App.MyApplication.List_Tuttiprodotti)
            {
                // Only the first product with a given Codice becomes a row. Later products with
                // the same code are skipped, even if they carry different order data.
                if (EventItems.Where(ee => ee.Codice == itt.Codice).Count() == 0)
                {
                    // Null strings from the source product become "" or a default value ("CT" for
                    // DesCart), so bindings and the string comparisons further down never see
                    // null. A null description gives "", and the product with code "0999905" gets
                    // the fixed label "Sconto abbuono" in place of its own description.
                    TableArticoli art = new TableArticoli()
                    {
                        CodSconto2 = itt.CodSconto2 ?? "",
                        Descrizione = itt.DescrizioneProdotto == null ? "" : itt.Codice == "0999905" ? "Sconto abbuono" : itt.DescrizioneProdotto,
                        Descrizione2 = itt.descrizione2 ?? "",
                        DesCart = itt.DesConf ?? "CT",
                        DesPezzo = itt.DesMin ?? "",
                        DesKlu = itt.DesCluster ?? "",
                        Accisa = itt.Accisa,
                        articolosconto = itt.articolosconto ?? "",
                        Codice = itt.Codice ?? "",
                        QxP = itt.QConf,
                        QxcK = itt.QxCCluster,
                        QxcM = itt.QxcM,
                        QxcC = itt.QxcC,
                        QXPAL = itt.QXPAL,
                        QtaVenduta = itt.QtaVenduta,
                        QtaOrdinata = itt.QtaOrdinata
                    };
                    art.DataAcquisto = itt.DataAcquisto;
                    art.QtaOmaggio = itt.QtaOmaggio;
                    art.CodPromo = itt.CodPromo ?? "";
                    art.Pesopezzo = itt.PesoPezzo;
                    art.FlagPeso = itt.FlagPeso ?? "";
                    art.Disponibilita = itt.ettolitri;
                    art.Macroreparto = itt.Macroreparto ?? "";
                    art.Reparto = itt.Reparto ?? "";
                    art.Sottoreparto = itt.Sottoreparto ?? "";
                    art.DaOma = itt.DaOma ?? "";
                    art.Tassa = itt.Tassa;
                    art.TotAccisa = itt.Accisa;
                    art.Contrassegno = itt.Contrassegno;
                    art.Conai = itt.CONAI;
                    art.SCONTOMAX = itt.SCONTOMAX;
                    art.COEMARCHI = itt.COEMARCHI;
                    art.DESUMMARCHI = itt.DESUMMARCHI ?? "";
                    art.UM = itt.UM ?? "";
                    art.IVA = itt.IVA;
                    art.PesoCartone = itt.PesoCartone;
                    art.IDCanvass_ordine = itt.IDCanvass_ordine ?? "";
                    art.ProgCanvass_ordine = itt.ProgCanvass_ordine ?? "";
                    art.MinORd = itt.MinORd;
                    art.codice_sconto = itt.codice_sconto ?? "";
                    art.CauzioneBottiglia = itt.CAUZIONEBOTTIGLIA;
                    art.CauzioneCassa = itt.CAUZIONECASSA;
                    art.Sottolinea = itt.Sottolinea ?? "";
                    art.Fiocco = itt.Fiocco ?? "";
                    art.PUNTEGGIOFIOCCO = itt.PUNTEGGIOFIOCCO;
                    art.PRMINIMO_ORD = itt.PRMINIMO_ORD;
                    art.Nota = itt.NOTA ?? "";
                    // UnitaDefault falls back to "U" when the product has no UMStandard; further
                    // down it becomes the selling unit of any row whose order has no unit.
                    art.UnitaDefault = itt.UMStandard ?? "U";
                    art.CODICE_VUOTO = itt.CODICE_VUOTO ?? "";
                    art.CODICE_LIS_RIF_LK = itt.CODICE_LIS_RIF_LK ?? "";
                    art.TipoOmaggioBors = itt.TipoOmaggioBors ?? "";
                    art.InOfferta = itt.IDCanvassArticolo == null ? 0 : 1;
                    art.UVOrdinata = itt.UV_ordine ?? "U";
                    art.StringCauzione = "";
                    // A product without a Foto1 shows the generic image "fotoprodotto.png".
                    art.Foto1 = string.IsNullOrEmpty(itt.Foto1) ? "fotoprodotto.png" : itt.Foto1;

                    // The alert icon appears only when MyParametry.Blocca_APIDISPO is set and
                    // availability is below the ordered plus free quantity. With Disponibilita 5,
                    // Quantita_ordine 4 and Quantita_Omaggio_ordine 2, the test is 5 < 6, so
                    // FotoAlert becomes "Icon_Alert.png".
                    art.FotoAlert = art.Disponibilita < itt.Quantita_Omaggio_ordine + itt.Quantita_ordine && App.MyApplication.MyParametry.Blocca_APIDISPO ? "Icon_Alert.png" : "";
                    // The special price, reference price and display fields start at zero or
                    // empty; Setting_ItemArticoli and Setting_PrezziVisualizza fill them later for
                    // rows that need them.
                    art.PrezzoSpeciale = 0;
                    art.PrezzoVisualizza = 0;
                    art.ScontoP1Speciale = 0;
                    art.ScontoP2Speciale = 0;
                    art.ScontoP3Speciale = 0;
                    art.ScontoP4Speciale = 0;
                    art.QtaVenSpeciale = 0;
                    art.QtaOmaSpeciale = 0;
                    art.ScontoP1Riferimento = 0;
                    art.ScontoP2Riferimento = 0;
                    art.ScontoP3Riferimento = 0;
                    art.ScontoP4Riferimento = 0;
                    art.QtaVenRiferimento = 0;
                    art.QtaOmaRiferimento = 0;
                    art.ScontoVisualizza = "";
                    // The quantities of the current order replace the QtaOrdinata and QtaOmaggio
                    // set earlier from the product. These two values decide FooterItems membership
                    // and whether a net price is computed below.
                    art.QtaOrdinata = itt.Quantita_ordine;
                    art.QtaOmaggio = itt.Quantita_Omaggio_ordine;
                    art.UVOmaggio = "";
                    art.Foto_Prodotto = 0;
                    art.Maggiorazione_ordine = itt.Maggiorazione_ordine;
                    art.Formato_ordine = itt.Formato_ordine;
                    art.CodiceGamma_Articolo = itt.CodiceGamma_Articolo ?? "";
                    art.Listino_ordine = itt.Listino_ordine ?? "";
                    art.Provvigione_Ordine = itt.Provvigione_Ordine;
                    art.Prezzo_Consigliato_Ordine = itt.Prezzo_Consigliato_Ordine;
                    art.UVOrdinata = itt.UV_ordine ?? "";
                    art.Costo1 = itt.Costo1;
                    art.Costo2 = itt.Costo2;
                    art.Costo3 = itt.Costo3;
                    art.Costo4 = itt.Costo4;
                    art.Omaggiborsellino = itt.Omaggiborsellino;
                    art.Scontoborsellino = itt.Scontoborsellino;
                    art.ConsFatturato = itt.ConsFatturato;
                    art.ConsFatturato_old = itt.ConsFatturato_old;
                    art.ConsOmaggi = itt.ConsOmaggi;
                    art.ConsOmaggi_old = itt.ConsOmaggi_old;
                    // The applied price and the first five discounts come from the order line; the
                    // net price block below reads only these values and QxP, QxcC, QxcK and QxcM.
                    art.PrezzoApplicato = itt.Prezzo_Unitario_ordine;
                    art.ScontoP1Applicato = itt.scontoP1_ordine;
                    art.ScontoP2Applicato = itt.scontoP2_ordine;
                    art.ScontoP3Applicato = itt.scontoP3_ordine;
                    art.ScontoP4Applicato = itt.scontoP4_ordine;
                    art.ScontoP5Applicato = itt.scontoP5_ordine;
                    art.PrBase = itt.PREZZORIFERIMENTO_BA;
                    art.FlagPeso = itt.FlagPeso ?? "N";
                    art.ProgCanvassArticolo = itt.ProgCanvassArticolo ?? "";
                    art.IDCanvassArticolo = itt.IDCanvass ?? "";
                    art.CategoriaBorsellino = itt.CategoriaBorsellino ?? "";
                    art.Articolo_Disponibile = itt.Articolo_Disponibile ?? "";
                    // Data_Articolo_Disponibile stays empty unless an availability code exists.
                    // Otherwise it is the short date in the current culture with a leading space,
                    // such as " 15/03/2024" in an Italian culture.
                    art.Data_Articolo_Disponibile = art.Articolo_Disponibile == "" ? "" : string.Format(" {0:d}", itt.Data_Articolo_Disponibile);
                    art.Blocco_Articolo_Disponibile = itt.Blocco_Articolo_Disponibile ?? "";
                    art.Costo = itt.costo;
                    art.Flagspec = itt.Flagspec;
                    art.FlagspecRif = itt.FlagspecRif;
                    art.FlagTiposco = itt.FlagTiposco;
                    art.CausaleReso = itt.CausaleReso ?? "";
                    art.DescrizioneReso = itt.DescrizioneReso;
                    art.AListinoSpeciale = itt.AlistinoSpeciale_Ordine ? 1 : 0;
                    art.ScontoP6 = itt.ScontoP6_Storico;
                    art.ScontoP62 = itt.ScontoP62_Storico;
                    art.ScontoP63 = itt.ScontoP63_Storico;
                    art.ScontoP64 = itt.ScontoP64_Storico;
                    art.ScontoP7 = itt.ScontoP7_Storico;
                    art.ScontoP72 = itt.ScontoP72_Storico;
                    art.ScontoP73 = itt.ScontoP73_Storico;
                    art.ScontoP74 = itt.ScontoP74_Storico;
                    art.Codice_Altezza = itt.Codice_Altezza;
                    art.Codice_Scelta = itt.Codice_Scelta;
                    art.Codice_Provenienza = itt.Codice_Provenienza;
                    art.Prminimo = itt.PRMINIMO_ORD;
                    art.FlagModifica = itt.FlagModifica ?? "S";
                    art.Visionata = itt.Visionata ?? "S";
                    // The earliest allowed date is today, unless an order with a temporary header
                    // is open, in which case it is that header's Data_Consegna.
                    art.DataMinima = DateTime.Today;
                    if (App.MyApplication.MyOrder != null && App.MyApplication.MyOrder.MyHeaderOrderTemp != null)
                        art.DataMinima = App.MyApplication.MyOrder.MyHeaderOrderTemp.Data_Consegna;
                    art.ControlloPaia = false;
                    art.capacita = itt.capacita;
                    // InOfferta restarts at 0 here, replacing the value derived from
                    // IDCanvassArticolo above; only the Algida and LINEA checks below set it back
                    // to 1.
                    art.InOfferta = 0;
                    // An empty selling unit takes the product's default unit, so DesUVOrdinata
                    // below always has a unit code to map.
                    if (art.UVOrdinata == "")
                        art.UVOrdinata = art.UnitaDefault;
                    // The unit label follows the unit code: "C" and a null code give DesConf, "K"
                    // gives DesCluster, and any other code gives DesMin.
                    art.DesUVOrdinata = art.UVOrdinata == null ? itt.DesConf : art.UVOrdinata == "C" ? itt.DesConf : art.UVOrdinata == "K" ? itt.DesCluster : itt.DesMin;

                    // The net price is computed only for rows that are already in the order. Each
                    // of the four discounts is a percentage when the matching TIPOSCONTO parameter
                    // is "P" and an absolute amount otherwise. For example, price 120, discount 1
                    // of 10 % and discount 2 of 6 absolute give 120 - 12 = 108, then 102. With QxP
                    // 6 this becomes 17 per piece, and with UVOrdinata "C" and QxcC 6 it becomes
                    // 102 per carton.
                    if (art.QtaOrdinata > 0 || art.QtaOmaggio > 0)
                    {
                        art.PrNetto = art.PrezzoApplicato;
                        if (App.MyApplication.MyParametry.TIPOSCONTO1 == "P")
                            art.PrNetto = art.PrezzoApplicato - art.PrezzoApplicato * art.ScontoP1Applicato / 100;
                        else
                            art.PrNetto = art.PrezzoApplicato - art.ScontoP1Applicato;
                        if (App.MyApplication.MyParametry.TIPOSCONTO2 == "P")
                            art.PrNetto = art.PrNetto - art.PrNetto * art.ScontoP2Applicato / 100;
                        else
                            art.PrNetto = art.PrNetto - art.ScontoP2Applicato;
                        if (App.MyApplication.MyParametry.TIPOSCONTO3 == "P")
                            art.PrNetto = art.PrNetto - art.PrNetto * art.ScontoP3Applicato / 100;
                        else
                            art.PrNetto = art.PrNetto - art.ScontoP3Applicato;
                        if (App.MyApplication.MyParametry.TIPOSCONTO4 == "P")
                            art.PrNetto = art.PrNetto - art.PrNetto * art.ScontoP4Applicato / 100;
                        else
                            art.PrNetto = art.PrNetto - art.ScontoP4Applicato;
                        // The QxP check keeps a zero or negative value from dividing the price; in
                        // that case the price stays per package.
                        if (art.QxP > 0)
                            art.PrNetto = art.PrNetto / art.QxP;
                        // The per-piece price is scaled to the selected selling unit, using QxcC
                        // for "C", QxcK for "K" and QxcM for any other unit.
                        if (art.UVOrdinata == "C")
                            art.PrNetto = art.PrNetto * art.QxcC;
                        else if (art.UVOrdinata == "K")
                            art.PrNetto = art.PrNetto * art.QxcK;
                        else
                            art.PrNetto = art.PrNetto * art.QxcM;
                    }

                    // The large photo is looked for in App.MyApplication.DirPhoto. If only Foto1
                    // is set, its "30k" part becomes "100k", so "abc.30k.jpg" is looked for as
                    // DirPhoto/abc.100k.jpg.
                    if (!string.IsNullOrEmpty(art.Foto2))
                        art.Foto2 = Path.Combine(App.MyApplication.DirPhoto, art.Foto2);
                    else if (!string.IsNullOrEmpty(art.Foto1))
                        art.Foto2 = Path.Combine(App.MyApplication.DirPhoto, art.Foto1.Replace("30k", "100k"));
                    if (string.IsNullOrEmpty(art.Foto2))
                        art.Foto2 = "no_image.png";
                    // If the chosen file does not exist, the macro-department picture is tried,
                    // for example "menugruppo05.100k.jpg" for Macroreparto "05". "no_image.png" is
                    // the last fallback, and it is also tested with File.Exists at this point.
                    if (!File.Exists(art.Foto2))
                    {
                        string fotoGruppo = Path.Combine(App.MyApplication.DirPhoto, "menugruppo" + art.Macroreparto + ".100k.jpg");
                        art.Foto2 = File.Exists(fotoGruppo) ? fotoGruppo : "no_image.png";
                    }

                    // This line reads MyOrder.myList_Promo_Algida directly, so MyOrder and that
                    // list must not be null by this point. A matching promotion replaces the
                    // canvass identifiers with its own CodicePromo, and a positive promotional
                    // price takes precedence over a percentage discount.
                    if (App.MyApplication.MyOrder.myList_Promo_Algida.Where(ee => ee.CodiceArticolo == itt.Codice).Count() > 0)
                    {
                        var promo = App.MyApplication.MyOrder.myList_Promo_Algida.Where(ee => ee.CodiceArticolo == itt.Codice).First();
                        art.IDCanvassArticolo = promo.CodicePromo;
                        art.ProgCanvassArticolo = "";
                        if (promo.PrezzoPromo > 0)
                            art.Prezzo2_canvass = promo.PrezzoPromo;
                        else if (promo.PercSconto > 0)
                            art.sconto_canvass = promo.PercSconto;
                        art.InOfferta = 1;
                    }

                    // This branch runs only when the company name contains "LINEA" in any letter
                    // case and the row is not on a special price list.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA") >= 0 && art.AListinoSpeciale == 0)
                    {
                        // When a quantity-promotion list exists, it alone decides InOfferta and
                        // the canvass list is not checked. The canvass product list is consulted
                        // only when myList_Promo_Quantita is null.
                        if (App.MyApplication.MyOrder.myList_Promo_Quantita != null)
                        {
                            if (App.MyApplication.MyOrder.myList_Promo_Quantita.Where(ee => ee.ARTICOLO == art.Codice).Count() > 0)
                                art.InOfferta = 1;
                        }
                        else if (App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(ee => ee.Codice == itt.Codice).Count() > 0)
                        {
                            // The first canvass entry for the product supplies its identifiers.
                            // When Type_Canvass is not 100, a positive canvass price is copied, or
                            // else a positive canvass discount.
                            var canv = App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(ee => ee.Codice == itt.Codice).First();
                            art.IDCanvassArticolo = canv.IDCanvassArticolo;
                            art.ProgCanvassArticolo = canv.ProgCanvassArticolo;
                            if (App.MyApplication.Type_Canvass != 100)
                            {
                                if (canv.Prezzo2_canvass > 0)
                                    art.Prezzo2_canvass = canv.Prezzo2_canvass;
                                else if (canv.sconto_canvass > 0)
                                    art.sconto_canvass = canv.sconto_canvass;
                            }
                            art.InOfferta = 1;
                        }
                    }

                    // The offer badge reflects the final InOfferta value after both promotion
                    // checks.
                    art.Fotoofferta = art.InOfferta == 1 ? "menu_promo.jpg" : "";
                    art.Fotonew = art.Novita ? "new_promo.png" : "";
                    // Novita comes from NOVITA_ARTICOLO; when it is true the row gets the
                    // new-product badge, and UpcomingEventItems later selects rows on this same
                    // flag.
                    art.Novita = itt.NOVITA_ARTICOLO;
                    if (art.Novita)
                        art.Fotonew = "new_promo.png";
                    // A non-zero crate deposit is shown with no decimals followed by " / CT"; a
                    // deposit of 12 gives "12 / CT".
                    if (art.CauzioneCassa != 0)
                        art.StringCauzione = string.Format("{0:f0}", art.CauzioneCassa) + " / CT";
                    EventItems.Add(art);
                }
                // This loop sits inside the product loop. It passes every row added so far with an
                // ordered or free quantity to Setting_ItemArticoli, which refills that row from
                // its source product.
                foreach (var ittemp in EventItems.Where(ee => ee.QtaOrdinata > 0 || ee.QtaOmaggio > 0))
                {
                    Setting_ItemArticoli(ittemp);
                }
            }
            // The derived lists hold the same TableArticoli objects as EventItems, so a change
            // made to a row through one list shows in every list that contains it.
            InPromoEventList = EventItems.Where(item => item.InOfferta == 1).ToList();
            UpcomingEventItems = EventItems.Where(item => item.Novita).ToList();
            // The history is ordered by DataAcquisto, newest first.
            HistoryEventList = EventItems.Where(item => item.QtaVenduta > 0).OrderByDescending(ee => ee.DataAcquisto).ToList();
            FooterItems = EventItems.Where(item => item.QtaOrdinata > 0 || item.QtaOmaggio > 0).ToList();
            MacroEvents = new List<MacroModel>();
            // MacroEvents is loaded from the database; its setter raises the notification.
            MacroEvents = App.myDB.Leggi_Macroreparti();
            incanvassmList = new List<CANVASSM>();
            // The field is set directly, so the view is not notified, and the view model shares
            // the application's header list rather than holding a copy.
            incanvassmList = App.MyApplication.Lstestatacanvass;
            // Both canvass lists start empty and not null, which RefreshCanvassItems depends on
            // because it calls Clear on them first.
            canvassVItems = new List<TableArticoli>();
            canvassOItems = new List<TableArticoli>();
        }
        /// <summary>
        /// Call this after ordered or free quantities change so the footer reflects them. Clear
        /// empties the old list object before it is replaced, so any holder of the old reference
        /// sees an empty list. The unit label is refreshed as well: "C" gives DesCart, "K" gives
        /// DesKlu, and any other code gives DesPezzo.
        /// </summary>
        public void RefreshFooterItems() {
			FooterItems.Clear();
			FooterItems = EventItems.Where(item => item.QtaOrdinata > 0 || item.QtaOmaggio > 0).ToList();
			foreach (var e in FooterItems)
			{
				e.DesUVOrdinata = e.UVOrdinata == "C" ? e.DesCart : e.UVOrdinata == "K" ? e.DesKlu : e.DesPezzo;
			}
		}
        /// <summary>
        /// Copies fields one by one from master into child so that the child can be changed without
        /// touching the catalogue row. Fields that are not listed keep the child's own values, and
        /// reference-type fields end up shared by both objects.
        /// </summary>
        private void Copy_Articoli_ToArticoli(TableArticoli master, TableArticoli child)
        {
            child.Codice = master.Codice;
            child.Descrizione = master.Descrizione;
            child.Descrizione2 = master.Descrizione2;
            child.QxP = master.QxP;
            child.IVA = master.IVA;
            child.QxcC = master.QxcC;
            child.QxcM = master.QxcM;
            child.QxcK = master.QxcK;
            child.DesCart = master.DesCart;
            child.DesPezzo = master.DesPezzo;
            child.DesKlu = master.DesKlu;
            child.UnitaDefault = master.UnitaDefault;
            child.CodPromo = master.CodPromo;
            child.CauzioneBottiglia = master.CauzioneBottiglia;
            child.CauzioneCassa = master.CauzioneCassa;

            child.PrezzoSpeciale = master.PrezzoSpeciale;
            child.ScontoP1Speciale = master.ScontoP1Speciale;
            child.ScontoP2Speciale = master.ScontoP2Speciale;
            child.ScontoP3Speciale = master.ScontoP3Speciale;
            child.ScontoP4Speciale = master.ScontoP4Speciale;
            child.QtaVenSpeciale = master.QtaVenSpeciale;
            child.QtaOmaSpeciale = master.QtaOmaSpeciale;

            child.PrezzoRiferimento = master.PrezzoRiferimento;
            child.ScontoP1Riferimento = master.ScontoP1Riferimento;
            child.ScontoP2Riferimento = master.ScontoP2Riferimento;
            child.ScontoP3Riferimento = master.ScontoP3Riferimento;
            child.ScontoP4Riferimento = master.ScontoP4Riferimento;
            child.QtaVenRiferimento = master.QtaVenRiferimento;
            child.QtaOmaRiferimento = master.QtaOmaRiferimento;

            child.QtaOrdinata = master.QtaOrdinata;
            child.UVOrdinata = master.UVOrdinata;
            child.QtaOmaggio = master.QtaOmaggio;
            child.UVOmaggio = master.UVOmaggio;
            child.AListinoSpeciale = master.AListinoSpeciale;

            child.InOfferta = master.InOfferta;
            child.Foto_Prodotto = master.Foto_Prodotto;
            child.APrezzoSpeciale = master.APrezzoSpeciale;

            child.PrezzoApplicato = master.PrezzoApplicato;
            child.ScontoP1Applicato = master.ScontoP1Applicato;
            child.ScontoP2Applicato = master.ScontoP2Applicato;
            child.ScontoP3Applicato = master.ScontoP3Applicato;
            child.ScontoP4Applicato = master.ScontoP4Applicato;
            child.ScontoP5Applicato = master.ScontoP5Applicato;
            child.ScontoP6Applicato = master.ScontoP6Applicato;
            child.ScontoP7Applicato = master.ScontoP7Applicato;
            child.Sconto8_Ordine = master.Sconto8_Ordine;
            child.Tipo_Sconto6 = master.Tipo_Sconto6;
            child.Tipo_Sconto7 = master.Tipo_Sconto7;
            child.FORMATO = master.FORMATO;
            child.BRAND = master.BRAND;
            child.QXPAL = master.QXPAL;
            child.QTAMINSCQTA = master.QTAMINSCQTA;
            child.Stagione = master.Stagione;
            child.tipo_fat = master.tipo_fat;
            child.codice_sconto = master.codice_sconto;
            child.Pesopezzo = master.Pesopezzo;
            child.PesoCartone = master.PesoCartone;
            child.Disponibilita = master.Disponibilita;
            child.Tassa = master.Tassa;
            child.Accisa = master.Accisa;
            child.Contrassegno = master.Contrassegno;
            child.Conai = master.Conai;
            child.Giacenza_Gamma = master.Giacenza_Gamma;
            child.CODICE_VUOTO = master.CODICE_VUOTO;
            child.DataAcquisto = master.DataAcquisto;
            child.QtaVenduta = master.QtaVenduta;
            child.UnitaVendita = master.UnitaVendita;
            child.Prezzo = master.Prezzo;
            child.ScontoP1 = master.ScontoP1;
            child.ScontoP2 = master.ScontoP2;
            child.ScontoP3 = master.ScontoP3;
            child.ScontoP4 = master.ScontoP4;
            child.ScontoP5 = master.ScontoP5;
            child.Omaggi = master.Omaggi;
            child.UvOma = master.UvOma;
            child.ScontoP6 = master.ScontoP6;
            child.ScontoP7 = master.ScontoP7;
            child.DataAcquisto2 = master.DataAcquisto2;
            child.QtaVenduta2 = master.QtaVenduta2;
            child.UnitaVendita2 = master.UnitaVendita2;
            child.Prezzo2 = master.Prezzo2;
            child.ScontoP12 = master.ScontoP12;
            child.ScontoP22 = master.ScontoP22;
            child.ScontoP32 = master.ScontoP32;
            child.ScontoP42 = master.ScontoP42;
            child.ScontoP52 = master.ScontoP52;
            child.Omaggi2 = master.Omaggi2;
            child.UvOma2 = master.UvOma2;
            child.ScontoP62 = master.ScontoP62;
            child.ScontoP72 = master.ScontoP72;
            child.DataAcquisto3 = master.DataAcquisto3;
            child.QtaVenduta3 = master.QtaVenduta3;
            child.UnitaVendita3 = master.UnitaVendita3;
            child.Prezzo3 = master.Prezzo3;
            child.ScontoP13 = master.ScontoP13;
            child.ScontoP23 = master.ScontoP23;
            child.ScontoP33 = master.ScontoP33;
            child.ScontoP43 = master.ScontoP43;
            child.ScontoP53 = master.ScontoP53;
            child.Omaggi3 = master.Omaggi3;
            child.UvOma3 = master.UvOma3;
            child.ScontoP63 = master.ScontoP63;
            child.ScontoP73 = master.ScontoP73;
            child.DataAcquisto4 = master.DataAcquisto4;
            child.QtaVenduta4 = master.QtaVenduta4;
            child.UnitaVendita4 = master.UnitaVendita4;
            child.Prezzo4 = master.Prezzo4;
            child.ScontoP14 = master.ScontoP14;
            child.ScontoP24 = master.ScontoP24;
            child.ScontoP34 = master.ScontoP34;
            child.ScontoP44 = master.ScontoP44;
            child.ScontoP54 = master.ScontoP54;
            child.Omaggi4 = master.Omaggi4;
            child.UvOma4 = master.UvOma4;
            child.ScontoP64 = master.ScontoP64;
            child.ScontoP74 = master.ScontoP74;
            child.PrBase = master.PrBase;
            child.Nota = master.Nota;
            child.CodSconto2 = master.CodSconto2;
            child.articolosconto = master.articolosconto;
            child.qtaminima_canvass = master.qtaminima_canvass;
            child.sconto_canvass = master.sconto_canvass;
            child.Prezzo2_canvass = master.Prezzo2_canvass;
            child.IDCanvassArticolo = master.IDCanvassArticolo;
            child.ProgCanvassArticolo = master.ProgCanvassArticolo;
            child.Flag_Prenotazione = master.Flag_Prenotazione;
            child.FlagPeso = master.FlagPeso;
            child.FlagModifica = master.FlagModifica;
            child.Flagscontomerce = master.Flagscontomerce;
            child.soglia_oma = master.soglia_oma;
            child.IDCanvass = master.IDCanvass;
            child.Dal_tes = master.Dal_tes;
            child.Al_tes = master.Al_tes;
            child.Filiale_tes = master.Filiale_tes;
            child.Agente_tes = master.Agente_tes;
            child.Fornitore = master.Fornitore;
            child.Tipocliente_tes = master.Tipocliente_tes;
            child.Sottolinea = master.Sottolinea;
            child.Gruppopromozione = master.Gruppopromozione;
            child.Cliente_tes = master.Cliente_tes;
            child.Canale_tes = master.Canale_tes;
            child.Sottocanale = master.Sottocanale;
            child.Filiale2_tes = master.Filiale2_tes;
            child.Tipologia_tes = master.Tipologia_tes;
            child.Listino_tes = master.Listino_tes;
            child.Soglia_tes = master.Soglia_tes;
            child.Flag_CanvassSuOrdine = master.Flag_CanvassSuOrdine;
            child.IDCanvass_ordine = master.IDCanvass_ordine;
            child.ProgCanvass_ordine = master.ProgCanvass_ordine;
            child.CategoriaBorsellino = master.CategoriaBorsellino;
            child.Scontoborsellino = master.Scontoborsellino;
            child.Omaggiborsellino = master.Omaggiborsellino;
            child.ConsFatturato = master.ConsFatturato;
            child.ConsOmaggi = master.ConsOmaggi;
            child.ConsFatturato_old = master.ConsFatturato_old;
            child.ConsOmaggi_old = master.ConsOmaggi_old;
            child.Articolo_Disponibile = master.Articolo_Disponibile;
            child.Data_Articolo_Disponibile = master.Data_Articolo_Disponibile;
            child.Blocco_Articolo_Disponibile = master.Blocco_Articolo_Disponibile;
            child.Prminimo = master.Prminimo;
            child.Costo = master.Costo;
            child.Flagspec = master.Flagspec;
            child.FlagspecRif = master.FlagspecRif;
            child.FlagTiposco = master.FlagTiposco;
            child.FlagTiposco_Ordine = master.FlagTiposco_Ordine;
            child.CausaleReso = master.CausaleReso;
            child.DescrizioneReso = master.DescrizioneReso;
            child.CodiceListino = master.CodiceListino;
            child.sfoto = master.sfoto;
            child.Col = master.Col;
            child.dataconsegna = master.dataconsegna;
            child.Macroreparto = master.Macroreparto;
            child.Reparto = master.Reparto;
            child.Sottoreparto = master.Sottoreparto;
            child.DaOma = master.DaOma;
            child.SCONTOMAX = master.SCONTOMAX;
            child.COEMARCHI = master.COEMARCHI;
            child.DESUMMARCHI = master.DESUMMARCHI;
            child.Costo1 = master.Costo1;
            child.Costo2 = master.Costo2;
            child.Costo3 = master.Costo3;
            child.Costo4 = master.Costo4;
            child.CostoOrdine = master.CostoOrdine;
            child.Sconto_a_tabella = master.Sconto_a_tabella;
            child.CodiceGamma_Articolo = master.CodiceGamma_Articolo;
            child.segnomeno = master.segnomeno;
            child.MinORd = master.MinORd;
            child.UM = master.UM;
            child.Tipo_Sconto1 = master.Tipo_Sconto1;
            child.Tipo_Sconto2 = master.Tipo_Sconto2;
            child.Tipo_Sconto3 = master.Tipo_Sconto3;
            child.Tipo_Sconto4 = master.Tipo_Sconto4;
            child.PREZZIIW = master.PREZZIIW;
            child.Escludi_Sconto_Quantita = master.Escludi_Sconto_Quantita;
            child.Escludi_Sconto_Logistico = master.Escludi_Sconto_Logistico;
            child.Totale_Pallet = master.Totale_Pallet;
            child.Tot_Peso = master.Tot_Peso;
            child.margine_minimo = master.margine_minimo;
            child.margine_massimo = master.margine_massimo;
            child.margine = master.margine;
            child.Blocca_margine_minimo = master.Blocca_margine_minimo;
            child.Blocca_margine_massimo = master.Blocca_margine_massimo;
            child.ESCLUDI_CALCOLO_MARGINE = master.ESCLUDI_CALCOLO_MARGINE;
            child.FLAG_INCRE = master.FLAG_INCRE;
            child.margine_riga_ordine = master.margine_riga_ordine;
            child.PREZZ_PUBBL_OPE = master.PREZZ_PUBBL_OPE;
            child.Codice_Altezza = master.Codice_Altezza;
            child.Descrizione_Altezza = master.Descrizione_Altezza;
            child.Codice_Scelta = master.Codice_Scelta;
            child.Descrizione_Scelta = master.Descrizione_Scelta;
            child.Codice_Provenienza = master.Codice_Provenienza;
            child.Descrizione_Provenienza = master.Descrizione_Provenienza;
            child.BLOCCA_OMAGGIO = master.BLOCCA_OMAGGIO;
            child.BLOCCA_PRE_MIN = master.BLOCCA_PRE_MIN;
            child.Foto1 = master.Foto1;
            child.Foto2 = master.Foto2;
            child.height = master.height;
            child.width = master.width;

            child.Fiocco = master.Fiocco;
            child.Data_Invasa = master.Data_Invasa;
            child.Quantita_Inevasa = master.Quantita_Inevasa;
            child.Quantita_Inevasa_Ordinata = master.Quantita_Inevasa_Ordinata;

            child.Prezzo_Inevaso = master.Prezzo_Inevaso;
            child.Sconto1_Inevaso = master.Sconto1_Inevaso;
            child.Sconto2_Inevaso = master.Sconto2_Inevaso;
            child.Sconto3_Inevaso = master.Sconto3_Inevaso;
            child.Sconto4_Inevaso = master.Sconto4_Inevaso;
            child.Flag_Rivalsa = master.Flag_Rivalsa;

            child.Provvigione = master.Provvigione;
            child.Prezzo_Consigliato = master.Prezzo_Consigliato;
            child.Listino_ordine = master.Listino_ordine;
            child.Provvigione_Ordine = master.Provvigione_Ordine;
            child.Prezzo_Consigliato_Ordine = master.Prezzo_Consigliato_Ordine;

            child.Fornitore_Abituale = master.Fornitore_Abituale;
            child.QTA_MINF = master.QTA_MINF;
            child.QTA_MAXF = master.QTA_MAXF;
            child.NOTAFIOCCO = master.NOTAFIOCCO;
            child.CODICE_LIS_RIF_LK = master.CODICE_LIS_RIF_LK;
            child.FlagPubbl = master.FlagPubbl;
            child.TAG1 = master.TAG1;
            child.TAG2 = master.TAG2;
            child.TAG3 = master.TAG3;
            child.TAG4 = master.TAG4;
            child.TAG5 = master.TAG5;
            child.PUNTEGGIOFIOCCO = master.PUNTEGGIOFIOCCO;
            child.Tipo_Canvass_Ord = master.Tipo_Canvass_Ord;
            child.PRMINIMO_ORD = master.PRMINIMO_ORD;
            child.LisSto = master.LisSto;
            child.LisSto2 = master.LisSto2;
            child.LisSto3 = master.LisSto3;
            child.LisSto4 = master.LisSto4;
            child.PREZZO_MINIMO_PRENOT = master.PREZZO_MINIMO_PRENOT;
            child.Maggiorazione = master.Maggiorazione;
            child.Maggiorazione_ordine = master.Maggiorazione_ordine;
            child.Formato_ordine = master.Formato_ordine;
            child.Venduto_ev = master.Venduto_ev;
            child.TotAccisa = master.TotAccisa;
            child.NOVENDIBILE = master.NOVENDIBILE;
            child.Flag_Canvass_Bloc = master.Flag_Canvass_Bloc;
            child.Visionata = master.Visionata;
            child.iriga = master.iriga;
            child.MaggiorazioneSto1 = master.MaggiorazioneSto1;
            child.MaggiorazioneSto2 = master.MaggiorazioneSto2;
            child.MaggiorazioneSto3 = master.MaggiorazioneSto3;
            child.MaggiorazioneSto4 = master.MaggiorazioneSto4;
            child.Ordinato = master.Ordinato;
            child.DataMinima = master.DataMinima;
            child.ControlloPaia = master.ControlloPaia;

            child.AZZERA_SC1 = master.AZZERA_SC1;
            child.AZZERA_SC2 = master.AZZERA_SC2;
            child.AZZERA_SC3 = master.AZZERA_SC3;
            child.AZZERA_SC4 = master.AZZERA_SC4;
            child.AZZERA_SC5 = master.AZZERA_SC5;
            child.artingamma = master.artingamma;
            child.CodiceArtCliente = master.CodiceArtCliente;
            child.capacita = master.capacita;

            child.CodBors = master.CodBors;
            child.CodBors_old = master.CodBors_old;
            child.TipoOmaggioBors = master.TipoOmaggioBors;
            child.InOffertaSto = master.InOffertaSto;
            child.Sconto9_Ordine = master.Sconto9_Ordine;
            child.MaxOrd = master.MaxOrd;
            child.Novita = master.Novita;
            child.PrezzoVisualizza = master.PrezzoVisualizza;
            child.ImponibileVisualizza = master.ImponibileVisualizza;
            child.ScontoVisualizza = master.ScontoVisualizza;
            child.ScontoVisualizza2 = master.ScontoVisualizza2;
            child.ScontoVisualizza3 = master.ScontoVisualizza3;
            child.ScontoVisualizza4 = master.ScontoVisualizza4;
            child.ScontoVisualizza5 = master.ScontoVisualizza5;
            child.ScontoVisualizza6 = master.ScontoVisualizza6;
            child.Imagecarrello = master.Imagecarrello;
            // Display-only values such as PrNetto, the badge images, DesUVOrdinata and
            // StringCauzione are copied as they are, so the child shows the master's state at copy
            // time without being recomputed.
            child.PrNetto = master.PrNetto;
            child.Fotoofferta = master.Fotoofferta;
            child.Fotonew = master.Fotonew;
            child.codicecauzione = master.codicecauzione;
            child.DesUVOrdinata = master.DesUVOrdinata;
            child.StringCauzione = master.StringCauzione;
            child.StringUVENDITA = master.StringUVENDITA;
            child.ImponibileAListino = master.ImponibileAListino;
            child.ImponibileScontato = master.ImponibileScontato;
            // The canvass quantity limits are copied as well, but RefreshCanvassItems overwrites
            // them on the copies it creates.
            child.QtaMinCanvass = master.QtaMinCanvass;
            child.QtaMaxCanvass = master.QtaMaxCanvass;
        }
        /// <summary>
        /// Rebuilds both canvass lists for the canvass identified by ID and Prog. Sold rows ("V")
        /// and free-goods rows ("O") are read separately, and each row whose Articolo matches a
        /// catalogue Codice adds a fresh copy of that catalogue row. Rows with no match are
        /// skipped, and a code that appears twice adds two copies.
        /// </summary>
        public void RefreshCanvassItems(string ID, string Prog)
        {
            CanvassVItems.Clear();
            CanvassOItems.Clear();
            // The third argument selects the row type: "V" for sold articles and "O" for free
            // articles.
            List<CANVASSD> ListV = App.myDB.Query_Ricerca_Articoli_Canvass_ID(ID, Prog, "V");
            List<CANVASSD> ListO = App.myDB.Query_Ricerca_Articoli_Canvass_ID(ID, Prog, "O");
            foreach (var it in ListV)
            {
                if (EventItems.Where(ee => ee.Codice == it.Articolo).Count() > 0 && EventItems.Where(ee => ee.Codice == it.Articolo).First() != null)
                {
                    TableArticoli Temp = new TableArticoli();
                    // The catalogue row itself is refreshed from its source product first, so the
                    // copy starts from current values; this refresh also changes the row held in
                    // EventItems.
                    Setting_ItemArticoli(EventItems.Where(ee => ee.Codice == it.Articolo).First());
                    Copy_Articoli_ToArticoli(EventItems.Where(ee => ee.Codice == it.Articolo).First(), Temp);
                    CanvassVItems.Add(Temp);
                    // The canvass price, discount and minimum quantity are set on the copy only,
                    // so the catalogue row keeps its normal pricing.
                    CanvassVItems[CanvassVItems.Count - 1].Prezzo2_canvass = it.Prezzo2;
                    CanvassVItems[CanvassVItems.Count - 1].sconto_canvass = it.sconto2;
                    // The cast to int drops any fractional part of qtaminima.
                    CanvassVItems[CanvassVItems.Count - 1].QtaMinCanvass = (int)it.qtaminima;
                }
            }
            foreach (var it in ListO)
            {
                if (EventItems.Where(ee => ee.Codice == it.Articolo).Count() > 0 && EventItems.Where(ee => ee.Codice == it.Articolo).First() != null)
                {
                    TableArticoli Temp = new TableArticoli();
                    Setting_ItemArticoli(EventItems.Where(ee => ee.Codice == it.Articolo).First());
                    Copy_Articoli_ToArticoli(EventItems.Where(ee => ee.Codice == it.Articolo).First(), Temp);
                    CanvassOItems.Add(Temp);
                    // Each free-goods copy is capped at a maximum of 1.
                    CanvassOItems[CanvassOItems.Count - 1].QtaMaxCanvass = 1;
                }
            }
        }
        /// <summary>
        /// MacroLisSearchTextMacro always receives the text. After that, exactly one per-tab macro
        /// property receives it, chosen by selectedIndex, and an index outside 0 to 3 routes it
        /// nowhere else.
        /// </summary>
        void UpdateSelectedTextMacro()
        {
            MacroLisSearchTextMacro = searchTextMacro;

            switch (selectedIndex)
			{
				case 0:
                    AllListSearchTextMacro = searchTextMacro;
					break;
                case 1:
                    HistoryListSearchTextMacro = searchTextMacro;
                    break;
                case 2:
                    // Tab 2 serves either the canvass list or the promotion list, depending on
                    // whether App.MyApplication.Type_Canvass equals 100, so the macro text goes to
                    // whichever of the two is shown.
                    if (App.MyApplication.Type_Canvass == 100)
                        CanvassListSearchTextMacro = searchTextMacro;
                    else
                        PromoListSearchTextMacro = searchTextMacro;
                    break;
				case 3:
					UpcomingListSearchTextMacro = searchTextMacro;
					break;
			}


        }
        /// <summary>
        /// Routes searchText into the current tab's plain filter property in the same way, with the
        /// same Type_Canvass switch for tab 2; an index outside 0 to 3 changes nothing.
        /// </summary>
        void UpdateSelectedText()
		{
			switch (selectedIndex)
			{
				case 0:
					AllListSearchText = searchText;
					break;
				case 1:

					HistoryListSearchText = searchText;
					break;
				case 2:
					if (App.MyApplication.Type_Canvass == 100)
                        CanvassListSearchText = searchText;
					else
						PromoListSearchText = searchText;
					break;
				case 3:
					UpcomingListSearchText = searchText;
					break;
			}
		}
        /// <summary>
        /// Opens the canvass page for an article. If the article belongs to no canvass, or its
        /// canvass header is not in Lstestatacanvass, nothing happens. When the article is in
        /// several canvasses, only the first row returned by the query decides which one opens.
        /// </summary>
        public void Show_Canvass(string scodice)
        {
            List<CANVASSD> lscv = App.myDB.Query_Ricerca_Articoli_Canvass_Art(scodice);
            if (lscv.Count > 0)
            {
                if (App.MyApplication.Lstestatacanvass.Where(ee => ee.ID == lscv[0].ID && ee.PROGRESSIVO == lscv[0].PROGRESSIVO).Count() > 0)
                {
                    RefreshCanvassItems(lscv[0].ID, lscv[0].PROGRESSIVO);
                    // The page receives the two canvass lists and EventItems by reference.
                    // RefreshCanvassItems reuses the same list objects, so a later refresh also
                    // changes the lists held by a page opened earlier.
                    ItemsCanvass pg = new ItemsCanvass(CanvassVItems, CanvassOItems, App.MyApplication.Lstestatacanvass.Where(ee => ee.ID == lscv[0].ID && ee.PROGRESSIVO == lscv[0].PROGRESSIVO).First(), EventItems);
                    pg.IDCV = lscv[0].ID;
                    pg.ProgCV = lscv[0].PROGRESSIVO;
                    // PushAsync is not awaited, so this method returns before the navigation
                    // finishes.
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(pg, true);
                }
            }
        }
        /// <summary>
        /// Rebuilds a row's display price, discount texts, net price and line total. A discount
        /// text is written only when its discount is non-zero; otherwise the previous text stays.
        /// For example, ScontoP1Applicato 10 with Tipo_Sconto1 "P" gives "10.00  % ", using the
        /// current culture's decimal separator.
        /// </summary>
        public void Setting_PrezziVisualizza(TableArticoli myrec)
        {
            myrec.PrezzoVisualizza = myrec.PrezzoApplicato;
            if (myrec.ScontoP1Applicato != 0)
            {
                myrec.ScontoVisualizza = string.Format("{0:f2}", myrec.ScontoP1Applicato);
                myrec.ScontoVisualizza = myrec.ScontoVisualizza + " ";
                if (myrec.Tipo_Sconto1 == "P")
                    myrec.ScontoVisualizza = myrec.ScontoVisualizza + " % ";
            }
            if (myrec.ScontoP2Applicato != 0)
            {
                myrec.ScontoVisualizza2 = string.Format("{0:f2}", myrec.ScontoP2Applicato);
                myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " ";
                if (myrec.Tipo_Sconto2 == "P")
                    myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " % ";
            }
            if (myrec.ScontoP3Applicato != 0)
            {
                myrec.ScontoVisualizza3 = string.Format("{0:f2}", myrec.ScontoP3Applicato);
                myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " ";
                if (myrec.Tipo_Sconto3 == "P")
                    myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " % ";
            }
            if (myrec.ScontoP4Applicato != 0)
            {
                myrec.ScontoVisualizza4 = string.Format("{0:f2}", myrec.ScontoP4Applicato);
                myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " ";
                if (myrec.Tipo_Sconto4 == "P")
                    myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " % ";
            }
            if (myrec.ScontoP5Applicato != 0)
            {
                myrec.ScontoVisualizza5 = string.Format("{0:f2}", myrec.ScontoP5Applicato);
                myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " ";
                if (myrec.FlagTiposco != "P")
                    myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " % ";
            }
            // Here "C" maps to DesCart and every other unit code, "K" included, maps to DesPezzo.
            myrec.DesUVOrdinata = myrec.UVOrdinata == "C" ? myrec.DesCart : myrec.DesPezzo;
            // When the unit is cartons, the quantity passed to f_PrNetto is converted to pieces
            // through QxcC; 2 cartons with QxcC 6 pass 12.
            double Qta = myrec.QtaOrdinata;
            if (myrec.UVOrdinata == "C")
                Qta = Qta * myrec.QxcC;
            double SCO1 = 0;
            double SCO2 = 0;
            double SCO3 = 0;
            // f_PrNetto returns the net price and may set SCO1, SCO2 and SCO3 through ref; the
            // same variables are passed on to f_tot_riga below.
            myrec.PrNetto = App.MyApplication.f_PrNetto(myrec, ref SCO1, ref SCO2, ref SCO3, myrec.FlagTiposco,false, Qta);
            // The line total is QtaOrdinata times the new PrNetto, formatted with two decimals, so
            // 3 times 4.5 gives "13.50" in an invariant-style culture.
            myrec.ImponibileVisualizza = string.Format("{0:f2}", myrec.QtaOrdinata * myrec.PrNetto);
            // When ATTIVAPREZZONETTO is on, the first discount text is blanked and the shown price
            // becomes the row total returned by f_tot_riga.
            if (App.MyApplication.MyParametry.ATTIVAPREZZONETTO)
            {
                myrec.ScontoVisualizza = "";
                myrec.PrezzoVisualizza = App.MyApplication.f_tot_riga(myrec, ref SCO1, ref SCO2, ref SCO3, myrec.FlagTiposco);
            }


        }
        /// <summary>
        /// Refills a row from the first product in List_Tuttiprodotti with the same Codice, through
        /// Cl_Setting_Item.fill_articolo_Griglia_Totale. A row whose code matches no product is
        /// left unchanged.
        /// </summary>
        public void Setting_ItemArticoli(TableArticoli art)
        {
            if (App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).Count() > 0 && App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First() != null)
            {

                Cl_Setting_Item.fill_articolo_Griglia_Totale(art, App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First());
            }
        }
    }
}
