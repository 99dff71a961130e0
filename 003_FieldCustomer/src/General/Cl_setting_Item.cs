using System;
using System.Collections.Generic;
using System.Linq;
using FieldCustomer.Models;

namespace FieldCustomer.General
{

    
    /// <summary>
    /// Holds only the static row-filling routine; there are no fields, so callers use the static
    /// method directly and no instance state carries over between calls.
    /// </summary>
    public class Cl_Setting_Item
    {
        /// <summary>
        /// Empty constructor; there is nothing to initialise because the class keeps no state.
        /// </summary>
        public Cl_Setting_Item()
        {
        }

        /// <summary>
        /// Overwrites myrec in place and returns nothing. It may also change myrec_ricerca: its
        /// UVOrdinata can be defaulted and its Flagscontomerce cleared, so a caller that reuses the
        /// search row sees those changes. Because later blocks overwrite what earlier ones wrote,
        /// the order of the blocks below is part of the pricing rules, and moving one changes which
        /// source wins for a price or discount slot.
        /// </summary>
        public static void fill_articolo_Griglia_Totale(TableArticoli myrec,QUERY_RICERCA_PRODOTTI myrec_ricerca)
        {
            // test_gamma records whether the article belongs to the destination's gamma. Only the
            // first base-price branch sets it, and it is read again near the end when deciding
            // whether prices are divided, so outside that branch it stays false.
            bool test_gamma = false;
            // The three accumulators are passed by ref to f_PrNetto and f_tot_riga at the end. C#
            // requires them to be definitely assigned before a ref call, and starting each call at
            // 0 keeps values from one row out of the next.
            double my_prezzo_netto=0;
            double d_sconto_tot=0;
            double my_omaggio_q=0;
            
            // Identity and order-context fields are copied straight through. artingamma is set to
            // "" and AListinoSpeciale to 0 right here, so a row that is filled again does not keep
            // an old gamma mark or an old choice of the Speciale set.
            myrec.Codice = myrec_ricerca.Codice;
            myrec.Descrizione = myrec_ricerca.DescrizioneProdotto;
            myrec.artingamma = "";
            myrec.AListinoSpeciale = 0;
            myrec.IDCanvass_ordine = myrec_ricerca.IDCanvass_ordine;
            myrec.Cliente_tes = myrec_ricerca.Cliente_tes;
            myrec.ProgCanvass_ordine = myrec_ricerca.ProgCanvass_ordine;
            // CodSconto2 normally comes from CODICEVUOTO. When the Raltadex flag is set, the
            // search row's own CodSconto2 replaces it; in both cases null becomes "".
            myrec.CodSconto2 = myrec_ricerca.CODICEVUOTO==null?"": myrec_ricerca.CODICEVUOTO;
            if (App.MyApplication.Raltadex)
            {
                myrec.CodSconto2 = myrec_ricerca.CodSconto2 == null ? "" : myrec_ricerca.CodSconto2;
            }
            // FlagTiposco is the canvass discount type. At the end it decides whether the canvass
            // discount string gets a percent sign, and it is passed to f_PrNetto and f_tot_riga.
            myrec.FlagTiposco = myrec_ricerca.FlagTiposco;
            myrec.FlagTiposco_Ordine = myrec_ricerca.FlagTiposco_Ordine;
            // CodiceListino starts as the search row's reference list code. Several branches below
            // replace it with the list that actually supplied the chosen price.
            myrec.CodiceListino = myrec_ricerca.CODICEARTICOLO_LIS_RIF;
            myrec.SCONTOMAX = myrec_ricerca.SCONTOMAX;
            myrec.COEMARCHI = myrec_ricerca.COEMARCHI;
            myrec.DESUMMARCHI = myrec_ricerca.DESUMMARCHI == null ? "" : myrec_ricerca.DESUMMARCHI;
            myrec.Costo1 = myrec_ricerca.Costo1;
            myrec.Costo2 = myrec_ricerca.Costo2;
            myrec.Costo3 = myrec_ricerca.Costo3;
            myrec.Costo4 = myrec_ricerca.Costo4;
            
            // FlagPeso falls back to "N" on null, not to "" as most string fields here do.
            myrec.FlagPeso = myrec_ricerca.FlagPeso == null ? "N" : myrec_ricerca.FlagPeso;
            myrec.MaxOrd = myrec_ricerca.MaxOrd;
            myrec.Pesopezzo = myrec_ricerca.PesoPezzo;
            myrec.Costo = myrec_ricerca.costo;
            // CodiceGamma_Articolo is normalised to "" so the VALDATEC step near the end can test
            // it against "" without a null check.
            myrec.CodiceGamma_Articolo = myrec_ricerca.CodiceGamma_Articolo == null ? "" : myrec_ricerca.CodiceGamma_Articolo;

            // Sconto_a_tabella starts false and is switched on only by the group cascade when
            // ATTIVAPREZZONETTO is active.
            myrec.Sconto_a_tabella = false;
            myrec.CODICE_VUOTO = myrec_ricerca.CODICE_VUOTO == null ? "" : myrec_ricerca.CODICE_VUOTO;
            myrec.MinORd = myrec_ricerca.MinORd;
            myrec.Descrizione2 = myrec_ricerca.descrizione2 == null ? "" : myrec_ricerca.descrizione2;
            myrec.FlagPubbl = myrec_ricerca.FlagPubbl == null ? "" : myrec_ricerca.FlagPubbl;
            
            // segnomeno is true only when OmaggiQ5 is exactly 1; 0, 2 or any other value gives
            // false.
            myrec.segnomeno = myrec_ricerca.OmaggiQ5 == 1 ? true : false;
            myrec.ScontoP6Applicato = myrec_ricerca.ScontoP6Applicato;
            myrec.ScontoP7Applicato = myrec_ricerca.ScontoP6Applicato;
            myrec.FORMATO = myrec_ricerca.FORMATO;
            myrec.BRAND = myrec_ricerca.BRAND;
            myrec.QXPAL = myrec_ricerca.QXPAL;
            myrec.QTAMINSCQTA = myrec_ricerca.QTAMINSCQTA;
            myrec.dataconsegna = myrec_ricerca.DataConsegna2;
            myrec.Stagione = myrec_ricerca.Stagione == null ? "" : myrec_ricerca.Stagione;
            // FlagModifica falls back to "S" on null, so a search row with no value is treated
            // like one marked "S".
            myrec.FlagModifica = myrec_ricerca.FlagModifica==null?"S": myrec_ricerca.FlagModifica;
            myrec.DataMinima = myrec_ricerca.DataMinima;
            myrec.ControlloPaia = myrec_ricerca.ControlloPaia;
            // Every Speciale and Riferimento price, discount and free-goods slot is reset to 0
            // before the branches fill them. A branch that leaves a slot untouched therefore
            // leaves 0 there, and 0 counts as no discount in the folding and display steps below.
            myrec.PrezzoSpeciale = 0;
            myrec.ScontoP1Speciale = 0;
            myrec.ScontoP2Speciale = 0;
            myrec.ScontoP3Speciale = 0;
            myrec.ScontoP4Speciale = 0;
            myrec.QtaVenSpeciale = 0;
            myrec.QtaOmaSpeciale = 0;
            myrec.PrezzoRiferimento = 0;
            myrec.ScontoP1Riferimento = 0;
            myrec.ScontoP2Riferimento = 0;
            myrec.ScontoP3Riferimento = 0;
            myrec.ScontoP4Riferimento = 0;
            myrec.QtaVenRiferimento = 0;
            myrec.QtaOmaRiferimento = 0;
            // The discount types start from the global parameters. The IW "2" path of the group
            // cascade can replace them per article, and near the end the codes "0" and "1" are
            // mapped to "P" and "E".
            myrec.Tipo_Sconto1 = App.MyApplication.MyParametry.TIPOSCONTO1;
            myrec.Tipo_Sconto2 = App.MyApplication.MyParametry.TIPOSCONTO2;
            myrec.Tipo_Sconto3 = App.MyApplication.MyParametry.TIPOSCONTO3;
            myrec.Tipo_Sconto4 = App.MyApplication.MyParametry.TIPOSCONTO4;
            // The unfulfilled-order fields are cleared to 0 and DateTime.MinValue; nothing else in
            // this method sets them.
            myrec.Data_Invasa = DateTime.MinValue;



            myrec.Quantita_Inevasa = 0;
            myrec.Quantita_Inevasa_Ordinata = 0;
            myrec.Prezzo_Inevaso = 0;
            myrec.Sconto1_Inevaso = 0;
            myrec.Sconto2_Inevaso = 0;
            myrec.Sconto3_Inevaso = 0;
            myrec.Sconto4_Inevaso = 0;
            myrec.Fornitore_Abituale = myrec_ricerca.Fornitore_Abituale == null ? "" : myrec_ricerca.Fornitore_Abituale;
            
            // TAG1 to TAG5 are copied with "" for null. TAG5 is read again in the Briravan step,
            // where the exact text "True" clears two discounts.
            myrec.TAG1 = myrec_ricerca.TAG1 == null ? "" : myrec_ricerca.TAG1;
            myrec.TAG2 = myrec_ricerca.TAG2 == null ? "" : myrec_ricerca.TAG2;
            myrec.TAG3 = myrec_ricerca.TAG3 == null ? "" : myrec_ricerca.TAG3;
            myrec.TAG4 = myrec_ricerca.TAG4 == null ? "" : myrec_ricerca.TAG4;
            myrec.TAG5 = myrec_ricerca.TAG5 == null ? "" : myrec_ricerca.TAG5;
            
            myrec.LisSto = myrec_ricerca.LisSto == null ? "" : myrec_ricerca.LisSto;
            myrec.LisSto2 = myrec_ricerca.LisSto2 == null ? "" : myrec_ricerca.LisSto2;
            myrec.LisSto3 = myrec_ricerca.LisSto3 == null ? "" : myrec_ricerca.LisSto3;
            myrec.LisSto4 = myrec_ricerca.LisSto4 == null ? "" : myrec_ricerca.LisSto4;
            myrec.PREZZO_MINIMO_PRENOT = myrec_ricerca.PREZZO_MINIMO_PRENOT;
            
            myrec.MaggiorazioneSto1 = myrec_ricerca.MaggiorazioneSto1;
            myrec.MaggiorazioneSto2 = myrec_ricerca.MaggiorazioneSto2;
            myrec.MaggiorazioneSto3 = myrec_ricerca.MaggiorazioneSto3;
            myrec.MaggiorazioneSto4 = myrec_ricerca.MaggiorazioneSto4;
            myrec.CODICE_VUOTO = myrec_ricerca.CODICE_VUOTO == null ? "" : myrec_ricerca.CODICE_VUOTO;
            myrec.CodiceArtCliente = myrec_ricerca.CodiceArtCliente == null ? "" : myrec_ricerca.CodiceArtCliente;
            // An empty or null ordered unit is replaced by UMStandard on the search row itself,
            // not on myrec, so the default stays visible in myrec_ricerca after the call.
            if (myrec_ricerca.UVOrdinata == "" || myrec_ricerca.UVOrdinata == null)
                myrec_ricerca.UVOrdinata = myrec_ricerca.UMStandard;
            // The ordered-unit description follows the search row's unit: "C" gives DesConf, "K"
            // gives DesCluster, and anything else gives DesMin. The display block at the end
            // rebuilds DesUVOrdinata from myrec.UVOrdinata when the row has quantities.
            myrec.DesUVOrdinata = myrec_ricerca.UVOrdinata == "C" ? myrec_ricerca.DesConf: myrec_ricerca.UVOrdinata == "K" ? myrec_ricerca.DesCluster : myrec_ricerca.DesMin;
            // StringUVENDITA is built in two steps from the standard unit. "C" picks DesConf and
            // other units pick DesMin, then " / " is put in front; for example, a DesConf of "CT"
            // gives " / CT". A null description yields " / " because string concatenation treats
            // null as empty.
            myrec.StringUVENDITA = myrec_ricerca.UMStandard == "C" ? myrec_ricerca.DesConf : myrec_ricerca.DesMin;
            myrec.StringUVENDITA = " / " + myrec.StringUVENDITA;
            
            myrec.Giacenza_Gamma = myrec_ricerca.Giacenza_Gamma;
            myrec.margine_minimo= myrec_ricerca.Margine_minimo;
            myrec.margine_massimo = myrec_ricerca.Margine_Massimo;
            myrec.Blocca_margine_minimo = myrec_ricerca.Blocca_Margine_Minimo;
            myrec.Blocca_margine_massimo = myrec_ricerca.Blocca_Margine_Massimo;
            myrec.ESCLUDI_CALCOLO_MARGINE = false;
            myrec.Fiocco = myrec_ricerca.Fiocco == null ? "" : myrec_ricerca.Fiocco;
            // Provvigione, Prezzo_Consigliato and Maggiorazione start at 0. Only the pricing
            // branch that wins fills them, and each then takes the value belonging to its own
            // source list.
            myrec.Provvigione = 0;
            myrec.Prezzo_Consigliato = 0;
            myrec.Maggiorazione = 0;
            myrec.NOVENDIBILE = myrec_ricerca.NOVENDIBILE == null ? "" : myrec_ricerca.NOVENDIBILE;
            myrec.ImponibileAListino = "";
            myrec.ImponibileScontato = "";
            myrec.Giacenza_Ord = myrec_ricerca.Giacenza_Ord;
            // Under Lorbedor_Lek, NOVENDIBILE is recomputed when Societa lacks the marker tested
            // below. A source "N" becomes "S", any other non-null source becomes "", and null
            // stays "". For example, a source "S" ends as "".
            if (App.MyApplication.Lorbedor_Lek)
            {
                
                // This Societa test uses IndexOf on the stored text without ToUpper, so it matches
                // only the marker's exact case.
                if (App.MyApplication.MyParametry.Societa.IndexOf("IXVINIA") < 0)
                    myrec.NOVENDIBILE = myrec_ricerca.NOVENDIBILE == null ? "" : myrec_ricerca.NOVENDIBILE == "N" ? "S" : "";
            }
            // Under Prinorio, Fiocco becomes "S" whenever ARTICOLO_FIOCCO is non-null, whatever it
            // contains. CodiceListino takes the first non-empty of LISTINO_PRENOT_STO,
            // LISTINO_PRENOT, the destination's CodiceListinoSpeciale and its CodiceListino. For
            // example, with both prenotation lists empty and a special customer list set, the
            // special list wins.
            if (App.MyApplication.Prinorio)
            {
                myrec.Fiocco = (myrec_ricerca.ARTICOLO_FIOCCO == null ? "" : "S");
                myrec.CodiceListino = myrec_ricerca.LISTINO_PRENOT_STO == null ? "" : myrec_ricerca.LISTINO_PRENOT_STO;
                if (myrec.CodiceListino == "")
                {
                    myrec.CodiceListino = myrec_ricerca.LISTINO_PRENOT == null ? "" : myrec_ricerca.LISTINO_PRENOT;
                }
                if(myrec.CodiceListino == "")
                {
                    myrec.CodiceListino = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListinoSpeciale;
                }
                if(myrec.CodiceListino == "")
                {
                    myrec.CodiceListino = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListino;
                }
                myrec.CODICE_LIS_RIF_LK = myrec_ricerca.CODICE_LIS_RIF_LK == null ? "" : myrec_ricerca.CODICE_LIS_RIF_LK;
            }
            // FotoAlert is cleared first so a row that is filled again does not keep an old alert
            // icon when Blocca_APIDISPO is off.
            myrec.FotoAlert = "";
            myrec.BLOCCA_OMAGGIO = myrec_ricerca.BLOCCA_OMAGGIO == null ? "" : myrec_ricerca.BLOCCA_OMAGGIO;
            // With Blocca_APIDISPO, the alert icon is shown when ordered plus free quantity
            // exceeds Disponibilita. All three values are the ones already in myrec, not copied
            // from the search row; for example, 8 ordered plus 2 free against an availability of 9
            // shows the icon.
            if (App.MyApplication.MyParametry.Blocca_APIDISPO)
            {
                if ((myrec.QtaOrdinata + myrec.QtaOmaggio) > myrec.Disponibilita)
                    myrec.FotoAlert = "Icon_Alert.png";
                else
                    myrec.FotoAlert = "";
            }
            // For Cartaria orders of type "31", availability is replaced by the gamma stock copied
            // above. The replacement comes after the alert check, so that check used the value
            // myrec arrived with.
            if ((App.MyApplication.Cartaria) && (App.MyApplication.MyOrder.MyHeaderOrderTemp.tipoordine == "31"))
            {
                myrec.Disponibilita = myrec.Giacenza_Gamma;
            }

           

            // This block runs under ValleNix without DRAVOZO, and only when Societa lacks the
            // marker tested below. It decides whether the article is blocked as not yet available
            // and builds the availability date text.
            if (App.MyApplication.ValleNix && App.MyApplication.DRAVOZO == false)
            {

                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LANRATO") < 0)
                {
                    myrec.Blocco_Articolo_Disponibile = "N";
                    // The row is blocked ("S") only when the minimum date is in the future or
                    // unset (DateTime.MinValue), availability is exactly 0 and the order type is
                    // not "02"; otherwise it stays "N". For example, a DataMinima of yesterday
                    // never blocks, even with zero stock.
                    if (myrec.DataMinima > DateTime.Today || myrec.DataMinima == DateTime.MinValue)
                    {
                        if (myrec.Disponibilita == 0 && App.MyApplication.MyOrder.MyHeaderOrderTemp.tipoordine != "02")
                            myrec.Blocco_Articolo_Disponibile = "S";

                    }

                    // The availability date is shown as dd/MM/yyyy, or as "" when DataMinima holds
                    // the MinValue placeholder.
                    myrec.Data_Articolo_Disponibile = myrec.DataMinima == DateTime.MinValue ? "" : myrec.DataMinima.ToString("dd/MM/yyyy");
                }
               
            }

            // This is the first of three mutually exclusive base-price branches: Lorbedor_Lek,
            // else Prinorio, else the default. Here a canvass list can supply a price. The
            // Speciale set is used when the search row has a special list code; otherwise the
            // reference list, base list, LK list and group discount fill the Riferimento set.
            if ((App.MyApplication.Lorbedor_Lek))
            {
                myrec.Flag_Rivalsa = "";
                // Flag_Rivalsa is cleared on the grid row and Flagscontomerce on the search row
                // itself, so this branch carries no goods-discount flag from the source.
                myrec_ricerca.Flagscontomerce = "";
                // prezzo_canvass stays 0 unless a matching canvass entry supplies a price. The
                // Speciale and Riferimento steps below treat 0 as "use the list price".
                double prezzo_canvass = 0;
                test_gamma = false;
                // The gamma test runs only when Societa contains this marker and the destination
                // has ListinoFisso or PagaCauzioni equal to "S". Otherwise test_gamma stays false
                // and artingamma ends as "".
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                {
                    if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ListinoFisso == "S" || App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.PagaCauzioni == "S")
                    {
                        // f_ingamma is asked whether the article code is in the destination's
                        // gamma. Its result drives artingamma here, the canvass condition below
                        // and the price division near the end.
                        test_gamma = App.myDB.f_ingamma(App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Gamma, myrec_ricerca.Codice);
                    }
                }
                myrec.artingamma = test_gamma ? "S" : "";
                // Canvass prices are searched when SEGNALAZIONE_CANVASS is "1". They are also
                // searched when it is "2", the order header type is not "R", and either the
                // destination's FlagPromo is not "N" or the article is outside the gamma. This
                // test reads MyHeaderOrder, while the lookups below read MyHeaderOrderTemp.
                if (App.MyApplication.MyParametry.SEGNALAZIONE_CANVASS == "1" ||
                    (App.MyApplication.MyParametry.SEGNALAZIONE_CANVASS == "2" && (App.MyApplication.MyOrder.MyHeaderOrder.tipoordine != "R")
                    && ((App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.FlagPromo != "N") || (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.FlagPromo == "N" && !test_gamma))))
                {
                    // A canvass entry is selected when it is for this article and its customer
                    // (invoice code, destination code or blank), subchannel and channel match the
                    // destination or are blank. Its Filiale2_tes must also equal the temporary
                    // header's CodicePrenotazione. A destination with ListinoFisso "S" never takes
                    // a canvass price.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                    {
                        if (App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione != "")
                        {
                            // With a prenotation code, only entries whose Flag1_tes is "P"
                            // qualify. The filter is run once to count and again to take First(),
                            // so the price comes from the first match in list order; a match whose
                            // Prezzo2_canvass is 0 leaves the list price in use.
                            if (App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                    ee => ee.Flag1_tes == "P" && ee.Codice == myrec_ricerca.Codice &&
                                    (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                    ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                    (ee.Sottocanale_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                    (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                                    ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim()
                                    ).Count() > 0 && App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ListinoFisso != "S")
                            {
                                // Same filter as the count above, with the subchannel also
                                // trimmed. The First() call is reached only after the count found
                                // at least one entry, so it does not run on an empty selection.
                                prezzo_canvass = App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                    ee =>
                                    ee.Flag1_tes == "P" && ee.Codice == myrec_ricerca.Codice &&
                                    (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                    ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                    (ee.Sottocanale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                    (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                                    ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim()
                                    ).First().Prezzo2_canvass;
                            }

                        }
                        else
                        {
                            // Without a prenotation code, only entries whose Flag1_tes is not "P"
                            // qualify. CodicePrenotazione is "" in this branch, so only entries
                            // whose Filiale2_tes trims to "" can match.
                            if (App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                    ee => ee.Flag1_tes != "P" && ee.Codice == myrec_ricerca.Codice &&
                                    (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                    ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                    (ee.Sottocanale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                    (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                            ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim()
                                    ).Count() > 0 && App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ListinoFisso != "S")
                            {
                                prezzo_canvass = App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                ee => ee.Flag1_tes != "P" && ee.Codice == myrec_ricerca.Codice &&
                                (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                (ee.Sottocanale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                                ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim()
                                ).First().Prezzo2_canvass;

                            }
                        }

                    }
                    else
                    {
                        // Outside the marker, the same lookup also requires Prinorio,
                        // Lorbedor_Lek, a Societa without the other marker tested here, and
                        // Tipologia_tes "T". Lorbedor_Lek already holds in this branch, so the
                        // extra conditions that can fail are Prinorio, the Societa test and the
                        // "T" type.
                        if (App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione != "")
                        {
                            if (App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                    ee => ee.Flag1_tes == "P" && ee.Codice == myrec_ricerca.Codice &&
                                    (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                    ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                    (ee.Sottocanale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                    (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                                    ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim() && App.MyApplication.Prinorio && App.MyApplication.Lorbedor_Lek && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") < 0 && ee.Tipologia_tes == "T"
                                    ).Count() > 0 && App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ListinoFisso != "S")
                            {
                                prezzo_canvass = App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                  ee => ee.Flag1_tes == "P" && ee.Codice == myrec_ricerca.Codice &&
                                  (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                  ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                  (ee.Sottocanale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                  (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                                  ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim() && App.MyApplication.Prinorio && App.MyApplication.Lorbedor_Lek && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") < 0 && ee.Tipologia_tes == "T"
                                  ).First().Prezzo2_canvass;

                            }

                        }
                        else
                        {
                            if (App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                    ee => ee.Flag1_tes != "P" && ee.Codice == myrec_ricerca.Codice &&
                                    (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                    ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                    (ee.Sottocanale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                    (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                            ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim() && App.MyApplication.Prinorio && App.MyApplication.Lorbedor_Lek && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") < 0 && ee.Tipologia_tes == "T"
                                    ).Count() > 0 && App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ListinoFisso != "S")
                            {
                                prezzo_canvass = App.MyApplication.MyOrder.myList_Prodotti_Canvass.Where(
                                 ee => ee.Flag1_tes != "P" && ee.Codice == myrec_ricerca.Codice &&
                                 (ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt.Trim() ||
                                 ee.Cliente_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice.Trim() || ee.Cliente_tes.Trim() == "") &&
                                 (ee.Sottocanale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Sottocanale || ee.Sottocanale_tes.Trim() == "") &&
                                 (ee.Canale_tes.Trim() == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale.Trim() || ee.Canale_tes.Trim() == "") &&
                                 ee.Filiale2_tes.Trim() == App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione.Trim() && App.MyApplication.Prinorio && App.MyApplication.Lorbedor_Lek && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") < 0 && ee.Tipologia_tes == "T"
                                 ).First().Prezzo2_canvass;
                            }

                        }
                    }
                }

                // A non-null special list code on the search row selects the Speciale set. The
                // canvass price replaces PREZZOSPECIALE_RICERCA only when it is non-zero and
                // Societa lacks the first marker. Slots 2 to 4 and the free quantities are zeroed,
                // and CodiceListino becomes the destination's normal list even though the price is
                // the special one.
                if (!(myrec_ricerca.codicelistinospec == null))
                {
                    if (prezzo_canvass != 0 && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") < 0)
                        myrec.PrezzoSpeciale = prezzo_canvass;
                    else
                        myrec.PrezzoSpeciale = myrec_ricerca.PREZZOSPECIALE_RICERCA;
                    myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1SPECIALE_RICERCA;
                    // For a Societa containing this marker, special slot 1 takes the destination's
                    // ScontoFisso1 in place of the search row's discount.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0)
                    {
                        myrec.ScontoP1Speciale = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                    }
                    myrec.ScontoP2Speciale = 0;
                    myrec.ScontoP3Speciale = 0;
                    myrec.ScontoP4Speciale = 0;
                    myrec.QtaVenSpeciale = 0;
                    myrec.QtaOmaSpeciale = 0;
                    // AListinoSpeciale 1 tells every later step to read and write the Speciale set
                    // for this row, and decides which set becomes the applied values at the end.
                    myrec.AListinoSpeciale = 1;
                    myrec.CodiceListino = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListino;
                    myrec.Prminimo = myrec_ricerca.PRMINIMOSPECIALE;
                    myrec.Provvigione = myrec_ricerca.ProvvigioneSpec==null?0: myrec_ricerca.ProvvigioneSpec;
                    myrec.Prezzo_Consigliato = myrec_ricerca.ConsigliatoSpec==null?0: myrec_ricerca.ConsigliatoSpec;
                }
                else
                {
                    // Without a special list, a non-null reference list code fills the Riferimento
                    // set the same way. AListinoSpeciale is set to 0, and the recommended price,
                    // commission and minimum price come from the Rif fields with 0 for null.
                    if (!(myrec_ricerca.CODICE_LIS_RIF == null))
                    {
                        if ((prezzo_canvass != 0) && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") < 0)
                            myrec.PrezzoRiferimento = prezzo_canvass;
                        else
                            myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_RICERCA;
                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_RICERCA;
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0)
                        {
                            myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        }
                        myrec.CodiceListino = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListino;
                        myrec.ScontoP2Riferimento = 0;
                        myrec.ScontoP3Riferimento = 0;
                        myrec.ScontoP4Riferimento = 0;
                        myrec.QtaVenRiferimento = 0;
                        myrec.QtaOmaRiferimento = 0;
                        myrec.AListinoSpeciale = 0;
                        myrec.Prezzo_Consigliato = myrec_ricerca.ConsigliatoRif==null?0: myrec_ricerca.ConsigliatoRif;
                        myrec.Provvigione = myrec_ricerca.ProvvigioneRif == null ? 0 : myrec_ricerca.ProvvigioneRif;
                        myrec.Prminimo = myrec_ricerca.PRMINIMORIFERIMENTO==null?0: myrec_ricerca.PRMINIMORIFERIMENTO;
                        // For a Societa containing the first marker, a non-zero LK reference price
                        // replaces what was just set. The LK discount goes into slot 2 while slot
                        // 1 keeps the reference discount, and CodiceListino becomes the LK list
                        // code.
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                        {
                            if (myrec_ricerca.PREZZORIFERIMENTO_LK != 0)
                            {
                                myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_LK==null?0: myrec_ricerca.PREZZORIFERIMENTO_LK;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_LK == null ? 0 : myrec_ricerca.SCONTOP1RIFERIMENTO_LK;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.QtaVenRiferimento = 0;
                                myrec.QtaOmaRiferimento = 0;
                                myrec.AListinoSpeciale = 0;
                                myrec.Prezzo_Consigliato = myrec_ricerca.PREZZOCONSIGLIATO_LK == null ? 0 : myrec_ricerca.PREZZOCONSIGLIATO_LK;
                                myrec.Provvigione = myrec_ricerca.PROVVIGIONE_LK == null ? 0 : myrec_ricerca.PROVVIGIONE_LK;
                                myrec.CodiceListino = myrec_ricerca.CODICE_LIS_RIF_LK == null ? "" : myrec_ricerca.CODICE_LIS_RIF_LK;
                                myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK==null?0: myrec_ricerca.PREZZOMINIMO_LK;
                            }
                        }
                    }

                    // A non-null base list supplies the price only when none was set yet, and its
                    // first discount only when that discount is non-zero. For example, a reference
                    // price of 12 with a base price of 10 keeps 12. Slots 2 to 4 are then cleared,
                    // which drops an LK discount placed in slot 2 above unless the LK block that
                    // follows sets it again.
                    if (!(myrec_ricerca.CODICE_LIS_RIF_BA == null))
                    {
                        if (myrec.PrezzoRiferimento == 0 && myrec_ricerca.PREZZORIFERIMENTO_BA != 0)
                            myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_BA==null?0: myrec_ricerca.PREZZORIFERIMENTO_BA;
                        if (myrec_ricerca.SCONTOP1RIFERIMENTO_BA != 0)
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_BA==null?0: myrec_ricerca.SCONTOP1RIFERIMENTO_BA;
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0)
                        {
                            myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        }
                        myrec.CodiceListino = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListino;
                        myrec.ScontoP2Riferimento = 0;
                        myrec.ScontoP3Riferimento = 0;
                        myrec.ScontoP4Riferimento = 0;
                        myrec.QtaVenRiferimento = 0;
                        myrec.QtaOmaRiferimento = 0;
                        myrec.AListinoSpeciale = 0;
                        // Prminimo is cleared by the base-list step, so a minimum price set by the
                        // reference step is lost unless the LK override below restores one.
                        myrec.Prminimo = 0;
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                        {
                            if (myrec_ricerca.PREZZORIFERIMENTO_LK != 0)
                            {
                                myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_LK == null ? 0 : myrec_ricerca.PREZZORIFERIMENTO_LK;
                                myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_LK == null ? 0 : myrec_ricerca.SCONTOP1RIFERIMENTO_LK;
                                myrec.ScontoP3Riferimento = 0;
                                myrec.ScontoP4Riferimento = 0;
                                myrec.QtaVenRiferimento = 0;
                                myrec.QtaOmaRiferimento = 0;
                                myrec.AListinoSpeciale = 0;
                                myrec.Prezzo_Consigliato = myrec_ricerca.PREZZOCONSIGLIATO_LK == null ? 0 : myrec_ricerca.PREZZOCONSIGLIATO_LK;
                                myrec.Provvigione = myrec_ricerca.PROVVIGIONE_LK == null ? 0 : myrec_ricerca.PROVVIGIONE_LK;
                                myrec.CodiceListino = myrec_ricerca.CODICE_LIS_RIF_LK == null ? "" : myrec_ricerca.CODICE_LIS_RIF_LK;
                                myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK == null ? 0 : myrec_ricerca.PREZZOMINIMO_LK;
                            }
                        }
                    }
                    // A non-null GRUPPO_1 writes SCONTOP1_1 into slot 2 of the set selected by
                    // AListinoSpeciale. It also replaces the commission with ProvvigioneBC,
                    // overriding the value chosen by the reference or LK steps.
                    if (!(myrec_ricerca.GRUPPO_1 == null))
                    {
                        if (myrec.AListinoSpeciale == 1)
                        {
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP1_1==null?0: myrec_ricerca.SCONTOP1_1;
                        }
                        else
                        {
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1_1==null?0: myrec_ricerca.SCONTOP1_1;
                        }
                        myrec.Provvigione = myrec_ricerca.ProvvigioneBC==null?0: myrec_ricerca.ProvvigioneBC;
                    }
                    // This is the final fallback for the first marker: when neither a reference
                    // nor a special price was found, the LK values fill the Riferimento set.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                    {
                        if (myrec_ricerca.PREZZORIFERIMENTO_LK != 0)
                        {
                            if (!(myrec_ricerca.CODICE_LIS_RIF_LK == null))
                            {
                                if (myrec.PrezzoRiferimento == 0 && myrec.PrezzoSpeciale == 0 && myrec_ricerca.PREZZORIFERIMENTO_LK != 0)
                                {
                                    myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_LK==null?0: myrec_ricerca.PREZZORIFERIMENTO_LK;
                                    myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_LK==null?0: myrec_ricerca.SCONTOP1RIFERIMENTO_LK;
                                    myrec.ScontoP3Riferimento = 0;
                                    myrec.ScontoP4Riferimento = 0;
                                    myrec.QtaVenRiferimento = 0;
                                    myrec.QtaOmaRiferimento = 0;
                                    myrec.AListinoSpeciale = 0;
                                    myrec.Prezzo_Consigliato = myrec_ricerca.PREZZOCONSIGLIATO_LK==null?0: myrec_ricerca.PREZZOCONSIGLIATO_LK;
                                    myrec.Provvigione = myrec_ricerca.PROVVIGIONE_LK==null?0: myrec_ricerca.PROVVIGIONE_LK;
                                    myrec.CodiceListino = myrec_ricerca.CODICE_LIS_RIF_LK == null ? "" : myrec_ricerca.CODICE_LIS_RIF_LK;
                                    myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK==null?0: myrec_ricerca.PREZZOMINIMO_LK;

                                }
                            }
                        }
                    }

                }
               
            }
            else
                if (App.MyApplication.Prinorio)
            {
                // This is the Prinorio branch with a prenotation code. LISTINO_PRENOT is preferred
                // over LISTINO_PRENOT_STO. A non-zero PREZZOSPECIALE_RICERCA only decides which
                // set receives the values; in both cases the price is the prenotation price, slot
                // 1 gets the destination's ScontoFisso1 and slot 2 gets the prenotation discount.
                if (App.MyApplication.MyOrder.MyHeaderOrderTemp.CodicePrenotazione != "")
                {
                    if (myrec_ricerca.LISTINO_PRENOT != "" && myrec_ricerca.LISTINO_PRENOT != null)
                    {
                        myrec.CodiceListino = myrec_ricerca.LISTINO_PRENOT==null?"": myrec_ricerca.LISTINO_PRENOT;
                        if (myrec_ricerca.PREZZOSPECIALE_RICERCA != 0)
                        {
                            myrec.PrezzoSpeciale = myrec_ricerca.PREZZO_PRENOT;
                            myrec.ScontoP1Speciale = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTO_PRENOT == null ? 0 : myrec_ricerca.SCONTO_PRENOT;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP4Speciale = 0;
                            myrec.QtaVenSpeciale = 0;
                            myrec.QtaOmaSpeciale = 0;
                            myrec.AListinoSpeciale = 1;
                            myrec.Prezzo_Consigliato = myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT == null ? 0 : myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT;
                            myrec.Provvigione = myrec_ricerca.PROVVIGIONE_PRENOT == null ? 0 : myrec_ricerca.PROVVIGIONE_PRENOT;
                            myrec.Prminimo = myrec_ricerca.PREZZO_MINIMO_PRENOT == null ? 0 : myrec_ricerca.PREZZO_MINIMO_PRENOT;
                        }
                        else
                        {
                            myrec.PrezzoRiferimento = myrec_ricerca.PREZZO_PRENOT ;
                            myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTO_PRENOT == null ? 0 : myrec_ricerca.SCONTO_PRENOT;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.QtaVenRiferimento = 0;
                            myrec.QtaOmaRiferimento = 0;
                            myrec.AListinoSpeciale = 0;
                            myrec.Prezzo_Consigliato = myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT == null ? 0 : myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT;
                            myrec.Provvigione = myrec_ricerca.PROVVIGIONE_PRENOT == null ? 0 : myrec_ricerca.PROVVIGIONE_PRENOT;
                            myrec.Prminimo = myrec_ricerca.PREZZO_MINIMO_PRENOT == null ? 0 : myrec_ricerca.PREZZO_MINIMO_PRENOT;
                        }
                        // Flag_Rivalsa is cleared only on this LISTINO_PRENOT path. The
                        // stored-list path leaves whatever value myrec already held.
                        myrec.Flag_Rivalsa = "";
                    }
                    else if(myrec_ricerca.LISTINO_PRENOT_STO != "" && myrec_ricerca.LISTINO_PRENOT_STO!=null)
                    {
                        // The stored prenotation list uses the same layout with the _STO fields,
                        // except that the minimum price comes from PREZZOMINIMO_LK.
                        myrec.CodiceListino = myrec_ricerca.LISTINO_PRENOT_STO;
                        if (myrec_ricerca.PREZZOSPECIALE_RICERCA != 0)
                        {
                            myrec.PrezzoSpeciale = myrec_ricerca.PREZZO_PRENOT_STO;
                            myrec.ScontoP1Speciale = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTO_PRENOT_STO == null ? 0 : myrec_ricerca.SCONTO_PRENOT_STO;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP4Speciale = 0;
                            myrec.QtaVenSpeciale = 0;
                            myrec.QtaOmaSpeciale = 0;
                            myrec.AListinoSpeciale = 1;
                            myrec.Prezzo_Consigliato = myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO == null ? 0 : myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO;
                            myrec.Provvigione = myrec_ricerca.PROVVIGIONE_PRENOT_STO == null ? 0 : myrec_ricerca.PROVVIGIONE_PRENOT_STO;
                            myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK == null ? 0 : myrec_ricerca.PREZZOMINIMO_LK;
                        }
                        else
                        {
                            myrec.PrezzoRiferimento = myrec_ricerca.PREZZO_PRENOT_STO;
                            myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTO_PRENOT_STO == null ? 0 : myrec_ricerca.SCONTO_PRENOT_STO;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.QtaVenRiferimento = 0;
                            myrec.QtaOmaRiferimento = 0;
                            myrec.AListinoSpeciale = 0;
                            myrec.Prezzo_Consigliato = myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO == null ? 0 : myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO;
                            myrec.Provvigione = myrec_ricerca.PROVVIGIONE_PRENOT_STO == null ? 0 : myrec_ricerca.PROVVIGIONE_PRENOT_STO;
                            myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK == null ? 0 : myrec_ricerca.PREZZOMINIMO_LK;
                        }
                    }
                    else if(myrec_ricerca.LISTINO_PRENOT_STO != "" && myrec_ricerca.LISTINO_PRENOT_STO != null)
                    {
                        myrec.CodiceListino = myrec_ricerca.LISTINO_PRENOT_STO;
                        if (myrec_ricerca.PREZZOSPECIALE_RICERCA != 0)
                        {
                            myrec.PrezzoSpeciale = myrec_ricerca.PREZZO_PRENOT_STO;
                            myrec.ScontoP1Speciale = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTO_PRENOT_STO == null ? 0 : myrec_ricerca.SCONTO_PRENOT_STO;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP4Speciale = 0;
                            myrec.QtaVenSpeciale = 0;
                            myrec.QtaOmaSpeciale = 0;
                            myrec.AListinoSpeciale = 1;
                            myrec.Prezzo_Consigliato = myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO == null ? 0 : myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO;
                            myrec.Provvigione = myrec_ricerca.PROVVIGIONE_PRENOT_STO == null ? 0 : myrec_ricerca.PROVVIGIONE_PRENOT_STO;
                            myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK == null ? 0 : myrec_ricerca.PREZZOMINIMO_LK;
                        }
                        else
                        {
                            myrec.PrezzoRiferimento = myrec_ricerca.PREZZO_PRENOT_STO;
                            myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTO_PRENOT_STO == null ? 0 : myrec_ricerca.SCONTO_PRENOT_STO;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.QtaVenRiferimento = 0;
                            myrec.QtaOmaRiferimento = 0;
                            myrec.AListinoSpeciale = 0;
                            myrec.Prezzo_Consigliato = myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO == null ? 0 : myrec_ricerca.PREZZO_CONSIGLIATO_PRENOT_STO;
                            myrec.Provvigione = myrec_ricerca.PROVVIGIONE_PRENOT_STO == null ? 0 : myrec_ricerca.PROVVIGIONE_PRENOT_STO;
                            myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK == null ? 0 : myrec_ricerca.PREZZOMINIMO_LK;
                        }


                    }
                }
                else
                {
                    // This is the Prinorio branch without a prenotation code. The sources are
                    // tried in the order special, LK reference, search reference and base list,
                    // and the first non-zero price wins. For example, special 0, LK 0 and search
                    // reference 7.5 give PrezzoRiferimento 7.5 with list CODICE_LIS_RIF.
                    myrec.Flag_Rivalsa = "";
                    myrec_ricerca.Flagscontomerce = "";
                    if (myrec_ricerca.PREZZOSPECIALE_RICERCA != 0)
                    {
                        // The destination's ScontoFisso1 takes slot 1 and the list's first
                        // discount moves to slot 2. Slot 4 is filled and then reset to 0 a few
                        // lines later, so it ends at 0.
                        myrec.PrezzoSpeciale = myrec_ricerca.PREZZOSPECIALE_RICERCA==null?0: myrec_ricerca.PREZZOSPECIALE_RICERCA;
                        myrec.ScontoP1Speciale = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP1SPECIALE_RICERCA==null?0: myrec_ricerca.SCONTOP1SPECIALE_RICERCA;
                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3SPECIALE_RICERCA==null?0: myrec_ricerca.SCONTOP3SPECIALE_RICERCA;
                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4SPECIALE_RICERCA==null?0: myrec_ricerca.SCONTOP4SPECIALE_RICERCA;
                        myrec.QtaVenSpeciale = myrec_ricerca.OmaggiQSPECIALE_RICERCA==null?0: myrec_ricerca.OmaggiQSPECIALE_RICERCA;
                        myrec.QtaOmaSpeciale = myrec_ricerca.OmaggiVSPECIALE_RICERCA;
                        myrec.AListinoSpeciale = 1;
                        myrec.CodiceListino = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListinoSpeciale;
                        myrec.Prminimo = myrec_ricerca.PRMINIMOSPECIALE;
                        myrec.ScontoP4Riferimento = 0;
                        myrec.ScontoP4Speciale = 0;
                        myrec.Provvigione = myrec_ricerca.ProvvigioneSpec==null?0: myrec_ricerca.ProvvigioneSpec;
                        myrec.Prezzo_Consigliato = myrec_ricerca.ConsigliatoSpec==null?0: myrec_ricerca.ConsigliatoSpec;
                    }
                    else if (myrec_ricerca.PREZZORIFERIMENTO_LK != 0)
                    {
                        myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_LK == null ? 0 : myrec_ricerca.PREZZORIFERIMENTO_LK;
                        myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_LK == null ? 0 : myrec_ricerca.SCONTOP1RIFERIMENTO_LK;
                        myrec.ScontoP3Riferimento = 0;
                        myrec.ScontoP4Riferimento = 0;
                        myrec.QtaVenRiferimento = 0;
                        myrec.QtaOmaRiferimento = 0;
                        myrec.AListinoSpeciale = 0;
                        myrec.Prezzo_Consigliato = myrec_ricerca.PREZZOCONSIGLIATO_LK == null ? 0 : myrec_ricerca.PREZZOCONSIGLIATO_LK;
                        myrec.Provvigione = myrec_ricerca.PROVVIGIONE_LK == null ? 0 : myrec_ricerca.PROVVIGIONE_LK;
                        myrec.CodiceListino = myrec_ricerca.CODICE_LIS_RIF_LK == null ? "" : myrec_ricerca.CODICE_LIS_RIF_LK;
                        myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_LK == null ? 0 : myrec_ricerca.PREZZOMINIMO_LK;
                    }
                    else if (myrec_ricerca.PREZZORIFERIMENTO_RICERCA != 0)
                    {
                        // The search reference path sets CodiceListino from CODICE_LIS_RIF without
                        // a null fallback. It does not touch AListinoSpeciale, which is still 0
                        // from the start.
                        myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_RICERCA==null?0: myrec_ricerca.PREZZORIFERIMENTO_RICERCA;
                        myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_RICERCA;
                        myrec.ScontoP3Riferimento = 0;
                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3RIFERIMENTO_RICERCA==null?0: myrec_ricerca.SCONTOP3RIFERIMENTO_RICERCA;
                        myrec.ScontoP4Riferimento = 0;
                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4RIFERIMENTO_RICERCA==null?0: myrec_ricerca.SCONTOP4RIFERIMENTO_RICERCA;
                        myrec.QtaVenRiferimento = 0;
                        myrec.CodiceListino = myrec_ricerca.CODICE_LIS_RIF;
                        myrec.QtaOmaRiferimento = 0;
                        myrec.Provvigione = myrec_ricerca.ProvvigioneRif==null?0: myrec_ricerca.ProvvigioneRif;
                        myrec.Prezzo_Consigliato = myrec_ricerca.ConsigliatoRif==null?0: myrec_ricerca.ConsigliatoRif;
                        myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_RICERCA==null?0: myrec_ricerca.PREZZOMINIMO_RICERCA;
                    }
                    else if (myrec_ricerca.PREZZORIFERIMENTO_BA != 0)
                    {
                        // The base list is the last fallback. When all four prices are 0, the row
                        // keeps price 0 on the Riferimento set with the CodiceListino resolved at
                        // the top of the method.
                        myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_BA==null?0: myrec_ricerca.PREZZORIFERIMENTO_BA;
                        myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_BA==null?0: myrec_ricerca.SCONTOP1RIFERIMENTO_BA;
                        myrec.ScontoP3Riferimento = 0;
                        myrec.ScontoP4Riferimento = 0;
                        myrec.QtaVenRiferimento = 0;
                        myrec.QtaOmaRiferimento = 0;
                        myrec.AListinoSpeciale = 0;
                        myrec.Prezzo_Consigliato = myrec_ricerca.PREZZOCONSIGLIATO_BA==null?0: myrec_ricerca.PREZZOCONSIGLIATO_BA;
                        myrec.Provvigione = myrec_ricerca.PROVVIGIONE_BA==null?0: myrec_ricerca.PROVVIGIONE_BA;
                        myrec.CodiceListino = myrec_ricerca.CODICE_LIS_RIF_BA == null ? "" : myrec_ricerca.CODICE_LIS_RIF_BA;
                        myrec.Prminimo = myrec_ricerca.PREZZOMINIMO_BA==null?0: myrec_ricerca.PREZZOMINIMO_BA;


                    }
                    // When the product search type is 55, the reference price and its first two
                    // discounts are replaced by the search row's fields for that type, whatever
                    // source was chosen above. A special price chosen above stays in
                    // PrezzoSpeciale and still wins at the end.
                    if (App.MyApplication.MyOrder.Tipo_Ricerca_Prodotti == 55)
                    {
                        myrec.PrezzoRiferimento = myrec_ricerca.Prezzo_Zennerex==null?0: myrec_ricerca.Prezzo_Zennerex;
                        myrec.ScontoP1Riferimento = myrec_ricerca.Sconto_Zennerex==null?0: myrec_ricerca.Sconto_Zennerex;
                        myrec.ScontoP2Riferimento = myrec_ricerca.Sconto2_Zennerex==null?0: myrec_ricerca.Sconto2_Zennerex;
                    }
                    
                }

            }
            else
                    if (myrec_ricerca.PREZZOSPECIALE_RICERCA != 0)
            {
                // This is the default branch, used when neither Lorbedor_Lek nor Prinorio is set.
                // A non-zero special price selects the Speciale set, with all four discounts, both
                // free quantities and Maggiorazione taken from the search row.
                myrec.PrezzoSpeciale = myrec_ricerca.PREZZOSPECIALE_RICERCA;
                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1SPECIALE_RICERCA;
                myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2SPECIALE_RICERCA;
                myrec.Maggiorazione = myrec_ricerca.Maggiorazione_Spec;
                myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3SPECIALE_RICERCA;
                myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4SPECIALE_RICERCA;
                myrec.QtaVenSpeciale = myrec_ricerca.OmaggiQSPECIALE_RICERCA;
                myrec.QtaOmaSpeciale = myrec_ricerca.OmaggiVSPECIALE_RICERCA;
                myrec.AListinoSpeciale = 1;
                // Flag_Rivalsa keeps the raw goods-discount flag, while Flagscontomerce maps null
                // to "N" and "1" or "2" to "S". For example, a source "2" gives Flag_Rivalsa "2"
                // and Flagscontomerce "S".
                myrec.Flag_Rivalsa = myrec_ricerca.Flagscontomerce == null ? "" : myrec_ricerca.Flagscontomerce;
                myrec.Flagscontomerce = myrec_ricerca.Flagscontomerce == null ? "N" : myrec_ricerca.Flagscontomerce;

                if (myrec_ricerca.Flagscontomerce == "1" || myrec_ricerca.Flagscontomerce == "2")
                    myrec.Flagscontomerce = "S";

                // Slot 4 of the special set is copied above and reset here, so it ends at 0 unless
                // the group cascade or a later step fills it.
                myrec.Prminimo = myrec_ricerca.PRMINIMOSPECIALE;
                myrec.ScontoP4Riferimento = 0;
                myrec.ScontoP4Speciale = 0;
                myrec.Provvigione = myrec_ricerca.ProvvigioneSpec==null?0: myrec_ricerca.ProvvigioneSpec;
                myrec.Prezzo_Consigliato = myrec_ricerca.ConsigliatoSpec ==null?0:myrec_ricerca.ConsigliatoSpec;
            }
            else
            {
                // Without a special price, the reference values come from the base list when
                // PREZZORIFERIMENTO_RICERCA is 0, and from the search reference otherwise.
                // Flagspec is copied from Flagspec or FlagspecRif to match, and a value of "S"
                // then skips the group cascade below.
                if (myrec_ricerca.PREZZORIFERIMENTO_RICERCA == 0)
                {
                    myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_BA==null?0: myrec_ricerca.PREZZORIFERIMENTO_BA;
                    myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_BA==null?0: myrec_ricerca.SCONTOP1RIFERIMENTO_BA;
                    myrec.Maggiorazione = myrec_ricerca.Maggiorazione_BA;
                    myrec.ScontoP2Riferimento = 0;
                    myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2RIFERIMENTO_BA==null?0: myrec_ricerca.SCONTOP2RIFERIMENTO_BA;
                    myrec.ScontoP3Riferimento = 0;
                    myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3RIFERIMENTO_BA==null?0: myrec_ricerca.SCONTOP3RIFERIMENTO_BA;
                    myrec.ScontoP4Riferimento = 0;
                    myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4RIFERIMENTO_BA==null?0: myrec_ricerca.SCONTOP4RIFERIMENTO_BA;
                    myrec.QtaVenRiferimento = myrec_ricerca.OmaggiQRIFERIMENTO_BA;
                    myrec.QtaOmaRiferimento = myrec_ricerca.OmaggiVRIFERIMENTO_BA;
                    myrec.Flag_Rivalsa = myrec_ricerca.FlagscontomerceRIFERIMENTO_BA == null ? "" : myrec_ricerca.FlagscontomerceRIFERIMENTO_BA;
                    myrec.Flagscontomerce = myrec_ricerca.FlagscontomerceRIFERIMENTO_BA == null ? "N" : myrec_ricerca.FlagscontomerceRIFERIMENTO_BA;

                    if (myrec_ricerca.FlagscontomerceRIFERIMENTO_BA == "1" || myrec_ricerca.FlagscontomerceRIFERIMENTO_BA == "2")
                        myrec.Flagscontomerce = "S";
                    myrec.Prminimo = myrec_ricerca.PRMINIMOBASE==null?0: myrec_ricerca.PRMINIMOBASE;
                    myrec.Flagspec = myrec_ricerca.Flagspec == null ? "" : myrec_ricerca.Flagspec;
                }
                else
                {
                    // The search reference path takes all four discounts, the free quantities, the
                    // minimum price and Maggiorazione from the _RICERCA and Rif fields, with 0 for
                    // null on most of them.
                    myrec.PrezzoRiferimento = myrec_ricerca.PREZZORIFERIMENTO_RICERCA==null?0: myrec_ricerca.PREZZORIFERIMENTO_RICERCA;
                    myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1RIFERIMENTO_RICERCA;
                    myrec.Maggiorazione = myrec_ricerca.Maggiorazione_Rif;
                    myrec.ScontoP2Riferimento = 0;
                    myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2RIFERIMENTO_RICERCA==null?0: myrec_ricerca.SCONTOP2RIFERIMENTO_RICERCA;
                    myrec.ScontoP3Riferimento = 0;
                    myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3RIFERIMENTO_RICERCA==null?0: myrec_ricerca.SCONTOP3RIFERIMENTO_RICERCA;
                    myrec.ScontoP4Riferimento = 0;
                    myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4RIFERIMENTO_RICERCA==null?0: myrec_ricerca.SCONTOP4RIFERIMENTO_RICERCA;
                    myrec.QtaVenRiferimento = myrec_ricerca.OmaggiQRIFERIMENTO_RICERCA==null?0: myrec_ricerca.OmaggiQRIFERIMENTO_RICERCA;
                    myrec.QtaOmaRiferimento = myrec_ricerca.OmaggiVRIFERIMENTO_RICERCA==null?0: myrec_ricerca.OmaggiVRIFERIMENTO_RICERCA;
                    myrec.Flag_Rivalsa = myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA == null ? "" : myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA;
                    myrec.Prminimo = myrec_ricerca.PRMINIMORIFERIMENTO==null?0: myrec_ricerca.PRMINIMORIFERIMENTO;
                    // Briravan replaces the reference discounts with the first group whose first
                    // discount is non-zero, group 1 then group 2. Failing both, it uses the
                    // destination's two fixed discounts when ScontoFisso1 is positive, and it
                    // clears slot 4. For example, SCONTOP1_1 0, SCONTOP1_2 5 and SCONTOP2_2 3 give
                    // slots of 5, 3 and SCONTOP3_2.
                    if (App.MyApplication.Briravan)
                    {   
                        myrec.ScontoP4Riferimento = 0;
                        if (myrec_ricerca.SCONTOP1_1 != 0)
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_1;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_1;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_1;
                        }
                        else if (myrec_ricerca.SCONTOP1_2 != 0)
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_2;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_2;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_2;

                        }
                        else if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1 > 0)
                        {
                            myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                            myrec.ScontoP2Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso2;
                        }

                        // A TAG5 of exactly "True" zeroes slots 1 and 2, whichever source filled
                        // them above.
                        if (myrec_ricerca.TAG5 == "True")
                        {
                            myrec.ScontoP1Riferimento = 0;
                            myrec.ScontoP2Riferimento = 0;
                        }
                    }
                    // The goods-discount flags are set after the Briravan step, with the same
                    // null-to-"N" and "1"/"2"-to-"S" mapping as the special branch.
                    myrec.Flag_Rivalsa = myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA == null ? "" : myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA;
                    myrec.Flagscontomerce = myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA == null ? "N" : myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA;
                    if (myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA == "1" || myrec_ricerca.FlagscontomerceRIFERIMENTO_RICERCA == "2")
                        myrec.Flagscontomerce = "S";

                    myrec.Flagspec = myrec_ricerca.FlagspecRif == null ? "" : myrec_ricerca.FlagspecRif;
                    myrec.Prezzo_Consigliato = myrec_ricerca.ConsigliatoRif==null?0: myrec_ricerca.ConsigliatoRif;
                    myrec.Provvigione = myrec_ricerca.ProvvigioneRif==null?0: myrec_ricerca.ProvvigioneRif;
                }

                // The discount-group cascade for the default branch is skipped when any of the
                // five listed application flags is set. It also does not run when Flagspec is "S",
                // as set by the base step above.
                if(!(App.MyApplication.Zalterel || App.MyApplication.VALDATEC || App.MyApplication.ELLELIX || App.MyApplication.Rossetto || App.MyApplication.BELSAVIO))
                {                    
                    if (myrec.Flagspec != "S" || (App.MyApplication.ELLELIX && myrec.PrezzoSpeciale==0))
                    {
                        // When the destination's IW is "2", discounts come per level into the set
                        // chosen by AListinoSpeciale: channel into slot 1, subchannel into slot 2,
                        // article level into slot 3 and SCONTO_FORMATO into slot 4.
                        if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.IW=="2")
                        {
                            if (!(myrec_ricerca.CANALE == null))
                            {
                                // Each level applies only when the search row returned it
                                // (non-null CANALE, SOTTOCANALE or ARTICOLO_3). A missing level
                                // leaves that slot as the base branch set it.
                                if (myrec.AListinoSpeciale == 1)
                                    myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                                else
                                    myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_1;
                                // The discount type for a level comes from the search row when
                                // present, else from the global parameter, and "%" is rewritten as
                                // "P".
                                myrec.Tipo_Sconto1 = myrec_ricerca.Tipo_Sconto1 == null ? App.MyApplication.MyParametry.TIPOSCONTO1 : myrec_ricerca.Tipo_Sconto1;
                                if (myrec.Tipo_Sconto1 == "%")
                                {
                                    myrec.Tipo_Sconto1 = "P";
                                }
                            }
                            if (!(myrec_ricerca.SOTTOCANALE == null))
                            {
                                if (myrec.AListinoSpeciale == 1)
                                    myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP1_2;
                                else
                                    myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP1_2;
                                myrec.Tipo_Sconto2 = myrec_ricerca.Tipo_Sconto2 == null ? App.MyApplication.MyParametry.TIPOSCONTO2 : myrec_ricerca.Tipo_Sconto2;
                                if (myrec.Tipo_Sconto2 == "%")
                                {
                                    myrec.Tipo_Sconto2 = "P";
                                }
                            }
                            if (!(myrec_ricerca.ARTICOLO_3 == null))
                            {
                                if (myrec.AListinoSpeciale == 1)
                                    myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP1_3;
                                else
                                    myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP1_3;
                                myrec.Tipo_Sconto3 = myrec_ricerca.Tipo_Sconto3 == null ? App.MyApplication.MyParametry.TIPOSCONTO3 : myrec_ricerca.Tipo_Sconto3;
                                if (myrec.Tipo_Sconto3 == "%")
                                {
                                    myrec.Tipo_Sconto3 = "P";
                                }
                            }

                            if (myrec.AListinoSpeciale == 1)
                                myrec.ScontoP4Speciale = myrec_ricerca.SCONTO_FORMATO;
                            else
                                myrec.ScontoP4Riferimento = myrec_ricerca.SCONTO_FORMATO;
                            // Slot 4 and its type are written even when no format discount exists.
                            // A null or "%" type falls back to the global TIPOSCONTO4, not to "P"
                            // as in slots 1 to 3.
                            myrec.Tipo_Sconto4 = myrec_ricerca.TIPO_4 == null ? App.MyApplication.MyParametry.TIPOSCONTO4 : myrec_ricerca.TIPO_4;
                            if (myrec.Tipo_Sconto4 == "%" || myrec.Tipo_Sconto4 == null)
                            {
                                myrec.Tipo_Sconto4 = App.MyApplication.MyParametry.TIPOSCONTO4;
                            }
                        }
                        else
                        {
                            // Otherwise the first non-null group among GRUPPO_1, GRUPPO_2,
                            // GRUPPO_M, GRUPPO_3, GRUPPO_4, GRUPPO_5 and GRUPPO_6 supplies the
                            // four discounts, the two free-goods quantities and the goods-discount
                            // flags. Later groups are ignored even when they hold values, and each
                            // group writes to the set selected by AListinoSpeciale.
                            try
                            {
                                if (!(myrec_ricerca.GRUPPO_1 == null))
                                {
                                    if (myrec.AListinoSpeciale == 1)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1==null?0: myrec_ricerca.SCONTOP1_1;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_1==null?0: myrec_ricerca.SCONTOP2_1;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_1==null?0: myrec_ricerca.SCONTOP3_1;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_1==null?0: myrec_ricerca.SCONTOP4_1;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_1==null?0: myrec_ricerca.OMAGGIQ1_1;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_1==null?0: myrec_ricerca.SCONTOQ1_1;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_1 == null ? "" : myrec_ricerca.FlagScontoMerce_1;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_1 == null ? "N" : myrec_ricerca.FlagScontoMerce_1;
                                        if (myrec_ricerca.FlagScontoMerce_1 == "1" || myrec_ricerca.FlagScontoMerce_1 == "2")
                                            myrec.Flagscontomerce = "S";
                                        // For a Societa containing either marker tested here, a
                                        // group 1 match on the special set also sets Flagspec to
                                        // "S".
                                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("F.LLI MINEZO") >= 0||
                                            App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("RHS") >= 0)
                                            myrec.Flagspec = "S";

                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_1==null?0: myrec_ricerca.SCONTOP1_1;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_1==null?0: myrec_ricerca.SCONTOP2_1;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_1==null?0: myrec_ricerca.SCONTOP3_1;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_1==null?0: myrec_ricerca.SCONTOP4_1;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_1==null?0: myrec_ricerca.OMAGGIQ1_1;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_1==null?0: myrec_ricerca.SCONTOQ1_1;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_1 == null ? "" : myrec_ricerca.FlagScontoMerce_1;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_1 == null ? "N" : myrec_ricerca.FlagScontoMerce_1;
                                        if (myrec_ricerca.FlagScontoMerce_1 == "1" || myrec_ricerca.FlagScontoMerce_1 == "2")
                                            myrec.Flagscontomerce = "S";
                                    }
                                    // With ATTIVAPREZZONETTO, a match on group 1 or group M sets
                                    // Sconto_a_tabella. The other groups leave it false.
                                    if (App.MyApplication.MyParametry.ATTIVAPREZZONETTO)
                                        myrec.Sconto_a_tabella = true;
                                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("F.LLI MINEZO") >= 0)
                                        myrec.Flagspec = "S";
                                }
                                else if (!(myrec_ricerca.GRUPPO_2 == null))
                                {
                                    if (myrec.AListinoSpeciale == 1)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_2==null?0: myrec_ricerca.SCONTOP1_2;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_2==null?0: myrec_ricerca.SCONTOP2_2;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_2==null?0: myrec_ricerca.SCONTOP3_2;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_2==null?0: myrec_ricerca.SCONTOP4_2;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_2==null?0: myrec_ricerca.OMAGGIQ1_2;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_2==null?0: myrec_ricerca.SCONTOQ1_2;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_2 == null ? "" : myrec_ricerca.FlagScontoMerce_2;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_2 == null ? "N" : myrec_ricerca.FlagScontoMerce_2;
                                        if (myrec_ricerca.FlagScontoMerce_2 == "1" || myrec_ricerca.FlagScontoMerce_2 == "2")
                                            myrec.Flagscontomerce = "S";

                                    }
                                    else
                                    {
                                        // A group 2 match on a reference-priced row switches the
                                        // row to the Speciale set. The reference price is copied
                                        // to PrezzoSpeciale and AListinoSpeciale becomes 1, so
                                        // every later test of AListinoSpeciale, and the final
                                        // choice of applied values, uses the special set. The
                                        // Riferimento discounts chosen earlier stay in the row but
                                        // are no longer the applied ones.
                                        myrec.AListinoSpeciale = 1;
                                        myrec.PrezzoSpeciale = myrec.PrezzoRiferimento;
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_2==null?0: myrec_ricerca.SCONTOP1_2;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_2==null?0: myrec_ricerca.SCONTOP2_2;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_2==null?0: myrec_ricerca.SCONTOP3_2;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_2==null?0: myrec_ricerca.SCONTOP4_2;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_2==null?0: myrec_ricerca.OMAGGIQ1_2;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_2==null?0: myrec_ricerca.SCONTOQ1_2;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_2 == null ? "" : myrec_ricerca.FlagScontoMerce_2;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_2 == null ? "N" : myrec_ricerca.FlagScontoMerce_2;
                                        if (myrec_ricerca.FlagScontoMerce_2 == "1" || myrec_ricerca.FlagScontoMerce_2 == "2")
                                            myrec.Flagscontomerce = "S";
                                        if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("F.LLI MINEZO") >= 0 || 
                                            App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("RHS") >= 0)
                                            myrec.Flagspec = "S";
                                    }

                                }
                                else if (!(myrec_ricerca.GRUPPO_M == null))
                                {
                                    if (myrec.AListinoSpeciale == 1)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_M==null?0: myrec_ricerca.SCONTOP1_M;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_M==null?0: myrec_ricerca.SCONTOP2_M;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_M==null?0: myrec_ricerca.SCONTOP3_M;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_M==null?0: myrec_ricerca.SCONTOP4_M;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_M==null?0: myrec_ricerca.OMAGGIQ1_M;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_M==null?0: myrec_ricerca.SCONTOQ1_M;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_3 == null ? "" : myrec_ricerca.FlagScontoMerce_3;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_3 == null ? "N" : myrec_ricerca.FlagScontoMerce_3;
                                        if (myrec_ricerca.FlagScontoMerce_3 == "1" || myrec_ricerca.FlagScontoMerce_3 == "2")
                                            myrec.Flagscontomerce = "S";
                                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("F.LLI MINEZO") >= 0)
                                            myrec.Flagspec = "S";
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_M==null?0: myrec_ricerca.SCONTOP1_M;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_M==null?0: myrec_ricerca.SCONTOP2_M;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_M==null?0: myrec_ricerca.SCONTOP3_M;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_M==null?0: myrec_ricerca.SCONTOP4_M;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_M==null?0: myrec_ricerca.OMAGGIQ1_M;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_M;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_M == null ? "" : myrec_ricerca.FlagScontoMerce_M;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_M == null ? "N" : myrec_ricerca.FlagScontoMerce_M;
                                        if (myrec_ricerca.FlagScontoMerce_M == "1" || myrec_ricerca.FlagScontoMerce_M == "2")
                                            myrec.Flagscontomerce = "S";
                                    }
                                    if (App.MyApplication.MyParametry.ATTIVAPREZZONETTO)
                                        myrec.Sconto_a_tabella = true;
                                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("F.LLI MINEZO") >= 0 ||
                                            App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("RHS") >= 0)
                                        myrec.Flagspec = "S";

                                }
                                else if (!(myrec_ricerca.GRUPPO_3 == null))
                                {
                                    if (myrec.AListinoSpeciale == 1)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_3==null?0: myrec_ricerca.SCONTOP1_3;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_3==null?0: myrec_ricerca.SCONTOP2_3;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_3==null?0: myrec_ricerca.SCONTOP3_3;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_3==null?0: myrec_ricerca.SCONTOP4_3;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_3==null?0: myrec_ricerca.OMAGGIQ1_3;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_3 == null ? "" : myrec_ricerca.FlagScontoMerce_3;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_3 == null ? "N" : myrec_ricerca.FlagScontoMerce_3;
                                        if (myrec_ricerca.FlagScontoMerce_3 == "1" || myrec_ricerca.FlagScontoMerce_3 == "2")
                                            myrec.Flagscontomerce = "S";
                                        // For group 3 on the special set, the free-goods value
                                        // SCONTOQ1_3 is copied without a null fallback, after the
                                        // flags are set.
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_3;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_3==null?0: myrec_ricerca.SCONTOP1_3;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_3==null?0: myrec_ricerca.SCONTOP2_3;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_3==null?0: myrec_ricerca.SCONTOP3_3;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_3==null?0: myrec_ricerca.SCONTOP4_3;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_3==null?0: myrec_ricerca.OMAGGIQ1_3;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_3;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_3 == null ? "" : myrec_ricerca.FlagScontoMerce_3;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_3 == null ? "N" : myrec_ricerca.FlagScontoMerce_3;
                                        if (myrec_ricerca.FlagScontoMerce_3 == "1" || myrec_ricerca.FlagScontoMerce_3 == "2")
                                            myrec.Flagscontomerce = "S";
                                    }
                                }
                                else if (!(myrec_ricerca.GRUPPO_4 == null))
                                {
                                    if (myrec.AListinoSpeciale == 1)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_4==null?0: myrec_ricerca.SCONTOP1_4;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_4==null?0: myrec_ricerca.SCONTOP2_4;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_4==null?0: myrec_ricerca.SCONTOP3_4;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_4==null?0: myrec_ricerca.SCONTOP4_4;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_4==null?0: myrec_ricerca.OMAGGIQ1_4;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_4 == null ? "" : myrec_ricerca.FlagScontoMerce_4;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_4 == null ? "N" : myrec_ricerca.FlagScontoMerce_4;
                                        if (myrec_ricerca.FlagScontoMerce_4 == "1" || myrec_ricerca.FlagScontoMerce_4 == "2")
                                            myrec.Flagscontomerce = "S";
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_4;
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4==null?0: myrec_ricerca.SCONTOP1_4;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_4==null?0: myrec_ricerca.SCONTOP2_4;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_4==null?0: myrec_ricerca.SCONTOP3_4;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_4==null?0: myrec_ricerca.SCONTOP4_4;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_4==null?0: myrec_ricerca.OMAGGIQ1_4;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_4==null?0: myrec_ricerca.SCONTOQ1_4;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_4 == null ? "" : myrec_ricerca.FlagScontoMerce_4;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_4 == null ? "N" : myrec_ricerca.FlagScontoMerce_4;
                                        // In group 4's reference path, the "1"/"2" test reads the
                                        // value just stored in myrec. That gives the same result
                                        // as testing the source, because null was already turned
                                        // into "N".
                                        if (myrec.Flagscontomerce == "1" || myrec.Flagscontomerce == "2")
                                            myrec.Flagscontomerce = "S";
                                    }
                                }
                                else if (!(myrec_ricerca.GRUPPO_5 == null))
                                {
                                    // Group 5 writes only when the row is on the Speciale set. A
                                    // reference-priced row that matches group 5 keeps the
                                    // discounts chosen before, and no later group is tried for it.
                                    if (myrec.AListinoSpeciale == 1)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_5==null?0: myrec_ricerca.SCONTOP1_5;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_5==null?0: myrec_ricerca.SCONTOP2_5;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_5==null?0: myrec_ricerca.SCONTOP3_5;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_5==null?0: myrec_ricerca.SCONTOP4_5;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_5==null?0: myrec_ricerca.OMAGGIQ1_5;
                                        myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_5 == null ? "" : myrec_ricerca.FlagScontoMerce_5;
                                        myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_5 == null ? "N" : myrec_ricerca.FlagScontoMerce_5;
                                        if (myrec_ricerca.FlagScontoMerce_5 == "1" || myrec_ricerca.FlagScontoMerce_5 == "2")
                                            myrec.Flagscontomerce = "S";
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_5;
                                    }
                                }
                                else if (!(myrec_ricerca.GRUPPO_6 == null))
                                {
                                    if (myrec.AListinoSpeciale == 1)
                                    {
                                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_6==null?0: myrec_ricerca.SCONTOP1_6;
                                        myrec.ScontoP2Speciale = 0;
                                        myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_6==null?0: myrec_ricerca.SCONTOP2_6;
                                        myrec.ScontoP3Speciale = 0;
                                        myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_6==null?0: myrec_ricerca.SCONTOP3_6;
                                        myrec.ScontoP4Speciale = 0;
                                        myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_6==null?0: myrec_ricerca.SCONTOP4_6;
                                        myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_6==null?0: myrec_ricerca.OMAGGIQ1_6;
                                        myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_6==null?0: myrec_ricerca.SCONTOQ1_6;
                                        // Group 6 copies the goods-discount flags only when
                                        // Societa lacks the marker tested here. The "1"/"2" check
                                        // still reads the source flag, so Flagscontomerce can
                                        // become "S" even when the copy was skipped.
                                        if (App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("TALNORIO") < 0)
                                        {
                                            myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_6 == null ? "" : myrec_ricerca.FlagScontoMerce_6;
                                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_6 == null ? "N" : myrec_ricerca.FlagScontoMerce_6;
                                        }
                                        if (myrec_ricerca.FlagScontoMerce_6 == "1" || myrec_ricerca.FlagScontoMerce_6 == "2")
                                            myrec.Flagscontomerce = "S";
                                    }
                                    else
                                    {
                                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_6==null?0: myrec_ricerca.SCONTOP1_6;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_6==null?0: myrec_ricerca.SCONTOP2_6;
                                        myrec.ScontoP3Riferimento = 0;
                                        myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_6==null?0: myrec_ricerca.SCONTOP3_6;
                                        myrec.ScontoP4Riferimento = 0;
                                        myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_6==null?0: myrec_ricerca.SCONTOP4_6;
                                        myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_6==null?0: myrec_ricerca.OMAGGIQ1_6;
                                        myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_6==null?0: myrec_ricerca.SCONTOQ1_6;

                                        if (App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("TALNORIO") < 0)
                                        {
                                            myrec.Flag_Rivalsa = myrec_ricerca.FlagScontoMerce_6 == null ? "" : myrec_ricerca.FlagScontoMerce_6;
                                            myrec.Flagscontomerce = myrec_ricerca.FlagScontoMerce_6 == null ? "N" : myrec_ricerca.FlagScontoMerce_6;
                                        }
                                        if (myrec_ricerca.FlagScontoMerce_6 == "1" || myrec_ricerca.FlagScontoMerce_6 == "2")
                                            myrec.Flagscontomerce = "S";
                                    }

                                    // After group 6, the stored flag is normalised once more, so a
                                    // "1" or "2" copied from the source ends as "S".
                                    if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                                        myrec.Flagscontomerce = "S";
                                }
                                // Cartaria fallback inside the cascade: when neither a special nor
                                // a reference price exists, a non-zero PREZZO_STO1 becomes the
                                // reference price.
                                if (App.MyApplication.Cartaria && (myrec.PrezzoSpeciale ==0 &&
                                   myrec.PrezzoRiferimento == 0 && myrec_ricerca.PREZZO_STO1 != 0))
                                {
                                    myrec.PrezzoRiferimento = myrec_ricerca.PREZZO_STO1;
                                }
                            }
                            catch(Exception ex)
                            {
                                // Any exception in the cascade is caught, and only its message is
                                // kept in a local. The row keeps the slots written before the
                                // failure, and the method carries on with the next step.
                                string s_ex = ex.Message;
                            }
                        }
                    }
                }
                
            }

            // For a Societa containing this marker and a reference-priced row, the destination's
            // non-zero ScontoFisso1 goes into a discount slot. It goes into slot 3 when slots 1
            // and 2 are both positive, into slot 2 when only slot 1 is, and into slot 1 otherwise.
            // For example, slots of 10 and 0 with a fixed discount of 3 become 10 and 3.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA BIANCA") >= 0)
            {
                if (myrec.AListinoSpeciale != 1 && App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1 != 0)
                {
                    if (myrec.ScontoP1Riferimento > 0 && myrec.ScontoP2Riferimento > 0)
                    {
                        myrec.ScontoP3Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                    }
                    else
                    {
                        if (myrec.ScontoP1Riferimento > 0)
                        {
                            myrec.ScontoP2Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        }
                        else
                        {
                            myrec.ScontoP1Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                        }
                    }
                }
            }

            // Up to four earlier sales are copied as four parallel field groups (no suffix, then
            // 2, 3, 4), with null numbers becoming 0 and null strings "". Dates are copied as they
            // stand.
            myrec.DataAcquisto = myrec_ricerca.DataAcquisto;
            myrec.QtaVenduta = myrec_ricerca.QtaVenduta==null?0: myrec_ricerca.QtaVenduta;
            
            myrec.UnitaVendita = myrec_ricerca.UnitaVendita == null ? "" : myrec_ricerca.UnitaVendita;
            // Prezzo to Prezzo4 come from PREZZO_STO1 to PREZZO_STO4. Prezzo and ScontoP1 to
            // ScontoP4 are read again by the Prezzimovimentato step below.
            myrec.Prezzo = myrec_ricerca.PREZZO_STO1==null?0: myrec_ricerca.PREZZO_STO1;
            myrec.ScontoP1 = myrec_ricerca.ScontoP1==null?0: myrec_ricerca.ScontoP1;
            myrec.ScontoP2 = myrec_ricerca.ScontoP2==null?0: myrec_ricerca.ScontoP2;
            myrec.ScontoP3 = myrec_ricerca.ScontoP3==null?0: myrec_ricerca.ScontoP3;
            myrec.ScontoP4 = myrec_ricerca.ScontoP4==null?0: myrec_ricerca.ScontoP4;
            myrec.ScontoP5 = myrec_ricerca.ScontoP5==null?0: myrec_ricerca.ScontoP5;
            myrec.Omaggi = myrec_ricerca.Omaggi==null?0: myrec_ricerca.Omaggi;
            myrec.UvOma = myrec_ricerca.UvOma == null ? "" : myrec_ricerca.UvOma;
            
            myrec.DataAcquisto2 = myrec_ricerca.DataAcquisto2;
            myrec.QtaVenduta2 = myrec_ricerca.QtaVenduta2==null?0: myrec_ricerca.QtaVenduta2;
            myrec.UnitaVendita2 = myrec_ricerca.UnitaVendita2 == null ? "" : myrec_ricerca.UnitaVendita2;
            myrec.Prezzo2 = myrec_ricerca.PREZZO_STO2==null?0: myrec_ricerca.PREZZO_STO2;
            myrec.ScontoP12 = myrec_ricerca.ScontoP12==null?0: myrec_ricerca.ScontoP12;
            myrec.ScontoP22 = myrec_ricerca.ScontoP22==null?0: myrec_ricerca.ScontoP22;
            myrec.ScontoP32 = myrec_ricerca.ScontoP32==null?0: myrec_ricerca.ScontoP32;
            myrec.ScontoP42 = myrec_ricerca.ScontoP42==null?0: myrec_ricerca.ScontoP42;
            myrec.ScontoP52 = myrec_ricerca.ScontoP52==null?0: myrec_ricerca.ScontoP52;
            myrec.Omaggi2 = myrec_ricerca.Omaggi2==null?0: myrec_ricerca.Omaggi2;
            myrec.UvOma2 = myrec_ricerca.UvOma2 == null ? "" : myrec_ricerca.UvOma2;

            myrec.DataAcquisto3 = myrec_ricerca.DataAcquisto3;
            myrec.QtaVenduta3 = myrec_ricerca.QtaVenduta3==null?0: myrec_ricerca.QtaVenduta3;
            myrec.UnitaVendita3 = myrec_ricerca.UnitaVendita3 == null ? "" : myrec_ricerca.UnitaVendita3;
            myrec.Prezzo3 = myrec_ricerca.PREZZO_STO3==null?0: myrec_ricerca.PREZZO_STO3;
            myrec.ScontoP13 = myrec_ricerca.ScontoP13==null?0: myrec_ricerca.ScontoP13;
            myrec.ScontoP23 = myrec_ricerca.ScontoP23==null?0: myrec_ricerca.ScontoP23;
            myrec.ScontoP33 = myrec_ricerca.ScontoP33==null?0: myrec_ricerca.ScontoP33;
            myrec.ScontoP43 = myrec_ricerca.ScontoP43==null?0: myrec_ricerca.ScontoP43;
            myrec.ScontoP53 = myrec_ricerca.ScontoP53==null?0: myrec_ricerca.ScontoP53;
            myrec.Omaggi3 = myrec_ricerca.Omaggi3==null?0: myrec_ricerca.Omaggi3;
            myrec.UvOma3 = myrec_ricerca.UvOma3 == null ? "" : myrec_ricerca.UvOma3;
            myrec.DataAcquisto4 = myrec_ricerca.DataAcquisto4;
            myrec.QtaVenduta4 = myrec_ricerca.QtaVenduta4==null?0: myrec_ricerca.QtaVenduta4;
            myrec.UnitaVendita4 = myrec_ricerca.UnitaVendita4 == null ? "" : myrec_ricerca.UnitaVendita4;
            myrec.Prezzo4 = myrec_ricerca.PREZZO_STO4==null?0: myrec_ricerca.PREZZO_STO4;
            myrec.ScontoP14 = myrec_ricerca.ScontoP14==null?0: myrec_ricerca.ScontoP14;
            myrec.ScontoP24 = myrec_ricerca.ScontoP24==null?0: myrec_ricerca.ScontoP24;
            myrec.ScontoP34 = myrec_ricerca.ScontoP34==null?0: myrec_ricerca.ScontoP34;
            myrec.ScontoP44 = myrec_ricerca.ScontoP44==null?0: myrec_ricerca.ScontoP44;
            myrec.ScontoP54 = myrec_ricerca.ScontoP54==null?0: myrec_ricerca.ScontoP54;
            myrec.Omaggi4 = myrec_ricerca.Omaggi4==null?0: myrec_ricerca.Omaggi4;
            myrec.UvOma4 = myrec_ricerca.UvOma4 == null ? "" : myrec_ricerca.UvOma4;
            
                // When Type_Canvass is not 100 and free-goods canvass entries exist, the threshold
                // of the first entry matching this article is copied to soglia_oma. An entry
                // matches on channel, on client with a blank channel, on special list with a blank
                // client, on the normal list, or on a blank list, and the article code must match
                // in every case.
                if (App.MyApplication.Type_Canvass != 100)
                {
                    if (App.MyApplication.MyOrder.myList_Prodotti_OmaCanvass.Count > 0)
                    {
                        if (App.MyApplication.MyOrder.myList_Prodotti_OmaCanvass.Where(ee =>
                ee.Codice == myrec.Codice && (ee.Canale_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale ||
                (ee.Canale_tes == "" && ee.Cliente_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice) ||
                (ee.Cliente_tes == "" && ee.Listino_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListinoSpeciale) ||
                (ee.Listino_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListino) || (ee.Listino_tes == "")
                                )).Count() > 0)
                        {
                            // The same filter is evaluated up to three times, and the first match
                            // in list order supplies the threshold. When nothing matches, or the
                            // first match has a null threshold, soglia_oma keeps the value myrec
                            // already held.
                            if (App.MyApplication.MyOrder.myList_Prodotti_OmaCanvass.Where(ee =>
                    ee.Codice == myrec.Codice && (ee.Canale_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale ||
                    (ee.Canale_tes == "" && ee.Cliente_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice) ||
                    (ee.Cliente_tes == "" && ee.Listino_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListinoSpeciale) ||
                    (ee.Listino_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListino) || (ee.Listino_tes == "")
                        )).First().Soglia_tes != null)
                            {
                                myrec.soglia_oma = App.MyApplication.MyOrder.myList_Prodotti_OmaCanvass.Where(ee =>
                    ee.Codice == myrec.Codice && (ee.Canale_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Canale ||
                    (ee.Canale_tes == "" && ee.Cliente_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.Codice) ||
                    (ee.Cliente_tes == "" && ee.Listino_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListinoSpeciale) ||
                    (ee.Listino_tes == App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceListino) || (ee.Listino_tes == "")
                        )).First().Soglia_tes;
                            }

                        }
                    }
                }
           
            
            myrec.CategoriaBorsellino = myrec_ricerca.CategoriaBorsellino;
            
            // A second group pass runs for destinations with IW "2" outside Prinorio, excluding
            // only three of the earlier five flags, so Lorbedor_Lek rows can reach it too. For IW
            // "2" rows the earlier cascade used the channel levels, so this pass is where group
            // discounts reach the slots. It overwrites those levels when a group matches, and a
            // Flagspec of "S" skips it.
            if (!(App.MyApplication.Zalterel || App.MyApplication.VALDATEC || App.MyApplication.BELSAVIO) &&
                myrec.Flagspec !=  "S" && App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.IW == "2" && !App.MyApplication.Prinorio)
            {
                try
                {
                    if (!(myrec_ricerca.GRUPPO_1 == null))
                    {
                        if (myrec.AListinoSpeciale == 1)
                        {
                            // Values are copied without null fallbacks, and the goods-discount
                            // flags are left as the earlier steps set them.
                            myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_1;
                            myrec.ScontoP2Speciale = 0;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_1;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_1;
                            myrec.ScontoP4Speciale = 0;
                            myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_1;
                            myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_1;
                            myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_1;
                        }
                        else
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_1;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_1;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_1;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_1;
                            myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_1;
                            myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_1;
                        }
                    }
                    else if (!(myrec_ricerca.GRUPPO_2 == null))
                    {
                        if (myrec.AListinoSpeciale == 1)
                        {
                            myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_2;
                            myrec.ScontoP2Speciale = 0;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_2;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_2;
                            myrec.ScontoP4Speciale = 0;
                            myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_2;
                            myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_2;
                            myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_2;
                        }
                        else
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_2;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_2;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_2;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_2;
                            myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_2;
                            myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_2;
                        }
                    }
                    else if (!(myrec_ricerca.GRUPPO_M == null))
                    {
                        if (myrec.AListinoSpeciale == 1)
                        {
                            myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_M;
                            myrec.ScontoP2Speciale = 0;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_M;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_M;
                            myrec.ScontoP4Speciale = 0;
                            myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_M;
                            myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_M;
                            myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_M;
                        }
                        else
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_M;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_M;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_M;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_M;
                            myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_M;
                            myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_M;
                        }
                    }
                    else if (!(myrec_ricerca.GRUPPO_3 == null))
                    {
                        if (myrec.AListinoSpeciale == 1)
                        {
                            myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_3;
                            myrec.ScontoP2Speciale = 0;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_3;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_3;
                            myrec.ScontoP4Speciale = 0;
                            myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_3;
                            myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_3;
                            myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_3;
                            // For a Societa containing this marker, a group 3 match on the special
                            // set sets Flagspec to "S". Flagspec is not read again in this method,
                            // so only later readers of the row see it.
                            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("MINEZO") >= 0)
                                    myrec.Flagspec = "S";
                        }
                        else
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_3;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_3;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_3;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_3;
                            myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_3;
                            myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_3;
                        }
                    }
                    else if (!(myrec_ricerca.GRUPPO_4 == null))
                    {
                        if (myrec.AListinoSpeciale == 1)
                        {
                            myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_4;
                            myrec.ScontoP2Speciale = 0;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_4;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_4;
                            myrec.ScontoP4Speciale = 0;
                            myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_4;
                            myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_4;
                            myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_4;
                        }
                        else
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_4;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_4;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_4;
                            myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_4;
                            myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_4;
                        }
                    }
                    else if (!(myrec_ricerca.GRUPPO_5 == null))
                    {
                        if (myrec.AListinoSpeciale == 1)
                        {
                            myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_5;
                            myrec.ScontoP2Speciale = 0;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_5;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_5;
                            myrec.ScontoP4Speciale = 0;
                            myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_5;
                            myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_5;
                            myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_5;
                        }
                        else
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_5;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_5;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_5;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_5;
                            myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_5;
                            myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_5;
                        }
                    }
                    else if (!(myrec_ricerca.GRUPPO_6 == null))
                    {
                        // Group 6 tests AListinoSpeciale the other way round but routes the same
                        // way as the other groups: reference set when it is not 1, special set
                        // otherwise.
                        if (myrec.AListinoSpeciale != 1)
                        {
                            myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_6;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP2Riferimento = myrec_ricerca.SCONTOP2_6;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP3Riferimento = myrec_ricerca.SCONTOP3_6;
                            myrec.ScontoP4Riferimento = 0;
                            myrec.ScontoP4Riferimento = myrec_ricerca.SCONTOP4_6;
                            myrec.QtaVenRiferimento = myrec_ricerca.OMAGGIQ1_6;
                            myrec.QtaOmaRiferimento = myrec_ricerca.SCONTOQ1_6;
                        }
                        else
                        {
                            myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_6;
                            myrec.ScontoP2Speciale = 0;
                            myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2_6;
                            myrec.ScontoP3Speciale = 0;
                            myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3_6;
                            myrec.ScontoP4Speciale = 0;
                            myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4_6;
                            myrec.QtaVenSpeciale = myrec_ricerca.OMAGGIQ1_6;
                            myrec.QtaOmaSpeciale = myrec_ricerca.SCONTOQ1_6;
                        }
                    }
                    // With GESTIONE_BLU, a non-null group 3 or group 4 sets slot 1 again from that
                    // group, even when group 1, 2 or M already supplied the discounts above. The
                    // other slots keep the earlier group's values.
                    if (App.MyApplication.MyParametry.GESTIONE_BLU)
                    {
                        if (!(myrec_ricerca.GRUPPO_3 == null))
                        {
                            if (myrec.AListinoSpeciale == 1)
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_3;
                            else
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_3;
                        }
                        else if (!(myrec_ricerca.GRUPPO_4 == null))
                        {
                            if (myrec.AListinoSpeciale == 1)
                                myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1_4;
                            else
                                myrec.ScontoP1Riferimento = myrec_ricerca.SCONTOP1_4;
                        }
                    }

                }
                catch
                {

                }
            }

            // For VALDATEC, an article with no gamma code, for a destination with a discount code,
            // and with a non-zero search reference price is given special-price values from the
            // reference price and its four discounts. AListinoSpeciale is not changed, so which
            // set is applied still follows the earlier steps.
            if(App.MyApplication.VALDATEC)
            {
                if(myrec.CodiceGamma_Articolo == "" && App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceSconto != "" && myrec_ricerca.PREZZORIFERIMENTO_RICERCA != 0)
                {
                    myrec.PrezzoSpeciale = myrec_ricerca.PREZZORIFERIMENTO_RICERCA;
                    myrec.ScontoP1Speciale = myrec_ricerca.SCONTOP1RIFERIMENTO_RICERCA;
                    myrec.ScontoP2Speciale = 0;
                    myrec.ScontoP2Speciale = myrec_ricerca.SCONTOP2RIFERIMENTO_RICERCA;
                    myrec.ScontoP3Speciale = 0;
                    myrec.ScontoP3Speciale = myrec_ricerca.SCONTOP3RIFERIMENTO_RICERCA;
                    myrec.ScontoP4Speciale = 0;
                    myrec.ScontoP4Speciale = myrec_ricerca.SCONTOP4RIFERIMENTO_RICERCA;
                }
                // A non-zero SCONTO_PRENOT then replaces special slot 1 when a special price
                // exists, and reference slot 1 otherwise.
                if (myrec_ricerca.SCONTO_PRENOT != 0)
                {
                    if (myrec.PrezzoSpeciale != 0)
                        myrec.ScontoP1Speciale = myrec_ricerca.SCONTO_PRENOT;
                    else
                        myrec.ScontoP1Riferimento = myrec_ricerca.SCONTO_PRENOT;
                }
            }
            
                
            
            
            
            // With Prezzimovimentato and a non-zero Prezzo from PREZZO_STO1, the active price is
            // replaced by that value. The history discounts ScontoP1 to ScontoP4 are then folded
            // in one after another using the global TIPOSCONTO types: "P" subtracts a percentage
            // of the running price, any other type subtracts the amount. For example, 100 with 10
            // and 5 both "P" gives 90, then 85.5.
            if (App.MyApplication.MyParametry.Prezzimovimentato && myrec.Prezzo !=0)
            {
                if (myrec.AListinoSpeciale == 1)
                {
                    // For a Societa containing this marker the special price is not replaced
                    // directly. If any history discount exists, the fold below still starts from
                    // Prezzo, so the special price ends as the discounted history price.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DE NORVARIA") < 0)
                        myrec.PrezzoSpeciale = myrec.Prezzo;
                    if (myrec.ScontoP1 != 0 || myrec.ScontoP2 != 0 || myrec.ScontoP3 != 0 || myrec.ScontoP4 != 0)
                    {
                        if (App.MyApplication.MyParametry.TIPOSCONTO1 == "P")
                            myrec.PrezzoSpeciale = myrec.Prezzo - (myrec.Prezzo * myrec.ScontoP1 / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.Prezzo - (myrec.ScontoP1);
                        if (App.MyApplication.MyParametry.TIPOSCONTO2 == "P")
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.PrezzoSpeciale * myrec.ScontoP2 / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.ScontoP2);
                        if (App.MyApplication.MyParametry.TIPOSCONTO3 == "P")
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.PrezzoSpeciale * myrec.ScontoP3 / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.ScontoP3);
                        if (App.MyApplication.MyParametry.TIPOSCONTO4 == "P")
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.PrezzoSpeciale * myrec.ScontoP4 / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.ScontoP4);
                        // The special-set discounts are zeroed after folding, so they are not
                        // applied a second time on top of the net price.
                        myrec.ScontoP1Speciale = 0;
                        myrec.ScontoP2Speciale = 0;
                        myrec.ScontoP3Speciale = 0;
                        myrec.ScontoP4Speciale = 0;
                    }
                }
                else
                {
                    // On the reference set, the same marker skips both the replacement and the
                    // fold, so the reference price and its slot discounts stay as chosen earlier.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DE NORVARIA") < 0)
                        myrec.PrezzoRiferimento = myrec.Prezzo;
                    if (myrec.ScontoP1 != 0 || myrec.ScontoP2 != 0 || myrec.ScontoP3 != 0 || myrec.ScontoP4 != 0)
                    {
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DE NORVARIA") < 0)
                        {
                            if (App.MyApplication.MyParametry.TIPOSCONTO1 == "P")
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP1 / 100);
                            else
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP1);
                            if (App.MyApplication.MyParametry.TIPOSCONTO2 == "P")
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP2 / 100);
                            else
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP2);
                            if (App.MyApplication.MyParametry.TIPOSCONTO3 == "P")
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP3 / 100);
                            else
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP3);
                            if (App.MyApplication.MyParametry.TIPOSCONTO4 == "P")
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP4 / 100);
                            else
                                myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP4);
                            myrec.ScontoP1Riferimento = 0;
                            myrec.ScontoP2Riferimento = 0;
                            myrec.ScontoP3Riferimento = 0;
                            myrec.ScontoP4Riferimento = 0;
                        }
                    }
                }
            }


            // ATTIVAPREZZONETTO folds the four slot discounts of the active set into its price and
            // zeroes them, leaving a net price with no discounts. For example, 50 with slot 1 at
            // 10 under a "P" TIPOSCONTO1 and slot 2 at 2 under a non-"P" TIPOSCONTO2 gives 45,
            // then 43. The fold uses the global TIPOSCONTO parameters, not the per-row Tipo_Sconto
            // values.
            if (App.MyApplication.MyParametry.ATTIVAPREZZONETTO)
            {
                if (myrec.AListinoSpeciale == 1)
                {
                    if (myrec.ScontoP1Speciale !=0 || myrec.ScontoP2Speciale != 0 || myrec.ScontoP3Speciale != 0 || myrec.ScontoP4Speciale !=0)
                    {
                        if (App.MyApplication.MyParametry.TIPOSCONTO1 == "P")
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.PrezzoSpeciale * myrec.ScontoP1Speciale / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.ScontoP1Speciale);
                        if (App.MyApplication.MyParametry.TIPOSCONTO2 == "P")
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.PrezzoSpeciale * myrec.ScontoP2Speciale / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.ScontoP2Speciale);
                        if (App.MyApplication.MyParametry.TIPOSCONTO3 == "P")
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.PrezzoSpeciale * myrec.ScontoP3Speciale / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.ScontoP3Speciale);
                        if (App.MyApplication.MyParametry.TIPOSCONTO4 == "P")
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.PrezzoSpeciale * myrec.ScontoP4Speciale / 100);
                        else
                            myrec.PrezzoSpeciale = myrec.PrezzoSpeciale - (myrec.ScontoP4Speciale);
                        myrec.ScontoP1Speciale = 0;
                        myrec.ScontoP2Speciale = 0;
                        myrec.ScontoP3Speciale = 0;
                        myrec.ScontoP4Speciale = 0;
                    }

                }
                else
                {
                    if (myrec.ScontoP1Riferimento != 0 || myrec.ScontoP2Riferimento != 0 || myrec.ScontoP3Riferimento != 0 || myrec.ScontoP4Riferimento != 0)
                    {
                        if (App.MyApplication.MyParametry.TIPOSCONTO1 == "P")
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP1Riferimento / 100);
                        else
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP1Riferimento);
                        if (App.MyApplication.MyParametry.TIPOSCONTO2 == "P")
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP2Riferimento / 100);
                        else
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP2Riferimento);
                        if (App.MyApplication.MyParametry.TIPOSCONTO3 == "P")
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP3Riferimento / 100);
                        else
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP3Riferimento);
                        if (App.MyApplication.MyParametry.TIPOSCONTO4 == "P")
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.PrezzoRiferimento * myrec.ScontoP4Riferimento / 100);
                        else
                            myrec.PrezzoRiferimento = myrec.PrezzoRiferimento - (myrec.ScontoP4Riferimento);
                        myrec.ScontoP1Riferimento = 0;
                        myrec.ScontoP2Riferimento = 0;
                        myrec.ScontoP3Riferimento = 0;
                        myrec.ScontoP4Riferimento = 0;
                    }
                    
                }
            }

            // The goods-discount flag is normalised one last time, covering any branch that left
            // "1" or "2" in Flagscontomerce.
            if (myrec.Flagscontomerce == "2" || myrec.Flagscontomerce == "1")
                myrec.Flagscontomerce = "S";

            // For a Societa containing this marker, a destination with PagaCauzioni "S" and an
            // article outside the gamma has both prices divided by 1.03 and rounded to three
            // decimals through decimal. For example, 10.30 becomes 10.000 and 5 becomes 4.854.
            // This runs after the net folding, so folded prices are divided too.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
            {
                if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.PagaCauzioni =="S" && !test_gamma)
                {
                    myrec.PrezzoRiferimento = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(myrec.PrezzoRiferimento / 1.03),3));
                    myrec.PrezzoSpeciale = Convert.ToDouble(Decimal.Round(Convert.ToDecimal(myrec.PrezzoSpeciale / 1.03),3));
                }
            }

            if (App.MyApplication.ValleNix)
            {
                // The promo step runs for DRAVOZO, or for a Societa containing this marker when
                // articolosconto is not "1". It first clears the promo display fields, so a row
                // without a promo shows none.
                if(App.MyApplication.DRAVOZO || (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA BIANCA") >= 0 && myrec.articolosconto !="1"))
                {
                    myrec.Descrizione_Altezza = "";
                    myrec.Descrizione_Scelta = "";
                    myrec.Descrizione_Provenienza = "";
                    myrec.PREZZ_PUBBL_OPE = 0;
                    myrec.Codice_Altezza = 0;
                    // The promo list is requested from App.myDB for the article and the
                    // destination's invoice customer. Only its first element is used, and an empty
                    // list leaves the prices unchanged.
                    List<PROMO_ARTICOLO_DETT> mylist_dett = App.myDB.f_ListaPromoTeldaza(myrec.Codice, App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.CodiceFatt);
                    if (mylist_dett.Count > 0)
                    {
                        PROMO_ARTICOLO_DETT myrec_Promo = mylist_dett[0];
                        myrec.Descrizione_Altezza = myrec_Promo.CodicePromo;
                        // Promo rules apply only when Trattamento is non-empty. A positive
                        // PercMaggiorazione takes precedence over TipoPromo: it raises the
                        // reference price, or the special price when the reference is 0, and
                        // clears the promo code from Descrizione_Altezza. For example, 20 with 5
                        // becomes 21.
                        if (!(myrec_Promo.Trattamento == null) && myrec_Promo.Trattamento != "")
                        {
                            if (myrec_Promo.PercMaggiorazione > 0)
                            {
                                myrec.Descrizione_Altezza = "";
                                if (myrec.PrezzoRiferimento != 0)
                                {
                                    myrec.PrezzoRiferimento = myrec.PrezzoRiferimento + (myrec.PrezzoRiferimento * myrec_Promo.PercMaggiorazione / 100);
                                }
                                else if (myrec.PrezzoSpeciale != 0)
                                {
                                    myrec.PrezzoSpeciale = myrec.PrezzoSpeciale + (myrec.PrezzoSpeciale * myrec_Promo.PercMaggiorazione / 100);
                                }
                            }
                            else if (myrec_Promo.TipoPromo == "SCONTO")
                            {
                                // A "SCONTO" promo records its type, treatment and percentage for
                                // display. When PromoAScelta is not "S", the treatment acts on
                                // slot 1 of whichever price is non-zero, reference first.
                                myrec.Descrizione_Scelta = myrec_Promo.TipoPromo;
                                myrec.Descrizione_Provenienza = myrec_Promo.Trattamento;
                                myrec.PREZZ_PUBBL_OPE = myrec_Promo.PercSconto;
                                if (myrec_Promo.PromoAScelta != "S")
                                {

                                    if (myrec_Promo.Trattamento == "SOSTITUISCI")
                                    {
                                        if (myrec.PrezzoRiferimento != 0)
                                        {
                                            // "SOSTITUISCI" keeps the larger of the current and
                                            // promo discount. For example, a current 10 against a
                                            // promo 8 keeps 10.
                                            if (myrec_Promo.PercSconto > myrec.ScontoP1Riferimento)
                                                myrec.ScontoP1Riferimento = myrec_Promo.PercSconto;
                                        }
                                        else if (myrec.PrezzoSpeciale != 0)
                                        {
                                            if (myrec_Promo.PercSconto > myrec.ScontoP1Speciale)
                                                myrec.ScontoP1Speciale = myrec_Promo.PercSconto;
                                        }
                                        // Reference slot 2 is cleared in the SOSTITUISCI case,
                                        // even when the promo discount went to the special price.
                                        myrec.ScontoP2Riferimento = 0;
                                    }
                                    else if (myrec_Promo.Trattamento.IndexOf("SOMMA") >= 0)
                                    {
                                        // The "SOMMA" test uses IndexOf, so any treatment
                                        // containing that text adds the promo discount to the
                                        // current one. For example, 10 plus 5 gives 15.
                                        if (myrec.PrezzoRiferimento != 0)
                                        {
                                            myrec.ScontoP1Riferimento = myrec.ScontoP1Riferimento + myrec_Promo.PercSconto;
                                        }
                                        else if (myrec.PrezzoSpeciale != 0)
                                        {
                                            myrec.ScontoP1Speciale = myrec.ScontoP1Speciale + myrec_Promo.PercSconto;
                                        }

                                    }
                                    else if (myrec_Promo.Trattamento == "AGGIUNGI")
                                    {
                                        // "AGGIUNGI" sets slot 1 to the promo discount and, when
                                        // the destination has a non-zero ScontoFisso1, puts that
                                        // fixed discount into reference slot 2.
                                        if (myrec.PrezzoRiferimento != 0)
                                        {
                                            myrec.ScontoP1Riferimento = myrec_Promo.PercSconto;
                                        }
                                        else if (myrec.PrezzoSpeciale != 0)
                                        {
                                            myrec.ScontoP1Speciale = myrec_Promo.PercSconto;
                                        }
                                        if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1 != 0)
                                        {
                                            myrec.ScontoP2Riferimento = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoFisso1;
                                        }
                                    }
                                }
                                else
                                {
                                    // For a choice promo only SOSTITUISCI changes a discount, and
                                    // it overwrites slot 1 without comparing. Codice_Altezza is
                                    // set to 1 for a choice promo whatever the treatment.
                                    if (myrec_Promo.Trattamento == "SOSTITUISCI")
                                    {
                                        if (myrec.PrezzoRiferimento != 0)
                                        {
                                            myrec.ScontoP1Riferimento = myrec_Promo.PercSconto;
                                        }
                                        else if (myrec.PrezzoSpeciale != 0)
                                        {
                                            myrec.ScontoP1Speciale = myrec_Promo.PercSconto;
                                        }
                                    }
                                    myrec.Codice_Altezza = 1;
                                }
                            }
                            else if (myrec_Promo.TipoPromo == "PREZZO")
                            {
                                // A "PREZZO" promo stores its price for display. When it is not a
                                // choice promo, it replaces the non-zero price, reference first,
                                // and SOSTITUISCI also clears reference slots 1 and 2 and sets
                                // Codice_Altezza to 1. For a choice promo only Codice_Altezza is
                                // set.
                                myrec.Descrizione_Scelta = myrec_Promo.TipoPromo;
                                myrec.Descrizione_Provenienza = myrec_Promo.Trattamento;
                                myrec.PREZZ_PUBBL_OPE = myrec_Promo.PrezzoPromo;
                                if (myrec_Promo.PromoAScelta != "S")
                                {
                                    if (myrec.PrezzoRiferimento != 0)
                                    {
                                        myrec.PrezzoRiferimento = myrec_Promo.PrezzoPromo;
                                    }
                                    else if (myrec.PrezzoSpeciale != 0)
                                    {
                                        myrec.PrezzoSpeciale = myrec_Promo.PrezzoPromo;
                                    }
                                    if (myrec_Promo.Trattamento == "SOSTITUISCI")
                                    {
                                        myrec.ScontoP1Riferimento = 0;
                                        myrec.ScontoP2Riferimento = 0;
                                        myrec.Codice_Altezza = 1;
                                    }
                                }
                                else
                                    myrec.Codice_Altezza = 1;
                            }
                        }
                    }

                    myrec.NOTAFIOCCO = "";
                }
            }

            // Discount types stored as codes are mapped "0" to "P" and "1" to "E", while other
            // values such as "P" or "E" pass through. This comes after the folding steps, which
            // read the global parameters, not these fields.
            if (myrec.Tipo_Sconto1 == "0")
                myrec.Tipo_Sconto1 = "P";
            else
                if (myrec.Tipo_Sconto1 == "1")
                myrec.Tipo_Sconto1 = "E";
            if (myrec.Tipo_Sconto2 == "0")
                myrec.Tipo_Sconto2 = "P";
            else
                if (myrec.Tipo_Sconto2 == "1")
                myrec.Tipo_Sconto2 = "E";
            if (myrec.Tipo_Sconto3 == "0")
                myrec.Tipo_Sconto3 = "P";
            else
                if (myrec.Tipo_Sconto3 == "1")
                myrec.Tipo_Sconto3 = "E";
            if (myrec.Tipo_Sconto3 == "0")
                myrec.Tipo_Sconto3 = "P";
            else
                if (myrec.Tipo_Sconto3 == "1")
                myrec.Tipo_Sconto3 = "E";
            if (myrec.Tipo_Sconto4 == "0")
                myrec.Tipo_Sconto4 = "P";
            else
                if (myrec.Tipo_Sconto4 == "1")
                myrec.Tipo_Sconto4 = "E";
            // AListinoSpeciale, as left by all the steps above, picks which set becomes the
            // applied price and discounts. The other set stays in the row unchanged.
            if (myrec.AListinoSpeciale == 1)
            {
                myrec.PrezzoApplicato = myrec.PrezzoSpeciale;
                myrec.ScontoP1Applicato = myrec.ScontoP1Speciale;
                myrec.ScontoP2Applicato = myrec.ScontoP2Speciale;
                myrec.ScontoP3Applicato = myrec.ScontoP3Speciale;
                myrec.ScontoP4Applicato = myrec.ScontoP4Speciale;
            }
            else
            {
                myrec.PrezzoApplicato = myrec.PrezzoRiferimento;
                myrec.ScontoP1Applicato = myrec.ScontoP1Riferimento;
                myrec.ScontoP2Applicato = myrec.ScontoP2Riferimento;
                myrec.ScontoP3Applicato = myrec.ScontoP3Riferimento;
                myrec.ScontoP4Applicato = myrec.ScontoP4Riferimento;
            }

            
            // Outside ValleNix, a canvass article already on the row overrides the applied values.
            // A non-zero sconto_canvass replaces applied slot 1; otherwise a non-zero
            // Prezzo2_canvass replaces the applied price. These fields are not set in this method,
            // and a null IDCanvassArticolo also passes the != "" test.
            if (!(App.MyApplication.ValleNix) && myrec.sconto_canvass != 0 && myrec.IDCanvassArticolo != "")
            {
                myrec.ScontoP1Applicato = myrec.sconto_canvass;
            }
            else if (!(App.MyApplication.ValleNix) && myrec.Prezzo2_canvass != 0 && myrec.IDCanvassArticolo != "")
            {
                myrec.PrezzoApplicato = myrec.Prezzo2_canvass;
            }
            

            // The display strings start empty. Each non-zero discount is then shown with two
            // decimals, a space and " % " for "P" types; for example, 12.5 becomes "12.50  % ",
            // with the decimal separator following the current culture.
            myrec.ScontoVisualizza = "";
            myrec.ScontoVisualizza2 = "";
            myrec.ScontoVisualizza3 = "";
            myrec.ScontoVisualizza4 = "";
            myrec.ScontoVisualizza5 = "";
            myrec.ScontoVisualizza6 = "";
            myrec.ImponibileVisualizza = "";
            // A row with ordered, free or purse quantities shows the applied values, including any
            // canvass override above, and the filled-cart icon.
            if (myrec.QtaOrdinata > 0 || myrec.QtaOmaggio > 0 || myrec.Omaggiborsellino > 0)
            {
                myrec.PrezzoVisualizza = myrec.PrezzoApplicato;
                if (myrec.ScontoP1Applicato != 0)
                {
                    myrec.ScontoVisualizza = string.Format("{0:f2}", myrec.ScontoP1Applicato);
                    myrec.ScontoVisualizza = myrec.ScontoVisualizza + " ";
                    if (myrec.Tipo_Sconto1 == "P")
                        myrec.ScontoVisualizza = myrec.ScontoVisualizza + " % ";
                }
                if ((myrec.ScontoP2Applicato != 0))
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

                // In the filled-cart case the canvass discount is appended to the first discount
                // string. It gets a percent sign unless FlagTiposco is "E".
                if (myrec.sconto_canvass != 0 && !(App.MyApplication.ValleNix))
                {
                    myrec.ScontoVisualizza = myrec.ScontoVisualizza + string.Format("{0:f2}", myrec.sconto_canvass);
                    myrec.ScontoVisualizza = myrec.ScontoVisualizza + " ";
                    if (myrec.FlagTiposco != "E")
                        myrec.ScontoVisualizza = myrec.ScontoVisualizza + " % ";
                }
                myrec.Imagecarrello = "carriepilogo.png";
                // DesUVOrdinata is rebuilt from the row's own UVOrdinata: "C" gives DesCart and
                // anything else DesPezzo. This replaces the value set from the search row near the
                // top.
                myrec.DesUVOrdinata = myrec.UVOrdinata == "C" ? myrec.DesCart : myrec.DesPezzo;

            }
            else
            {
                // A row without quantities shows the empty-cart icon and resets PrezzoApplicato
                // from the active set, which replaces a canvass price applied above. The applied
                // discount slots are not reset here.
                myrec.Imagecarrello = "carrello_empty.png";
                if (myrec.AListinoSpeciale == 1)
                {
                    myrec.PrezzoVisualizza = myrec.PrezzoSpeciale;
                    myrec.PrezzoApplicato = myrec.PrezzoSpeciale;
                    if (myrec.ScontoP1Speciale != 0)
                    {
                        myrec.ScontoVisualizza = string.Format("{0:f2}", myrec.ScontoP1Speciale);
                        myrec.ScontoVisualizza = myrec.ScontoVisualizza + " ";
                        if (myrec.Tipo_Sconto1 == "P")
                            myrec.ScontoVisualizza = myrec.ScontoVisualizza + " % ";
                    }
                    if (myrec.ScontoP2Speciale != 0)
                    {
                        myrec.ScontoVisualizza2 = string.Format("{0:f2}", myrec.ScontoP2Speciale);
                        myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " ";
                        if (myrec.Tipo_Sconto2 == "P")
                            myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " % ";
                    }
                    if (myrec.ScontoP3Speciale != 0)
                    {
                        myrec.ScontoVisualizza3 = string.Format("{0:f2}", myrec.ScontoP3Speciale);
                        myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " ";
                        if (myrec.Tipo_Sconto3 == "P")
                            myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " % ";
                    }
                    if (myrec.ScontoP4Speciale != 0)
                    {
                        myrec.ScontoVisualizza4 = string.Format("{0:f2}", myrec.ScontoP4Speciale);
                        myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " ";
                        if (myrec.Tipo_Sconto4 == "P")
                            myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " % ";
                    }
                    // The canvass discount gets its own string, ScontoVisualizza5, with a percent
                    // sign unless FlagTiposco is "P". A canvass price replaces the shown and
                    // applied price only when there is no canvass discount.
                    if (myrec.sconto_canvass != 0 && !(App.MyApplication.ValleNix))
                    {
                        myrec.ScontoVisualizza5 = string.Format("{0:f2}", myrec.sconto_canvass);
                        myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " ";
                        if (myrec.FlagTiposco != "P")
                            myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " % ";
                    }
                    else if(myrec.Prezzo2_canvass != 0 && !(App.MyApplication.ValleNix))
                        {
                        myrec.PrezzoVisualizza = myrec.Prezzo2_canvass;
                        myrec.PrezzoApplicato = myrec.Prezzo2_canvass;
                    }
                }
                else
                {

                    // The reference set is shown the same way as the special set, with its own
                    // four discount slots and the same canvass handling.
                    myrec.PrezzoVisualizza = myrec.PrezzoRiferimento;
                    myrec.PrezzoApplicato = myrec.PrezzoRiferimento;
                    if (myrec.ScontoP1Riferimento != 0)
                    {
                        myrec.ScontoVisualizza = string.Format("{0:f2}", myrec.ScontoP1Riferimento);
                        myrec.ScontoVisualizza = myrec.ScontoVisualizza + " ";
                        if (myrec.Tipo_Sconto1 == "P")
                            myrec.ScontoVisualizza = myrec.ScontoVisualizza + " % ";
                    }
                    if (myrec.ScontoP2Riferimento != 0)
                    {
                        myrec.ScontoVisualizza2 = string.Format("{0:f2}", myrec.ScontoP2Riferimento);
                        myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " ";
                        if (myrec.Tipo_Sconto2 == "P")
                            myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " % ";
                    }
                    if (myrec.ScontoP3Riferimento != 0)
                    {
                        myrec.ScontoVisualizza3 = string.Format("{0:f2}", myrec.ScontoP3Riferimento);
                        myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " ";
                        if (myrec.Tipo_Sconto3 == "P")
                            myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " % ";
                    }
                    if (myrec.ScontoP4Riferimento != 0)
                    {
                        myrec.ScontoVisualizza4 = string.Format("{0:f2}", myrec.ScontoP4Riferimento);
                        myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " ";
                        if (myrec.Tipo_Sconto4 == "P")
                            myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " % ";
                    }
                    if (myrec.sconto_canvass != 0 && !(App.MyApplication.ValleNix))
                    {
                        myrec.ScontoVisualizza5 = string.Format("{0:f2}", myrec.sconto_canvass);
                        myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " ";
                        if (myrec.FlagTiposco != "P")
                            myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " % ";
                    }
                    else if (myrec.Prezzo2_canvass != 0 && !(App.MyApplication.ValleNix))
                    {
                        myrec.PrezzoVisualizza = myrec.Prezzo2_canvass;
                        myrec.PrezzoApplicato = myrec.Prezzo2_canvass;
                    }
                }
                // Only rows without quantities show the cash discount, and only when
                // ESCLUDI_SCONTOPAGAMENTO is off and the destination's ScontoCassa is positive. It
                // is written with ToString, without two-decimal formatting; for example, 2 shows
                // as "2 % ".
                if (!App.MyApplication.MyParametry.ESCLUDI_SCONTOPAGAMENTO)
                {
                    if (App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoCassa > 0)
                        myrec.ScontoVisualizza6 = App.MyApplication.MyOrder.MyCustomer.MyCustomerDestination.ScontoCassa.ToString() + " % ";
                }
            }
            // The quantity passed to the net-price routine is in base units. Ordering in "C"
            // multiplies by QxcC, so 3 with 12 per carton gives 36; other units pass QtaOrdinata
            // as it is.
            double d_qta_tot = myrec.QtaOrdinata;
            if (myrec.UVOrdinata == "C")
                d_qta_tot = d_qta_tot * myrec.QxcC;
            // PrNetto is computed last so that it sees the applied values set above, with
            // FlagTiposco as the canvass discount type and the base-unit quantity.
            myrec.PrNetto = FieldCustomer.App.MyApplication.f_PrNetto(myrec,
                   ref my_prezzo_netto, ref d_sconto_tot, ref my_omaggio_q, myrec.FlagTiposco, false, d_qta_tot);
            // The displayed taxable amount multiplies PrNetto by QtaOrdinata, not by the base-unit
            // quantity. For example, 3 cartons at a net 4.5 gives "13.50", and a row without
            // quantities gives 0 with two decimals.
            myrec.ImponibileVisualizza = string.Format("{0:f2}", myrec.QtaOrdinata * myrec.PrNetto);
            // With ATTIVAPREZZONETTO the slot discounts were folded into the price earlier. The
            // first discount string is blanked and the displayed price becomes f_tot_riga's
            // result, computed with the same accumulators after f_PrNetto has used them.
            if (App.MyApplication.MyParametry.ATTIVAPREZZONETTO)
            {
                myrec.ScontoVisualizza = "";
                myrec.PrezzoVisualizza = FieldCustomer.App.MyApplication.f_tot_riga(myrec,ref my_prezzo_netto, ref d_sconto_tot, ref my_omaggio_q, myrec.FlagTiposco);
            }
        }


    }
}
