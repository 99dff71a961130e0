/*
 * Checks whether the quantities a user entered for a canvass promotion meet its rules, then copies
 * those quantities, prices and discounts onto the order's article rows. The model holds two lists
 * of the same article type, one of sold rows and one of gift rows, plus the canvass header CVM and
 * the order's article list AllArt. The two Verifica_Canvass_Raggiunto variants read both lists and
 * report totals and a message through ref parameters. They return whether the canvass is
 * satisfied. Registra_Canvass first calls Cancella_Articoli_Canvass to reset every matching row,
 * then writes the new values and refreshes each row through the order object. The Setting_ methods
 * fill the display and net-price fields of a single article.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FieldCustomer.Models;
using FieldCustomer.General;
using SQLite;

namespace FieldCustomer.ViewModels
{
    /// <summary>
    /// Preserve(AllMembers = true) tells the Xamarin linker to keep every member of this class.
    /// </summary>
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class CanvassModel : BaseViewModelList
    {
        /// <summary>
        /// Sold rows of the canvass. A row with an empty Codice is a group row: its QtaMinCanvass
        /// and CodPromo set a shared minimum for the coded rows that follow it.
        /// </summary>
        private List<TableArticoli> canvassVItems ;
        /// <summary>
        /// Gift rows. Their QtaOmaggio is checked against QtaMinCanvass times the multiplier, and
        /// an empty-Codice row here carries a cap on the gifts.
        /// </summary>
        private List<TableArticoli> canvassOItems;
        /// <summary>
        /// Article rows of the current order. Canvass rows are matched to it by Codice, and every
        /// match is updated.
        /// </summary>
        List<TableArticoli> AllArt;
        /// <summary>
        /// Canvass header: Soglia is the total-quantity threshold, Tiposconto selects the discount
        /// rules, and ID with PROGRESSIVO identify the canvass on order rows.
        /// </summary>
        CANVASSM CVM;
        /// <summary>
        /// Stores the caller's list references, not copies, so changes made to gift rows (see the
        /// Prinorio branch) are visible to the caller.
        /// </summary>
        public CanvassModel(List<TableArticoli> listcanvassV,List<TableArticoli> listcanvassO, CANVASSM _cvm, List<TableArticoli> _allart)
        {
            canvassVItems =listcanvassV ;
            canvassOItems=listcanvassO;
            CVM = _cvm;
            AllArt = _allart;
        }

        /// <summary>
        /// Converts a quantity from the sales unit umven to the standard unit umst, using qxcC as
        /// the count per "C" unit. Example: qta 3, umst "U", umven "C", qxcC 12 gives 36; qta 24,
        /// umst "C", umven "U", qxcC 12 gives 2. Any other pair of differing units returns qta
        /// unchanged.
        /// </summary>
        static double F_qta_in_standard(double qta, string umst, string umven, int qxcC)
        {
            if (umst == umven)
            {
                return qta;
            }

            // A zero count is treated as 1, so the division below never divides by zero.
            if (qxcC == 0)
                qxcC = 1;

            if (umst != umven)
            {
                if (umst == "U")
                {
                    if (umven == "C")
                    {
                        qta = qta * qxcC;
                    }
                }
                else if (umven == "U")
                {
                    qta = qta / qxcC;
                }
            }

            return qta;
        }
        /// <summary>
        /// Returns whether the canvass is satisfied and fills the ref outputs: iqta is the total
        /// sold quantity, iqtaoma the total gift quantity, superatioma is set when gifts exceed
        /// what is allowed, smes holds the message of the last failed check, and sqtamancante the
        /// allowed gift total as text. sFisse selects the mode "N", "S" or "F". The multiplier
        /// iMolt, the number of times the threshold is reached, ties the sold check to the gift
        /// check. Checks only clear f_return unless noted.
        /// </summary>
        public bool Verifica_Canvass_Raggiunto(ref double iqta, ref double iqtaoma, ref bool superatioma, string sFisse, ref string smes, ref string sqtamancante)
        {
            iqta = 0; iqtaoma = 0;
            bool f_return = true;
            double sQtaMin = 0;
            bool QtaMaxMinZero = false;
            int iMolt = 0;
            superatioma = false;
            smes = "";
            int iQtaMax = 1;
            bool canvassMinimi = false;
            int qtaOmaggioConMinimi = 0;
            int qtaOmaggioSenzaMinimi = 0;
            bool flagCanvassOmaggioSenzaMinimi = false;
            string tipocanvassOmaggioSenzaMinimi = "";
            double iMax = 0;
            double minimoOmaggioNome = 0;
            sqtamancante = "";
            string promoCanvassOmaggiNome="";

            flagCanvassOmaggioSenzaMinimi = false;
            tipocanvassOmaggioSenzaMinimi = "";
            // Kept for the exact-total check under the Raltadex option.
            minimoOmaggioNome = CVM.Soglia;
            double golden_unit_ven = 1;
            double iqtatuttiAMinimi = 0;
            double golden_qta_ord = 0;
            // First pass over sold rows: totals the quantity in standard units, fails on any coded
            // row below its own minimum, and records the group minimum.
            foreach (var itc in canvassVItems)
            {
                // canvassMinimi records that at least one coded sold row has its own minimum; it
                // later decides how iMolt is capped.
                if (itc.QtaMinCanvass > 0 && itc.Codice != "")
                {
                    canvassMinimi = true;
                }
                golden_unit_ven = 1;
                golden_qta_ord = itc.QtaOrdinata;
                golden_qta_ord = F_qta_in_standard(itc.QtaOrdinata, itc.UnitaDefault, itc.UVOrdinata,(int) itc.QxcC);
                // A coded row below its minimum fails. In mode "N" a row left at zero is skipped,
                // so only rows actually ordered must reach their minimum; in the other modes an
                // empty row also fails.
                if (golden_qta_ord * golden_unit_ven < itc.QtaMinCanvass && itc.QtaMinCanvass > 0 && itc.Codice != ""
                    && (itc.QtaOrdinata > 0 || (itc.QtaOrdinata == 0 && sFisse != "N")))
                {
                    f_return = false;
                }
                else if (itc.QtaMinCanvass > 0 && itc.Codice != "")
                {
                    // iMolt is how many whole times this row reaches its minimum, e.g. 7 ordered
                    // with minimum 3 gives 2. It is overwritten for each such row, so the value
                    // from the last passing row is kept.
                    iMolt = System.Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(golden_qta_ord / itc.QtaMinCanvass)));
                }

                // The total counts every row, group rows included.
                iqta = iqta + (golden_qta_ord * golden_unit_ven);
                // A row with an empty Codice and a minimum is the group row: its minimum becomes
                // sQtaMin and its CodPromo names the group.
                if (itc.Codice == "" && itc.QtaMinCanvass > 0)
                {
                    sQtaMin = itc.QtaMinCanvass;
                    promoCanvassOmaggiNome = itc.CodPromo;
                }
                // Ordered coded rows with the group's CodPromo add to the group total.
                // promoCanvassOmaggiNome is set only when the group row is reached, so only rows
                // after it in the list count.
                if (itc.Codice != "" && itc.CodPromo != "" && itc.CodPromo == promoCanvassOmaggiNome && itc.QtaOrdinata > 0)
                {
                    iqtatuttiAMinimi = iqtatuttiAMinimi + golden_qta_ord;
                }

            }

            // With the Raltadex option in mode "F", a nonzero total must equal Soglia exactly.
            if( (App.MyApplication.Raltadex && sFisse=="F" ) && iqta > 0 && (minimoOmaggioNome!=iqta))
            {
                f_return = false;
            }

            // Ordering nothing fails when the canvass has a threshold.
            if (iqta == 0 && CVM.Soglia > 0)
            {
                f_return = false;
            }
            iMax = CVM.Soglia;
            // With a group minimum, f_return is replaced by iqta >= sQtaMin, so earlier failures
            // from per-row minimums and from the two checks above no longer count.
            if (sQtaMin > 0)
            {
                f_return = (iqta >= sQtaMin);
                if (f_return && sFisse == "S")
                {
                    // Mode "S": iMolt = trunc(iqta / sQtaMin), e.g. 13 / 6 gives 2. For Tiposconto
                    // "K", Convert.ToInt32 on a double rounds to nearest with ties to even, so 25
                    // / 10 gives 2 and 35 / 10 gives 4.
                    iMolt = Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(iqta / sQtaMin)));
                    if (CVM.Tiposconto == "K" && CVM.Soglia > 0)
                        iMolt = Convert.ToInt32(iqta / CVM.Soglia);
                    // The group rows must total exactly sQtaMin times iMolt, and the whole total
                    // must equal Soglia times iMolt. For example, sQtaMin 6 and iMolt 2 need 12 on
                    // the group rows.
                    if (iqtatuttiAMinimi != sQtaMin * iMolt && promoCanvassOmaggiNome != "")
                        f_return = false;
                    if (promoCanvassOmaggiNome != "" && iqta != CVM.Soglia * iMolt)
                        f_return = false;
                }
                else if (f_return && sFisse == "F")
                {
                    // Mode "F": iMolt counts the times sQtaMin is reached beyond the first, e.g.
                    // 18 with sQtaMin 6 gives 2.
                    iMolt = Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal((iqta - sQtaMin)/ sQtaMin)));
                }                    
            }
            if (f_return)
            {
                // In mode "F" the total must be an exact multiple of Soglia: 30 over 10 passes,
                // while 25 over 10 fails because 2.5 differs from its truncation 2. In the other
                // modes the total only has to reach Soglia.
                if (CVM.Soglia > 0 && sFisse=="F")
                {
                    f_return = (Convert.ToDecimal(Math.Truncate(Convert.ToDecimal(iqta) / Convert.ToDecimal(CVM.Soglia))) == Convert.ToDecimal(iqta / CVM.Soglia));
                }
                else if (iqta < CVM.Soglia)
                    f_return = false;
            }

            // Without a group minimum, iMolt is tied to Soglia. When sold rows have their own
            // minimums it is capped at trunc(iqta / Soglia); when they have none, outside mode
            // "N", it is set to that value. Example: iqta 35 with Soglia 10 gives 3.
            if (!flagCanvassOmaggioSenzaMinimi && CVM.Soglia > 0 && sQtaMin == 0)
            {
                if (iMolt > Math.Truncate(System.Convert.ToDecimal(iqta / CVM.Soglia)) && canvassMinimi)
                    iMolt = System.Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(iqta / CVM.Soglia)));
                if (sFisse != "N" && !canvassMinimi)
                    iMolt = System.Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(iqta / CVM.Soglia)));
            }
            iMax = 0;

            if (flagCanvassOmaggioSenzaMinimi && tipocanvassOmaggioSenzaMinimi == "T")
            {
                f_return = true;
            }

            // A passing canvass allows gifts at least once.
            if (f_return && iMolt == 0)
                iMolt = 1;

            if (!f_return)
                smes = "Quantità minime non raggiunte";

            // On success canvassMinimi is cleared so the gift loop recomputes it from gift rows
            // alone; on failure it keeps the value from the sold rows.
            if (f_return)
                canvassMinimi = false;

            // With exactly one gift row and the Prinorio option, the gift quantity is filled in as
            // iMolt times its minimum. This changes the shared row.
            if (System.Linq.Enumerable.Count(canvassOItems) == 1 && App.MyApplication.Prinorio && tipocanvassOmaggioSenzaMinimi != "T")
            {
                foreach (var itc in canvassOItems)
                {
                    if (itc.QtaMinCanvass > 0)
                        itc.QtaOmaggio = iMolt * itc.QtaMinCanvass;
                }
            }

            // Second pass over gift rows: totals gifts in standard units, splits them into rows
            // with and without a minimum, and flags any coded row above its minimum times iMolt.
            foreach (var itc in canvassOItems)
            {
                golden_qta_ord = F_qta_in_standard(itc.QtaOmaggio, itc.UnitaDefault, itc.UVOrdinata, (int)itc.QxcC);
                if (itc.QtaMinCanvass > 0 && itc.Codice != "")
                {
                    canvassMinimi = true;
                    // Convert.ToInt32 rounds the converted quantity to the nearest whole number.
                    qtaOmaggioConMinimi = qtaOmaggioConMinimi + System.Convert.ToInt32(golden_qta_ord);
                }

                if (itc.Codice != "")
                {
                    // iQtaMax takes the QtaMaxCanvass of each coded gift row in turn, so the last
                    // one is kept.
                    iQtaMax = System.Convert.ToInt32(itc.QtaMaxCanvass);
                    if (itc.QtaMinCanvass == 0)
                    {
                        QtaMaxMinZero = true;
                        qtaOmaggioSenzaMinimi = qtaOmaggioSenzaMinimi + System.Convert.ToInt32(golden_qta_ord);
                    }
                }

                // Example: minimum 2 and iMolt 3 allow 6, so giving 7 sets superatioma.
                if (golden_qta_ord > itc.QtaMinCanvass * iMolt && itc.QtaMinCanvass > 0 && itc.Codice != "")
                {
                    superatioma = true;
                    smes = "Superate quatità in omaggio";
                }

                iqtaoma = iqtaoma + golden_qta_ord;

                if (golden_qta_ord > itc.QtaMinCanvass * iMolt && itc.QtaMinCanvass > 0 && itc.Codice != "")
                {
                    superatioma = true;
                }

                // A gift row with an empty Codice and a minimum sets iMax, a cap per multiple on
                // gifts from rows that have a minimum.
                if (itc.QtaMinCanvass > 0 && itc.Codice == "")
                {
                    iMax = itc.QtaMinCanvass;
                }
            }

            if (iQtaMax == 0)
                iQtaMax = 1;

            // With a gift cap, gifts excluding rows without a minimum must not pass iMax times
            // iMolt. This assignment can also reset superatioma to false.
            if (iMax > 0 && f_return)
            {
                superatioma = (iqtaoma - qtaOmaggioSenzaMinimi) > (iMax * iMolt);
            }

            // Without a cap or any gift minimums, the whole gift total must not pass iMolt times
            // iQtaMax, e.g. 2 × 5 = 10.
            if (iMax == 0 && f_return && !canvassMinimi)
            {
                superatioma = iqtaoma > (iMolt * iQtaMax);
            }
            


            // Excess gifts fail. When the excess is found only by the two totals above, smes is
            // not set here.
            if (superatioma)
            { f_return = false; }


            // Allowed gift total, reported as text. With no gift rows it is 0, and the "###"
            // format turns 0 into an empty string; iMolt 2 with iQtaMax 6 gives "12".
            iMax = iMolt * iQtaMax;
            if (System.Linq.Enumerable.Count(canvassOItems) == 0)
                iMax = 0;

            sqtamancante = iMax.ToString("###");

            // In modes "S" and "F", each coded gift row with a minimum must reach its minimum
            // times iMolt. The first short row stops the loop.
            if (f_return && sFisse != "N" && !flagCanvassOmaggioSenzaMinimi)
            {
                foreach (var itc in canvassOItems)
                {
                    golden_qta_ord = F_qta_in_standard(itc.QtaOmaggio, itc.UnitaDefault, itc.UVOrdinata, (int)itc.QxcC);

                    if ((golden_qta_ord < itc.QtaMinCanvass * iMolt) && itc.QtaMinCanvass > 0 && itc.Codice != "")
                    {
                        smes = "Verificare le quantità fisse previste";
                        f_return = false;

                        break;
                    }
                }
            }
            // Outside mode "F", such rows must equal their minimum times iMolt exactly. Mode "S"
            // therefore needs both checks, and mode "N" needs only this one.
            if (f_return && sFisse != "F")
            {
                foreach (var itc in canvassOItems)
                {
                    golden_qta_ord = F_qta_in_standard(itc.QtaOmaggio, itc.UnitaDefault, itc.UVOrdinata, (int)itc.QxcC);

                    if (golden_qta_ord != (itc.QtaMinCanvass * iMolt) && itc.QtaMinCanvass > 0 && itc.Codice != "")
                    {
                        smes = "Verificare le quantità fisse previste";
                        f_return = false;
                        break;
                    }
                }
            }

            if (f_return)
            {
                // When no gift row has its own minimum, the gift total must equal iMolt times
                // iQtaMax exactly.
                if (sFisse == "F" || sFisse == "S")
                {
                    if (!canvassMinimi && System.Linq.Enumerable.Count(canvassOItems) > 0 && iqtaoma != (iMolt * iQtaMax))
                    {
                        smes = "Verificare le quantità omaggio";
                        f_return = false;
                    }
                }
            }

            // In mode "F" with both kinds of gift rows, the rows without a minimum must make up
            // the rest. For example, iMolt 2, iQtaMax 10 and 8 on rows with minimums require 12 on
            // the others.
            if (f_return && (sFisse == "F") && canvassMinimi && System.Linq.Enumerable.Count(canvassOItems) > 0
                && (qtaOmaggioSenzaMinimi != (((iMolt*iQtaMax) - qtaOmaggioConMinimi)) && QtaMaxMinZero))
            {
                smes = "Verificare le quantità omaggio";
                f_return = false;
            }

            // With the TALRIRO option all earlier results are dropped and sqtamancante is emptied.
            // The method passes unless a coded gift row with a gift gives more than its
            // QtaMaxCanvass. smes and superatioma from earlier checks are left as they were.
            if (App.MyApplication.TALRIRO)
            {
                f_return = true;
                sqtamancante = "";
                foreach (var itc in System.Linq.Enumerable.Where(canvassOItems, ee => ee.QtaOmaggio > 0))
                {
                    golden_qta_ord = F_qta_in_standard(itc.QtaOmaggio, itc.UnitaDefault, itc.UVOrdinata, (int)itc.QxcC);
                    if(golden_qta_ord > itc.QtaMaxCanvass && itc.Codice != "")
                    {
                        smes = "Quantità omaggiata superiore al residuo";
                        f_return = false;
                        break;
                    }
                }
            }

            return f_return;
        }

        /// <summary>
        /// Follows the same steps as Verifica_Canvass_Raggiunto, with these differences. Sold
        /// quantities are compared with the minimum without unit conversion. The group minimum and
        /// the gift minimums come from qtaminima_canvass. The Prinorio fill uses QtaMaxCanvass. The
        /// fixed-quantity check in modes "S" and "F" reads the sold rows. The gift-total check
        /// fails only on an excess. There is no TALRIRO step.
        /// </summary>
        public bool Verifica_Canvass_Raggiunto2(ref double iqta, ref double iqtaoma, ref bool superatioma, string sFisse, ref string smes, ref string sqtamancante)
        {
            iqta = 0; iqtaoma = 0;
            bool f_return = true;
            double sQtaMin = 0;
            bool QtaMaxMinZero = false;
            int iMolt = 0;
            superatioma = false;
            smes = "";
            int iQtaMax = 1;
            bool canvassMinimi = false;
            int qtaOmaggioConMinimi = 0;
            int qtaOmaggioSenzaMinimi = 0;
            bool flagCanvassOmaggioSenzaMinimi = false;
            string tipocanvassOmaggioSenzaMinimi = "";
            double iMax = 0;
            double minimoOmaggioNome = 0;
            sqtamancante = "";
            string promoCanvassOmaggiNome = "";

            flagCanvassOmaggioSenzaMinimi = false;
            tipocanvassOmaggioSenzaMinimi = "";
            minimoOmaggioNome = CVM.Soglia;
            double golden_unit_ven = 1;
            double iqtatuttiAMinimi = 0;
            double golden_qta_ord = 0;
            foreach (var itc in canvassVItems)
            {
                if (itc.QtaMinCanvass > 0 && itc.Codice != "")
                {
                    canvassMinimi = true;
                }
                golden_unit_ven = 1;
                golden_qta_ord = itc.QtaOrdinata;
                if (itc.QtaOrdinata * golden_unit_ven < itc.QtaMinCanvass && itc.QtaMinCanvass > 0 && itc.Codice != ""
                    && (itc.QtaOrdinata > 0 || (itc.QtaOrdinata == 0 && sFisse != "N")))
                {
                    f_return = false;
                }
                else if (itc.QtaMinCanvass > 0 && itc.Codice != "")
                {
                    iMolt = System.Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(golden_qta_ord / itc.QtaMinCanvass)));
                }

                iqta = iqta + (golden_qta_ord * golden_unit_ven);
                if (itc.Codice == "" && itc.qtaminima_canvass > 0)
                {
                    sQtaMin = itc.qtaminima_canvass;
                    promoCanvassOmaggiNome = itc.CodPromo;
                }
                // A coded row joins the group total when it has its own QtaMinCanvass, even if
                // nothing is ordered on it (it then adds 0).
                if (itc.Codice != "" && itc.CodPromo != "" && itc.CodPromo == promoCanvassOmaggiNome && itc.QtaMinCanvass > 0)
                {
                    iqtatuttiAMinimi = iqtatuttiAMinimi + golden_qta_ord;
                }

            }

            if ((App.MyApplication.Raltadex && sFisse == "F") && iqta > 0 && (minimoOmaggioNome != iqta))
            {
                f_return = false;
            }

            if (iqta == 0 && CVM.Soglia > 0)
            {
                f_return = false;
            }
            iMax = CVM.Soglia;
            if (sQtaMin > 0)
            {
                f_return = (iqta >= sQtaMin);
                if (f_return && sFisse == "S")
                {
                    iMolt = Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(iqta / sQtaMin)));
                    if (CVM.Tiposconto == "K" && CVM.Soglia > 0)
                        iMolt = Convert.ToInt32(iqta / CVM.Soglia);
                    if (iqtatuttiAMinimi != sQtaMin * iMolt && promoCanvassOmaggiNome != "")
                        f_return = false;
                    if (promoCanvassOmaggiNome != "" && iqta != CVM.Soglia * iMolt)
                        f_return = false;
                }
                else if (f_return && sFisse == "F")
                {
                    iMolt = Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal((iqta - sQtaMin) / sQtaMin)));
                }
            }
            if (f_return)
            {
                if (CVM.Soglia > 0 && sFisse == "F")
                {
                    // In mode "F" the total must be a whole multiple of Soglia, as in the first
                    // variant.
                    f_return = (Math.Truncate(Convert.ToDecimal(iqta / CVM.Soglia)) == Convert.ToDecimal(iqta / CVM.Soglia));
                }
                else if (iqta < CVM.Soglia)
                    f_return = false;
            }

            if (!flagCanvassOmaggioSenzaMinimi && CVM.Soglia > 0 && sQtaMin == 0)
            {
                if (iMolt > Math.Truncate(System.Convert.ToDecimal(iqta / CVM.Soglia)) && canvassMinimi)
                    iMolt = System.Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(iqta / CVM.Soglia)));
                if (sFisse != "N" && !canvassMinimi)
                    iMolt = System.Convert.ToInt32(Math.Truncate(System.Convert.ToDecimal(iqta / CVM.Soglia)));
            }
            iMax = 0;

            if (flagCanvassOmaggioSenzaMinimi && tipocanvassOmaggioSenzaMinimi == "T")
            {
                f_return = true;
            }

            if (f_return && iMolt == 0)
                iMolt = 1;

            if (!f_return)
                smes = "Quantità minime non raggiunte";

            if (f_return)
                canvassMinimi = false;

            if (System.Linq.Enumerable.Count(canvassOItems) == 1 && App.MyApplication.Prinorio && tipocanvassOmaggioSenzaMinimi != "T")
            {
                foreach (var itc in canvassOItems)
                {
                    // The single gift row gets iMolt times its QtaMaxCanvass.
                    if (itc.QtaMaxCanvass > 0)
                        itc.QtaOmaggio = iMolt * itc.QtaMaxCanvass;
                }
            }

            foreach (var itc in canvassOItems)
            {
                golden_qta_ord = F_qta_in_standard(itc.QtaOmaggio, itc.UnitaDefault, itc.UVOrdinata, (int)itc.QxcC);
                if (itc.qtaminima_canvass > 0 && itc.Codice != "")
                {
                    canvassMinimi = true;
                    qtaOmaggioConMinimi = qtaOmaggioConMinimi + System.Convert.ToInt32(golden_qta_ord);
                }

                if (itc.Codice != "")
                {
                    // iQtaMax here comes from qtaminima_canvass of the last coded gift row; a zero
                    // becomes 1 below.
                    iQtaMax = System.Convert.ToInt32(itc.qtaminima_canvass);
                    if (itc.qtaminima_canvass == 0)
                    {
                        QtaMaxMinZero = true;
                        qtaOmaggioSenzaMinimi = qtaOmaggioSenzaMinimi + System.Convert.ToInt32(golden_qta_ord);
                    }
                }

                if (golden_qta_ord > itc.qtaminima_canvass * iMolt && itc.qtaminima_canvass > 0 && itc.Codice != "")
                {
                    superatioma = true;
                    smes = "Superate quatità in omaggio";
                }

                iqtaoma = iqtaoma + golden_qta_ord;

                if (golden_qta_ord > itc.qtaminima_canvass * iMolt && itc.qtaminima_canvass > 0 && itc.Codice != "")
                {
                    superatioma = true;

                }

                // The gift cap still reads QtaMinCanvass of the empty-Codice row, while the
                // per-row checks use qtaminima_canvass.
                if (itc.QtaMinCanvass > 0 && itc.Codice == "")
                {
                    iMax = itc.QtaMinCanvass;
                }
            }

            if (iQtaMax == 0)
                iQtaMax = 1;

            if (iMax > 0 && f_return)
            {
                superatioma = (iqtaoma - qtaOmaggioSenzaMinimi) > (iMax * iMolt);
            }

            if (iMax == 0 && f_return && !canvassMinimi)
            {
                superatioma = iqtaoma > (iMolt * iQtaMax);
            }

            if (superatioma)
            { f_return = false; }


            iMax = iMolt * iQtaMax;
            if (System.Linq.Enumerable.Count(canvassOItems) == 0)
                iMax = 0;

            sqtamancante = iMax.ToString("###");

            if (f_return && sFisse != "N" && !flagCanvassOmaggioSenzaMinimi)
            {
                // Checks sold rows, converted to standard units, against their minimum times
                // iMolt.
                foreach (var itc in canvassVItems)
                {
                    golden_qta_ord = F_qta_in_standard(itc.QtaOrdinata, itc.UnitaDefault, itc.UVOrdinata, (int)itc.QxcC);

                    if ((golden_qta_ord < itc.QtaMinCanvass * iMolt) && itc.QtaMinCanvass > 0 && itc.Codice != "")
                    {
                        smes = "Verificare le quantità fisse previste";
                        f_return = false;

                        break;
                    }
                }
            }
            if (f_return && sFisse != "F")
            {
                foreach (var itc in canvassOItems)
                {
                    golden_qta_ord = F_qta_in_standard(itc.QtaOmaggio, itc.UnitaDefault, itc.UVOrdinata, (int)itc.QxcC);

                    if (golden_qta_ord != (itc.qtaminima_canvass * iMolt) && itc.qtaminima_canvass > 0 && itc.Codice != "")
                    {
                        smes = "Verificare le quantità fisse previste";
                        f_return = false;
                        break;
                    }
                }
            }

            if (f_return)
            {
                if (sFisse == "F" || sFisse == "S")
                {
                    // Only an excess fails here; fewer gifts than iMolt times iQtaMax are
                    // accepted.
                    if (!canvassMinimi && canvassOItems.Count > 0 && iqtaoma > (iMolt * iQtaMax))
                    {
                        smes = "Verificare le quantità omaggio";
                        f_return = false;
                    }
                }
            }

            if (f_return && (sFisse == "F") && canvassMinimi && canvassOItems.Count > 0
                && (qtaOmaggioSenzaMinimi != (((iMolt * iQtaMax) - qtaOmaggioConMinimi)) && QtaMaxMinZero))
            {
                smes = "Verificare le quantità omaggio";
                f_return = false;
            }

            return f_return;
        }


        /// <summary>
        /// The setters raise change notifications. The check and save methods read the same fields,
        /// so assigning a new list changes what they use.
        /// </summary>
        public List<TableArticoli> CanvassVItems
        {
            get { return canvassVItems; }
            set
            {
                canvassVItems = value;
                NotifyPropertyChanged("CanvassVItems");
            }
        }
        public List<TableArticoli> CanvassOItems
        {
            get { return canvassOItems; }
            set
            {
                canvassOItems = value;
                NotifyPropertyChanged("CanvassOItems");
            }
        }

        /// <summary>
        /// Calls the database helper with the canvass ID and PROGRESSIVO, then resets every order
        /// row that matches a sold or gift row by Codice.
        /// </summary>
        public void Cancella_Articoli_Canvass()
        {
            App.myDB.pulisci_righe_Ordini_Canvass(CVM.ID, CVM.PROGRESSIVO);
            foreach (var itcV in canvassVItems)
            {

                List<TableArticoli> listc;
                listc = AllArt.Where(ee => ee.Codice == itcV.Codice).ToList();
                foreach (var rec in listc)
                {
                    rec.QtaOrdinata = 0;
                    rec.QtaOmaggio = 0;
                    rec.IDCanvass_ordine = "";
                    rec.ProgCanvass_ordine = "";
                    // Prices and the first four discounts return to the special list when
                    // AListinoSpeciale is 1, otherwise to the reference list. The fifth discount,
                    // which holds the canvass discount, is zeroed.
                    if (rec.AListinoSpeciale == 1)
                    {
                        rec.PrezzoApplicato = rec.PrezzoSpeciale;
                        rec.ScontoP1Applicato = rec.ScontoP1Speciale;
                        rec.ScontoP2Applicato = rec.ScontoP2Speciale;
                        rec.ScontoP3Applicato = rec.ScontoP3Speciale;
                        rec.ScontoP4Applicato = rec.ScontoP4Speciale;
                        rec.ScontoP5Applicato = 0;
                    }
                    else
                    {
                        rec.PrezzoApplicato = rec.PrezzoRiferimento;
                        rec.ScontoP1Applicato = rec.ScontoP1Riferimento;
                        rec.ScontoP2Applicato = rec.ScontoP2Riferimento;
                        rec.ScontoP3Applicato = rec.ScontoP3Riferimento;
                        rec.ScontoP4Applicato = rec.ScontoP4Riferimento;
                        rec.ScontoP5Applicato = 0;
                    }

                    rec.Imagecarrello = "carrello_vuoto.png";
                    // Each changed row is passed to the order's Refresh_Row_temp.
                    App.MyApplication.MyOrder.Refresh_Row_temp(rec);
                }

            }

            foreach (var itcV in canvassOItems)
            {

                List<TableArticoli> listc;
                listc = AllArt.Where(ee => ee.Codice == itcV.Codice).ToList();
                foreach (var rec in listc)
                {
                    // Gift rows lose only their gift quantity and canvass link; ordered quantity
                    // and prices are kept. For that reason the empty-cart image is set only when
                    // nothing is ordered.
                    rec.QtaOmaggio = 0;
                    rec.IDCanvass_ordine = "";
                    rec.ProgCanvass_ordine = "";

                    if (rec.QtaOrdinata == 0)
                        rec.Imagecarrello = "carrello_vuoto.png";

                    App.MyApplication.MyOrder.Refresh_Row_temp(rec);

                }
            }
        }

        /// <summary>
        /// Saves the canvass onto the order. It clears the current article, then resets every row
        /// matching the canvass lists so that rows now at zero lose their earlier canvass values.
        /// It then writes sold rows before gift rows.
        /// </summary>
        public async void Registra_Canvass()
        {
            App.MyApplication.MyOrder.Current_art = null;

            Cancella_Articoli_Canvass();

            // Only sold rows with a quantity are written.
            foreach (var itcV in System.Linq.Enumerable.Where(canvassVItems, ee => ee.QtaOrdinata > 0))
            {
                List<TableArticoli> listc;
                listc = AllArt.Where(ee => ee.Codice == itcV.Codice).ToList();
                foreach (var rec in listc)
                {
                    rec.QtaOrdinata = itcV.QtaOrdinata;
                    
                    
                    rec.IDCanvass = CVM.ID;
                    rec.IDCanvassArticolo = CVM.ID;
                    rec.IDCanvass_ordine = CVM.ID;
                    rec.ProgCanvass_ordine = CVM.PROGRESSIVO;                    
                    // Prezzo2_canvass, when positive, replaces the row's applied price.
                    if (itcV.Prezzo2_canvass > 0)
                    {
                        rec.PrezzoApplicato = itcV.Prezzo2_canvass;
                    }
                    else
                        rec.PrezzoApplicato = itcV.PrezzoApplicato;

                    rec.ScontoP1Applicato = itcV.ScontoP1Applicato;
                    rec.ScontoP2Applicato = itcV.ScontoP2Applicato;
                    rec.ScontoP3Applicato = itcV.ScontoP3Applicato;
                    rec.ScontoP4Applicato = itcV.ScontoP4Applicato;
                    // The fifth discount slot carries sconto_canvass.
                    rec.ScontoP5Applicato = itcV.sconto_canvass;


                    rec.Imagecarrello = "carriepilogo.png";
                    App.MyApplication.MyOrder.Refresh_Row_temp(rec);
                }

            }

            // Gift rows with a quantity are written after the sold rows.
            foreach (var itcV in System.Linq.Enumerable.Where(canvassOItems, ee => ee.QtaOmaggio > 0 ))
            {

                List<TableArticoli> listc;
                listc = AllArt.Where(ee => ee.Codice == itcV.Codice).ToList();
                foreach (var rec in listc)
                {
                    {
                        rec.QtaOmaggio = itcV.QtaOmaggio;
                        rec.IDCanvass_ordine = CVM.ID;
                        rec.ProgCanvass_ordine = CVM.PROGRESSIVO;
                        rec.Imagecarrello = "carriepilogo.png";


                        // The price is filled only when the row has none, so a row already priced,
                        // e.g. by the sold loop, keeps that price. Its discounts are still
                        // overwritten below by the gift row's values.
                        if (rec.PrezzoApplicato == 0)
                            rec.PrezzoApplicato = itcV.PrezzoApplicato;

                        rec.ScontoP1Applicato = itcV.ScontoP1Applicato;
                        rec.ScontoP2Applicato = itcV.ScontoP2Applicato;
                        rec.ScontoP3Applicato = itcV.ScontoP3Applicato;
                        rec.ScontoP4Applicato = itcV.ScontoP4Applicato;
                        rec.ScontoP5Applicato = itcV.sconto_canvass;

                        App.MyApplication.MyOrder.Refresh_Row_temp(rec);
                    } 
                    
                }
            }
        }

        
        /// <summary>
        /// Fills the display fields of one row: discount texts, unit description, net price and
        /// line amount.
        /// </summary>
        public void Setting_PrezziVisualizza(TableArticoli myrec)
        {
            myrec.PrezzoVisualizza = myrec.PrezzoApplicato;
            // Each nonzero discount is shown with two decimals in the current culture and a
            // trailing space, followed by " % " when its type is "P". A zero discount leaves the
            // existing text unchanged.
            if (myrec.ScontoP1Applicato != 0)
            {
                myrec.ScontoVisualizza = string.Format("{0:f2}", myrec.ScontoP1Applicato);
                myrec.ScontoVisualizza = myrec.ScontoVisualizza + " ";
                if (myrec.Tipo_Sconto1 == "P")
                {
                    myrec.ScontoVisualizza = myrec.ScontoVisualizza + " % ";
                }


            }

            if (myrec.ScontoP2Applicato != 0)
            {
                myrec.ScontoVisualizza2 = string.Format("{0:f2}", myrec.ScontoP2Applicato);
                myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " ";
                if (myrec.Tipo_Sconto2 == "P")
                {
                    myrec.ScontoVisualizza2 = myrec.ScontoVisualizza2 + " % ";
                }


            }


            if (myrec.ScontoP3Applicato != 0)
            {
                myrec.ScontoVisualizza3 = string.Format("{0:f2}", myrec.ScontoP3Applicato);
                myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " ";
                if (myrec.Tipo_Sconto3 == "P")
                {
                    myrec.ScontoVisualizza3 = myrec.ScontoVisualizza3 + " % ";
                }


            }

            if (myrec.ScontoP4Applicato != 0)
            {
                myrec.ScontoVisualizza4 = string.Format("{0:f2}", myrec.ScontoP4Applicato);
                myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " ";
                if (myrec.Tipo_Sconto4 == "P")
                {
                    myrec.ScontoVisualizza4 = myrec.ScontoVisualizza4 + " % ";
                }


            }

            if (myrec.ScontoP5Applicato != 0)
            {
                myrec.ScontoVisualizza5 = string.Format("{0:f2}", myrec.ScontoP5Applicato);
                myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " ";
                // For the fifth discount, the percent sign is added when FlagTiposco is not "P".
                if (myrec.FlagTiposco != "P")
                {

                    myrec.ScontoVisualizza5 = myrec.ScontoVisualizza5 + " % ";
                }

            }

            myrec.DesUVOrdinata = myrec.UVOrdinata == "C" ? myrec.DesCart : myrec.DesPezzo;

            // ipeso is the quantity in pieces. For "C" it is multiplied by QxcC, e.g. 3 × 12 = 36,
            // and it is passed to f_PrNetto together with FlagTiposco.
            double ipeso = myrec.QtaOrdinata;
            if (myrec.UVOrdinata == "C")
            {
                ipeso = ipeso * myrec.QxcC;
            }

            double iPrzlordo = 0;
            double iPrezzolordoListino = 0;
            double iSc4c = 0;
            myrec.PrNetto = App.MyApplication.f_PrNetto(myrec, ref iPrzlordo, ref iPrezzolordoListino, ref iSc4c, myrec.FlagTiposco, false, ipeso);

            // The line amount uses QtaOrdinata in the ordering unit, not ipeso.
            myrec.ImponibileVisualizza = string.Format("{0:f2}", myrec.QtaOrdinata * myrec.PrNetto);


            // With ATTIVAPREZZONETTO the discount text is cleared and the shown price comes from
            // f_tot_riga.
            if (App.MyApplication.MyParametry.ATTIVAPREZZONETTO)
            {
                myrec.ScontoVisualizza = "";
                myrec.PrezzoVisualizza = App.MyApplication.f_tot_riga(myrec, ref iPrzlordo, ref iPrezzolordoListino, ref iSc4c, myrec.FlagTiposco);
            }

        }




        /// <summary>
        /// Copies catalogue data onto art from the first entry of List_Tuttiprodotti with the same
        /// Codice, when one exists and is not null. Otherwise art is unchanged.
        /// </summary>
        public void Setting_ItemArticoli(TableArticoli art)
        {

            if (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(App.MyApplication.List_Tuttiprodotti, ee=>ee.Codice==art.Codice)) > 0 && System.Linq.Enumerable.First(System.Linq.Enumerable.Where(App.MyApplication.List_Tuttiprodotti, ee => ee.Codice == art.Codice)) != null)
            {
                Cl_Setting_Item.fill_articolo_Griglia_Totale(art, System.Linq.Enumerable.First(System.Linq.Enumerable.Where(App.MyApplication.List_Tuttiprodotti, ee => ee.Codice == art.Codice)));
            }
        }

        /// <summary>
        /// Uses the same lookup as the single-argument overload, then fills ImponibileAListino and,
        /// for quale "V", ImponibileScontato. Nothing is set when the article is not found.
        /// </summary>
        public void Setting_ItemArticoli(TableArticoli art, string quale)
        {

            if (System.Linq.Enumerable.Count(System.Linq.Enumerable.Where(App.MyApplication.List_Tuttiprodotti, ee => ee.Codice == art.Codice)) > 0 && System.Linq.Enumerable.First(System.Linq.Enumerable.Where(App.MyApplication.List_Tuttiprodotti, ee => ee.Codice == art.Codice)) != null)
            {
                Cl_Setting_Item.fill_articolo_Griglia_Totale(art, System.Linq.Enumerable.First(System.Linq.Enumerable.Where(App.MyApplication.List_Tuttiprodotti, ee => ee.Codice == art.Codice)));


                // ImponibileAListino is the net list price from f_PrNettoSto, with the four list
                // discounts and no canvass discount.
                if (art.AListinoSpeciale == 1)
                {
                    art.ImponibileAListino = string.Format("{0:f2}", App.MyApplication.f_PrNettoSto(art.PrezzoSpeciale, art.ScontoP1Speciale, art.ScontoP2Speciale, art.ScontoP3Speciale, art.ScontoP4Speciale, 0));
                }
                else
                {
                    art.ImponibileAListino = string.Format("{0:f2}", App.MyApplication.f_PrNettoSto(art.PrezzoRiferimento, art.ScontoP1Riferimento, art.ScontoP2Riferimento, art.ScontoP3Riferimento, art.ScontoP4Riferimento, 0));
                }

                if (quale == "V")
                {
                    // For sold rows the base price is the list price, replaced by Prezzo2_canvass
                    // when positive.
                    double pr = art.AListinoSpeciale == 1 ? art.PrezzoSpeciale : art.PrezzoRiferimento;
                    if (art.Prezzo2_canvass > 0)
                    {
                        pr = art.Prezzo2_canvass;
                    }
                    // Tiposconto "T", "A", "K", "S" and "B" apply only sconto_canvass to the base
                    // price. "M", "P" and "R" stack it on the list discounts. Any other code
                    // leaves ImponibileScontato as it was.
                    if (CVM.Tiposconto == "T" || CVM.Tiposconto == "A" || CVM.Tiposconto == "K" ||
                        CVM.Tiposconto == "S" || CVM.Tiposconto == "B")
                    {
                        art.ImponibileScontato = string.Format("{0:f2}", App.MyApplication.f_PrNettoSto(pr, 0, 0, 0, 0, art.sconto_canvass));

                    }
                    else if (CVM.Tiposconto == "M" || CVM.Tiposconto == "P" || CVM.Tiposconto == "R")
                    {
                        if (art.AListinoSpeciale == 1)
                        {
                            art.ImponibileScontato = string.Format("{0:f2}", App.MyApplication.f_PrNettoSto(pr, art.ScontoP1Speciale, art.ScontoP2Speciale, art.ScontoP3Speciale, art.ScontoP4Speciale, art.sconto_canvass));
                        }
                        else
                        {
                            art.ImponibileScontato = string.Format("{0:f2}", App.MyApplication.f_PrNettoSto(pr, art.ScontoP1Riferimento, art.ScontoP2Riferimento, art.ScontoP3Riferimento, art.ScontoP4Riferimento, art.sconto_canvass));
                        }
                    }

                }
                else
                {
                    // Other values of quale clear the discounted amount.
                    art.ImponibileScontato = "";
                }
            }


        }

    }
}
