/*
 * Loads one DataTable received from the server into the local SQLite database, choosing the target
 * table and the row conversion by the DataTable's name. Each recognised name runs its rows through
 * a matching F_record_Row_* helper into a list of model objects. When that list is non-empty, the
 * branch deletes the local rows and bulk-inserts the new ones, blocking on every asynchronous call
 * so each delete finishes before its insert starts. Several local tables (GIRVIS, GIRICONSEGNA,
 * SCONTI, SIAGAMMA, TABELLE) are written by more than one source name, so the order in which
 * tables arrive decides which content survives. Some branches also touch other tables, shared
 * application parameters or the acquisito_canvass field, and each call that completes ends by
 * removing CANVASSD rows whose id has no match in CANVASSM.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// Called once per received table and returns nothing: its results live only in the
        /// database and in App.MyApplication state. The body is three independent tests in
        /// sequence. First a stand-alone MODIFY check, then a long if/else-if chain, then a second
        /// shorter chain, and finally an unconditional CANVASSD cleanup. Because every async call
        /// is waited on with Wait() or Result, a database error outside the few try blocks reaches
        /// the caller as an AggregateException and stops the remaining steps, including that final
        /// cleanup.
        /// </summary>
        private void PopolaTabella(DataTable tb)
        {
            // Holds the value written to parametri.sDataFiltro; it is assigned only inside the
            // MODIFY branch and read nowhere else.
            string dataFiltro;
            // Declared at method scope, not inside the CANVASSD branch, so the closing statement
            // of the method can reset it whichever branch ran.
            CANVASSD my_recd_prodotti = null;

            // This test is a separate if, not part of the chain below, and the comparison goes
            // through ToUpper, so "Modify" or "modify" also match. A MODIFY table therefore still
            // runs through the later chains, but none of their names equal it, so for such a table
            // only this block and the final CANVASSD cleanup do any work.
            if (tb.TableName.ToUpper() == "MODIFY")
            {
                // Fallback used when the MODIFY table arrives with no rows, so the stored filter
                // is overwritten with this fixed string rather than kept from an earlier transfer.
                dataFiltro = "00000000000000";
                // Only the first row's IdModify is read; any further rows are ignored. A DBNull
                // value becomes the empty string through ToString.
                if (tb.Rows.Count > 0)
                { dataFiltro = tb.Rows[0]["IdModify"].ToString(); }
                // Writes the filter into every row of parametri, since the UPDATE has no WHERE
                // clause. The value is bound through the ? placeholder rather than concatenated,
                // so it needs no quoting.
                App.myDB._database.ExecuteScalarAsync<int>("update parametri set sDataFiltro = ?", dataFiltro).Wait();
                // Mirrors the stored value into the in-memory application object, so code reading
                // s_datafiltro sees the same filter without querying parametri again.
                App.MyApplication.s_datafiltro = dataFiltro;
            }
            #region tb.TableName == "LANLENOR_AGENTI"

            // First branch of the main chain; it shows the pattern most branches repeat. Each
            // DataRow is converted by its mapper and collected. Only when at least one record
            // exists is the local table cleared and refilled, so an empty source table leaves the
            // current local data untouched rather than wiping it. Name comparisons in this chain
            // are exact and case-sensitive unless ToUpper is used.
            if (tb.TableName == "LANLENOR_AGENTI")
            {
                List<AGENTI> my_agenti = new List<AGENTI>();
                AGENTI my_rec_agenti = new AGENTI();

                // tb.Rows yields object, so each element is cast to DataRow before it reaches the
                // mapper; a mapper exception ends the whole method, because this loop has no try
                // block.
                foreach (var row_Agenti in tb.Rows)
                {
                    my_rec_agenti = F_record_Row_Agenti((DataRow)row_Agenti);

                    my_agenti.Add(my_rec_agenti);
                }
                if (my_agenti.Count > 0)
                {
                    // The delete must finish before InsertAllAsync starts, otherwise old and new
                    // rows could mix or collide on keys. The blocking Wait() on each call is what
                    // enforces that order.
                    App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM AGENTI").Wait();
                    // The second argument of sqlite-net's InsertAllAsync asks for the inserts to
                    // run inside one transaction. The earlier DELETE is a separate statement and
                    // is not part of that transaction.
                    App.myDB._database.InsertAllAsync(my_agenti, true).Wait();

                    my_agenti.Clear();
                    my_agenti = null;

                }

                my_rec_agenti = null;


            }

            #endregion
            #region tb.TableName == "LANLENOR_CANVASSM_MAX_QTA"
            else if (tb.TableName == "LANLENOR_CANVASSM_MAX_QTA")
            {
                List<CANVASSM_MAX_QTA> my_MaxQta = new List<CANVASSM_MAX_QTA>();
                CANVASSM_MAX_QTA my_rec_MaxQta = null;

                foreach (var row_canvMax in tb.Rows)
                {
                    my_rec_MaxQta = F_record_Row_LANLENOR_MAX_QTA((DataRow)row_canvMax);

                    my_MaxQta.Add(my_rec_MaxQta);
                }

                if (my_MaxQta.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from CANVASSM_MAX_QTA").Wait();
                    App.myDB._database.InsertAllAsync(my_MaxQta, true).Wait();

                    my_MaxQta.Clear();
                    my_MaxQta = null;

                }

                my_rec_MaxQta = null;


            }
            else if (tb.TableName == "LANLENOR_SCOCAR")
            {
                List<LANLENOR_SCOCAR> my_sco = new List<LANLENOR_SCOCAR>();
                LANLENOR_SCOCAR my_rec_sco = new LANLENOR_SCOCAR();

                foreach (var row_sco in tb.Rows)
                {
                    my_rec_sco = F_record_Row_LANLENOR_SCOCAR((DataRow)row_sco);

                    my_sco.Add(my_rec_sco);
                }

                if (my_sco.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from LANLENOR_SCOCAR").Wait();
                    App.myDB._database.InsertAllAsync(my_sco, true).Wait();

                    my_sco.Clear();
                    my_sco = null;

                }

                my_rec_sco = null;


            }

            else if (tb.TableName == "LANLENOR_PROVVIGIONI")
            {

                List<SIAPROVVIGIONI> my_prv = new List<SIAPROVVIGIONI>();
                SIAPROVVIGIONI my_rec_prv = new SIAPROVVIGIONI();

                foreach (var row_prv in tb.Rows)
                {
                    my_rec_prv = F_record_Row_LANLENOR_PROVVIGIONI((DataRow)row_prv);

                    my_prv.Add(my_rec_prv);
                }

                if (my_prv.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAPROVVIGIONI").Wait();
                    App.myDB._database.InsertAllAsync(my_prv, true).Wait();

                    my_prv.Clear();
                    my_prv = null;

                }
                my_rec_prv = null;

            }

            else if ((tb.TableName == "LANLENOR_SIAGCONS") && (App.MyApplication.Briravan == true))
            {//GIRI SETTIMANALI
                List<GIRICONSEGNA> my_giri = new List<GIRICONSEGNA>();
                GIRICONSEGNA my_rec_giri = new GIRICONSEGNA();

                foreach (var row_giri in tb.Rows)
                {
                    // Uses the _STandard mapper; the GIRICLIFOR branch fills the same GIRICONSEGNA
                    // table through F_record_Row_GIRICONSEGNA instead, so the two sources may
                    // populate fields differently.
                    my_rec_giri = F_record_Row_GIRICONSEGNA_STandard((DataRow)row_giri);

                    my_giri.Add(my_rec_giri);
                }

                if (my_giri.Count > 0)
                {
                    // GIRICONSEGNA is replaced here and also in the GIRICLIFOR branch. Whichever
                    // of the two tables is processed later in a transfer determines the final
                    // content.
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from GIRICONSEGNA").Wait();
                    App.myDB._database.InsertAllAsync(my_giri, true).Wait();

                    my_giri.Clear();

                }
                my_giri = null;

            }
            else if (tb.TableName == "GIRICLIFOR")
            {//GIRI SETTIMANALI
                List<GIRVIS> my_girv = new List<GIRVIS>();
                GIRVIS my_rec_girvis = new GIRVIS();
                List<GIRICONSEGNA> my_giri = new List<GIRICONSEGNA>();
                GIRICONSEGNA my_rec_giri = new GIRICONSEGNA();

                foreach (var row_giciforri in tb.Rows)
                {
                    DataRow row = (DataRow)row_giciforri;
                    // The comparison is on the text form of the column, so a numeric 1 and the
                    // string "1" both match, while " 1" with a space does not.
                    if (row["TipoGiro"].ToString() == "1")
                    {

                        my_rec_giri = F_record_Row_GIRICONSEGNA(row);

                        my_giri.Add(my_rec_giri);
                    }
                    else
                    {
                        my_rec_girvis = F_record_Row_GIRVIS_Briravan(row);

                        my_girv.Add(my_rec_girvis);
                    }
                }

                // Each target is replaced only when its own list has rows. A batch holding only
                // TipoGiro "1" rows therefore refreshes GIRICONSEGNA and leaves the existing
                // GIRVIS contents in place, and the reverse also holds.
                if (my_giri.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from GIRICONSEGNA").Wait();
                    App.myDB._database.InsertAllAsync(my_giri, true).Wait();

                    my_giri.Clear();

                }

                if (my_girv.Count > 0)
                {
                    // GIRVIS is also rewritten by the LANLENOR_ABCLT04F and LANLENOR_GIRVIS
                    // branches, so the last of these sources to arrive wins.
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from GIRVIS").Wait();
                    App.myDB._database.InsertAllAsync(my_girv, true).Wait();

                    my_girv.Clear();

                }
                my_giri = null;

                my_rec_girvis = null;
            }
            else if (tb.TableName == "GIRI")
            {
                List<TABELLE> my_tab = new List<TABELLE>();
                TABELLE my_rec_tabelle = new TABELLE();

                foreach (var row_gir in tb.Rows)
                {
                    var row_tab = (DataRow)row_gir;
                    if (row_tab["TipoGiro"].ToString() == "1")
                    {
                        my_rec_tabelle = new TABELLE();
                        my_rec_tabelle.TIPO = "GC";
                        // The code is trimmed before the duplicate test, so IDGiro values such as
                        // " 05" and "05 " both become "05" and only the first row with that code
                        // is kept, with its own Descrizione.
                        my_rec_tabelle.CODICE = row_tab["IDGiro"].ToString().Trim();
                        my_rec_tabelle.DESCRIZIONE = row_tab["Descrizione"].ToString();
                        // Linear scan over the list built so far. The result keeps first-seen
                        // order and the first description for each code.
                        if (my_tab.Where(ee => ee.TIPO == "GC" && ee.CODICE == my_rec_tabelle.CODICE).Count() == 0)
                            my_tab.Add(my_rec_tabelle);
                    }
                }

                if (my_tab.Count > 0)
                {
                    // Only the GC entries are removed, so TABELLE rows of other types survive this
                    // branch. A later LANLENOR_TABELLE table, however, deletes the whole TABELLE
                    // table, GC rows included.
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from TABELLE WHERE TIPO ='GC'").Wait();
                    App.myDB._database.InsertAllAsync(my_tab, true).Wait();

                    my_tab.Clear();

                    my_tab = null;
                    my_rec_tabelle = null;
                }
            }
            else if (tb.TableName == "LANLENOR_ABCLT04F")
            {//GIRI SETTIMANALI
                List<SIAGIRI_CHIUSURE> my_giri = new List<SIAGIRI_CHIUSURE>();
                SIAGIRI_CHIUSURE my_rec_giri = null;

                List<GIRVIS> my_girv = new List<GIRVIS>();
                GIRVIS my_rec_girvis = new GIRVIS();
                foreach (var row_giri in tb.Rows)
                {
                    // The record is added to my_giri before the weekday checks. Later assignments
                    // to its visit-time fields therefore change the object already in the list and
                    // are persisted with it.
                    my_rec_giri = F_record_Row_SIAGIRI_CHIUSURE((DataRow)row_giri);

                    my_giri.Add(my_rec_giri);
                    // A day counts as scheduled when its field differs from the empty string. A
                    // null field also passes this test, because null != "" is true.
                    if (my_rec_giri.Lunedi != "")
                    {
                        my_rec_girvis = new GIRVIS();

                        // Every derived visit is assigned to the agent stored in the current
                        // parameters, not to an agent read from the row.
                        my_rec_girvis.AGENTE = App.MyApplication.MyParametry.AGENTE;
                        my_rec_girvis.CLIENTE = my_rec_giri.ClienteDestinazione;
                        my_rec_girvis.GIORNO = 1;
                        // For an empty or null Monday time, the SIAGIRI_CHIUSURE record's time
                        // becomes "0000" and PROGRESSIVO keeps whatever value the new GIRVIS
                        // object starts with.
                        if (my_rec_giri.OraVisita_Lunedi == "" || my_rec_giri.OraVisita_Lunedi == null)
                        {
                            my_rec_giri.OraVisita_Lunedi = "0000";
                        }
                        else
                        {
                            // The visit-time text becomes PROGRESSIVO through Convert.ToInt32, so
                            // "0830" gives 830. Non-numeric text throws FormatException, which is
                            // swallowed, leaving PROGRESSIVO at its initial value.
                            try { my_rec_girvis.PROGRESSIVO = Convert.ToInt32(my_rec_giri.OraVisita_Lunedi); }
                            catch { }
                        }
                        my_rec_girvis.SETTIMANA = 0;
                        my_girv.Add(my_rec_girvis);
                    }
                    if (my_rec_giri.Martedi != "")
                    {
                        my_rec_girvis = new GIRVIS();

                        my_rec_girvis.AGENTE = App.MyApplication.MyParametry.AGENTE;
                        my_rec_girvis.CLIENTE = my_rec_giri.ClienteDestinazione;
                        my_rec_girvis.GIORNO = 2;
                        // Tuesday handles an empty time differently from the other days:
                        // PROGRESSIVO is set to 0 explicitly and the source record's time field is
                        // left unchanged.
                        if (my_rec_giri.OraVisita_Martedi == "" || my_rec_giri.OraVisita_Martedi == null)
                        {
                            my_rec_girvis.PROGRESSIVO = 0;
                        }
                        else
                        {
                            try { my_rec_girvis.PROGRESSIVO = Convert.ToInt32(my_rec_giri.OraVisita_Martedi); }
                            catch { }
                        }
                        my_rec_girvis.SETTIMANA = 0;
                        my_girv.Add(my_rec_girvis);
                    }
                    if (my_rec_giri.Mercoledi != "")
                    {
                        my_rec_girvis = new GIRVIS();

                        my_rec_girvis.AGENTE = App.MyApplication.MyParametry.AGENTE;
                        my_rec_girvis.CLIENTE = my_rec_giri.ClienteDestinazione;
                        my_rec_girvis.GIORNO = 3;
                        // Wednesday through Sunday follow the Monday handling; note that these
                        // fields are spelled Ora_Visita_ while Monday and Tuesday use OraVisita_.
                        if (my_rec_giri.Ora_Visita_Mercoledi == "" || my_rec_giri.Ora_Visita_Mercoledi == null)
                        {
                            my_rec_giri.Ora_Visita_Mercoledi = "0000";
                        }
                        else
                        {
                            try { my_rec_girvis.PROGRESSIVO = Convert.ToInt32(my_rec_giri.Ora_Visita_Mercoledi); }
                            catch { }
                        }
                        my_rec_girvis.SETTIMANA = 0;
                        my_girv.Add(my_rec_girvis);
                    }

                    if (my_rec_giri.Giovedi != "")
                    {
                        my_rec_girvis = new GIRVIS();

                        my_rec_girvis.AGENTE = App.MyApplication.MyParametry.AGENTE;
                        my_rec_girvis.CLIENTE = my_rec_giri.ClienteDestinazione;
                        my_rec_girvis.GIORNO = 4;

                        if (my_rec_giri.Ora_Visita_Giovedi == "" || my_rec_giri.Ora_Visita_Giovedi == null)
                        {
                            my_rec_giri.Ora_Visita_Giovedi = "0000";
                        }
                        else
                        {
                            try { my_rec_girvis.PROGRESSIVO = Convert.ToInt32(my_rec_giri.Ora_Visita_Giovedi); }
                            catch { }
                        }

                        my_rec_girvis.SETTIMANA = 0;
                        my_girv.Add(my_rec_girvis);
                    }
                    if (my_rec_giri.Venerdi != "")
                    {
                        my_rec_girvis = new GIRVIS();

                        my_rec_girvis.AGENTE = App.MyApplication.MyParametry.AGENTE;
                        my_rec_girvis.CLIENTE = my_rec_giri.ClienteDestinazione;
                        my_rec_girvis.GIORNO = 5;
                        if (my_rec_giri.Ora_Visita_Venerdi == "" || my_rec_giri.Ora_Visita_Venerdi == null)
                        {
                            my_rec_giri.Ora_Visita_Venerdi = "0000";
                        }
                        else
                        {
                            try { my_rec_girvis.PROGRESSIVO = Convert.ToInt32(my_rec_giri.Ora_Visita_Venerdi); }
                            catch { }
                        }
                        my_rec_girvis.SETTIMANA = 0;
                        my_girv.Add(my_rec_girvis);
                    }
                    if (my_rec_giri.Sabato != "")
                    {
                        my_rec_girvis = new GIRVIS();

                        my_rec_girvis.AGENTE = App.MyApplication.MyParametry.AGENTE;
                        my_rec_girvis.CLIENTE = my_rec_giri.ClienteDestinazione;
                        my_rec_girvis.GIORNO = 6;
                        if (my_rec_giri.Ora_Visita_Sabato == "" || my_rec_giri.Ora_Visita_Sabato == null)
                        {
                            my_rec_giri.Ora_Visita_Sabato = "0000";
                        }
                        else
                        {
                            try { my_rec_girvis.PROGRESSIVO = Convert.ToInt32(my_rec_giri.Ora_Visita_Sabato); }
                            catch { }
                        }
                        my_rec_girvis.SETTIMANA = 0;
                        my_girv.Add(my_rec_girvis);
                    }
                    if (my_rec_giri.Domenica != "")
                    {
                        my_rec_girvis = new GIRVIS();

                        my_rec_girvis.AGENTE = App.MyApplication.MyParametry.AGENTE;
                        my_rec_girvis.CLIENTE = my_rec_giri.ClienteDestinazione;
                        my_rec_girvis.GIORNO = 7;
                        if (my_rec_giri.Ora_Visita_Domenica == "" || my_rec_giri.Ora_Visita_Domenica == null)
                        {
                            my_rec_giri.Ora_Visita_Domenica = "0000";
                        }
                        else
                        {
                            try { my_rec_girvis.PROGRESSIVO = Convert.ToInt32(my_rec_giri.Ora_Visita_Domenica); }
                            catch { }
                        }
                        my_rec_girvis.SETTIMANA = 0;
                        my_girv.Add(my_rec_girvis);
                    }

                }

                // GIRVIS is rewritten only inside this block. Its delete and insert run whenever
                // there is at least one closure row, even if no day field produced a visit, in
                // which case GIRVIS ends up empty.
                if (my_giri.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAGIRI_CHIUSURE ").Wait();
                    App.myDB._database.InsertAllAsync(my_giri, true).Wait();

                    my_giri.Clear();
                    my_giri = null;
                    my_rec_giri = null;
                    // This replaces every GIRVIS row, including rows produced earlier in the same
                    // transfer by the GIRICLIFOR or LANLENOR_GIRVIS branches.
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from GIRVIS").Wait();
                    App.myDB._database.InsertAllAsync(my_girv, true).Wait();

                    my_girv.Clear();
                    my_girv = null;
                    my_rec_girvis = null;

                }
            }
            else if (tb.TableName == "LANLENOR_CFGGRP")
            {
                List<LANLENOR_CFGGRP> my_config = new List<LANLENOR_CFGGRP>();
                LANLENOR_CFGGRP my_rec_config = new LANLENOR_CFGGRP();

                foreach (var row_config in tb.Rows)
                {
                    my_rec_config = F_record_Row_LANLENOR_CFGGRP((DataRow)row_config);

                    my_config.Add(my_rec_config);
                }

                if (my_config.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from LANLENOR_CFGGRP").Wait();
                    App.myDB._database.InsertAllAsync(my_config, true).Wait();

                    my_config.Clear();
                    my_config = null;

                }
                my_rec_config = null;
            }

            else if (tb.TableName == "LANLENOR_FORART")
            {
                // Rows repeating an Articolo and FORMATO pair already collected are dropped,
                // keeping the first occurrence.
                List<SIAFORART> my_forarts = new List<SIAFORART>();
                SIAFORART my_forart = new SIAFORART();

                foreach (var row_forart in tb.Rows)
                {
                    DataRow row = (DataRow)row_forart;

                    my_forart = F_record_Row_Forart(row);
                    if (my_forarts.Where(ee => ee.Articolo == my_forart.Articolo && ee.FORMATO == my_forart.FORMATO).Count() == 0)
                    {
                        my_forarts.Add(my_forart);
                    }
                }

                if (my_forarts.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAFORART").Wait();
                    App.myDB._database.InsertAllAsync(my_forarts, true).Wait();

                    my_forarts.Clear();
                    my_forarts = null;
                }
                my_forart = null;
            }
            else if (tb.TableName.ToUpper().Trim() == "LANLENOR_REGIONI")
            {
                List<REGIONI> my_reg = new List<REGIONI>();

                foreach (var row_reg in tb.Rows)
                {
                    DataRow row = (DataRow)row_reg;


                    my_reg.Add(F_record_Row_REGIONI(row));
                }

                if (my_reg.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from REGIONI").Wait();
                    App.myDB._database.InsertAllAsync(my_reg, true).Wait();

                    my_reg.Clear();

                    my_reg = null;

                }


            }
            else if (tb.TableName == "LANLENOR_SIAGAMMA")
            {
                List<SIAGAMMA> my_prods = new List<SIAGAMMA>();


                SIAGAMMA my_rec_prodotti = new SIAGAMMA();

                foreach (var row_prod in tb.Rows)
                {
                    my_rec_prodotti = F_record_Row_Gamme((DataRow)row_prod);

                    my_prods.Add(my_rec_prodotti);
                }

                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAGAMMA").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();

                    my_prods.Clear();

                    my_prods = null;

                }
            }
            else if (tb.TableName == "LANLENOR_NUMERATORI")
            {
                List<NUMERATORI> my_num = new List<NUMERATORI>();
                NUMERATORI my_rec_num = new NUMERATORI();


                foreach (var row_num in tb.Rows)
                {
                    my_rec_num = F_record_Row_Numeratori((DataRow)row_num);

                    my_num.Add(my_rec_num);
                }

                if (my_num.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from NUMERATORI").Wait();
                    App.myDB._database.InsertAllAsync(my_num, true).Wait();

                    my_num.Clear();

                    my_num = null;

                }
                my_rec_num = null;


            }
            else if (tb.TableName == "LANLENOR_BANCASCONTI")
            {
                List<SCONTI> my_prods = new List<SCONTI>();


                SCONTI my_rec_prodotti = new SCONTI();

                foreach (var row_prod in tb.Rows)
                {
                    my_rec_prodotti = F_record_Row_BancaSconti((DataRow)row_prod);

                    my_prods.Add(my_rec_prodotti);
                }

                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SCONTI").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();

                    my_prods.Clear();

                    my_prods = null;

                }
                my_rec_prodotti = null;


            }

            else if (tb.TableName == "LANLENOR_GIRVIS")
            {

                List<GIRVIS> my_prods = new List<GIRVIS>();


                GIRVIS my_rec_prodotti = new GIRVIS();

                foreach (var row_prod in tb.Rows)
                {
                    DataRow row = (DataRow)row_prod;
                    my_rec_prodotti = F_record_Row_Girvis(row);
                    // With the Cartaria flag set, every row is kept, including repeated customer
                    // and day pairs. Otherwise only the first row for each CLIENTE and GIORNO pair
                    // is stored, so two visits to one customer on the same day collapse into one.
                    if (App.MyApplication.Cartaria == true)
                    {
                        my_prods.Add(my_rec_prodotti);
                    }
                    else
                        if (my_prods.Where(ee => ee.CLIENTE == my_rec_prodotti.CLIENTE && ee.GIORNO == my_rec_prodotti.GIORNO).Count() == 0)
                    {
                        my_prods.Add(my_rec_prodotti);
                    }
                }
                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from GIRVIS").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();

                    my_prods.Clear();

                    my_prods = null;

                }

                my_rec_prodotti = null;


            }

            else if (tb.TableName == "LANLENOR_DISPONIBILITA_INT")
            {
                List<DISPONIBILITA_INT> my_prods = new List<DISPONIBILITA_INT>();
                DISPONIBILITA_INT my_rec_prodotti = new DISPONIBILITA_INT();


                foreach (var row_prod in tb.Rows)
                {
                    my_rec_prodotti = F_record_Row_Disponibilita_Int((DataRow)row_prod);

                    my_prods.Add(my_rec_prodotti);
                }

                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from DISPONIBILITA_INT").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();

                    my_prods.Clear();

                    my_prods = null;
                    my_rec_prodotti = null;
                }

            }
            else if (tb.TableName == "LANLENOR_SCONTOMAX_MARCHI")
            {
                List<SCONTOMAX_MARCHI> my_prods = new List<SCONTOMAX_MARCHI>();


                SCONTOMAX_MARCHI my_rec_prodotti = new SCONTOMAX_MARCHI();

                foreach (var row_prod in tb.Rows)
                {
                    my_rec_prodotti = F_record_Row_SCONTOMAX_MARCHI((DataRow)row_prod);

                    my_prods.Add(my_rec_prodotti);
                }

                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SCONTOMAX_MARCHI").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();

                    my_prods.Clear();

                    my_prods = null;
                    my_rec_prodotti = null;

                }

            }
            else if (tb.TableName == "LANLENOR_SCONTI_MIX")
            {

                List<SCONTI_MIX> my_prods = new List<SCONTI_MIX>();


                SCONTI_MIX my_rec_prodotti = new SCONTI_MIX();

                foreach (var row_prod in tb.Rows)
                {
                    my_rec_prodotti = F_record_Row_my_rec_SCONTI_MIX((DataRow)row_prod);

                    my_prods.Add(my_rec_prodotti);
                }

                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SCONTI_MIX").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();
                    my_prods.Clear();
                    my_prods = null;
                }

                my_rec_prodotti = null;

            }
            else if (tb.TableName == "LANLENOR_DISPONIBILITA")
            {


                List<DISPONIBILITA> my_disps = new List<DISPONIBILITA>();


                DISPONIBILITA my_disp = new DISPONIBILITA();
                foreach (var row_prod in tb.Rows)
                {

                    my_disp = F_record_Row_Disponibilita((DataRow)row_prod);

                    // Records whose DISPONIBILEDAL falls in the year 2001 are skipped. If every
                    // row is skipped, the list stays empty and the local DISPONIBILITA table is
                    // left unchanged.
                    if (my_disp.DISPONIBILEDAL.Year != 2001)
                    {
                        my_disps.Add(my_disp);
                    }
                }

                if (my_disps.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from DISPONIBILITA").Wait();
                    App.myDB._database.InsertAllAsync(my_disps, true).Wait();

                    my_disps.Clear();

                    my_disps = null;

                }

                my_disp = null;


            }

            else if (tb.TableName == "LANLENOR_SIAGAMMA_INT")
            {
                List<SIAGAMMA_INT> my_gamma_int = new List<SIAGAMMA_INT>();
                SIAGAMMA_INT my_g = new SIAGAMMA_INT();


                foreach (var row in tb.Rows)
                {
                    my_g = F_record_Row_Gamma_int(row as DataRow);

                    my_gamma_int.Add(my_g);
                }

                if (my_gamma_int.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAGAMMA").Wait();
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAGAMMA_INT").Wait();
                    App.myDB._database.InsertAllAsync(my_gamma_int, true).Wait();

                    my_gamma_int.Clear();

                }
                my_gamma_int = null;
                my_g = null;
            }
            else if (tb.TableName == "LANLENOR_FORNITORI_CONSIGLIATI")
            {
                List<FORNITORI_CONSIGLIATI> my_forn_cons = new List<FORNITORI_CONSIGLIATI>();
                FORNITORI_CONSIGLIATI my_fc = new FORNITORI_CONSIGLIATI();

                foreach (var row in tb.Rows)
                {
                    my_fc = F_record_Row_Fornitori_Consigliati(row as DataRow);

                    my_forn_cons.Add(my_fc);
                }

                if (my_forn_cons.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from FORNITORI_CONSIGLIATI").Wait();
                    App.myDB._database.InsertAllAsync(my_forn_cons, true).Wait();

                    my_forn_cons.Clear();

                }
                my_forn_cons = null;
                my_fc = null;
            }
            else if (tb.TableName == "LANLENOR_CLIORDINI")
            {
                List<LANLENOR_CLIORDINI> my_cliord = new List<LANLENOR_CLIORDINI>();
                LANLENOR_CLIORDINI my_co = new LANLENOR_CLIORDINI();

                foreach (var row in tb.Rows)
                {
                    my_co = F_record_Row_CliOrdini(row as DataRow);

                    my_cliord.Add(my_co);
                }

                if (my_cliord.Count > 0)
                {
                    // The local table is emptied before the loop, and nothing in this branch
                    // refills it.
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from LANLENOR_CLIORDINI").Wait();
                    foreach (var my_item in my_cliord)
                    {
                        // Values bind to the five ? placeholders strictly in the order given, so
                        // any change to the SQL must keep the argument list in the same order. The
                        // order date is matched with LIKE '%yyyy-MM-dd%', which selects every
                        // stored order on that calendar day whatever its time part, and only
                        // orders of the current terminal are touched.
                        App.myDB._database.ExecuteScalarAsync<int>("UPDATE TESTATA_ORDINE_STO SET CODICE_CLIENTE=? , CODICE_DESTINAZIONE=? WHERE NUMEROORDINE=? and data_ordine  like ? and Codice_Terminale=?",
                            my_item.CodiceDestinazione, my_item.CodiceCliente, my_item.Numeroordine, "%" + my_item.DataOrdine.ToString("yyyy-MM-dd") + "%",
                            App.MyApplication.MyParametry.TERMINALE).Wait();
                    }
                    my_cliord.Clear();
                    my_cliord = null;
                    // Runs against LANLENOR_CLIORDINI after the delete above, so at this point it
                    // affects whatever rows remain in that table.
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE LANLENOR_CLIORDINI SET STATO = 'T'").Wait();

                }
                my_co = null;
            }
            else if (tb.TableName.ToUpper() == "LANLENOR_TERMINALIAGENTI")
            {
                List<TERMINALIAGENTI> my_te = new List<TERMINALIAGENTI>();
                TERMINALIAGENTI my_t = new TERMINALIAGENTI();

                foreach (var row in tb.Rows)
                {
                    my_t = F_record_Row_Terminaliagenti(row as DataRow);

                    my_te.Add(my_t);
                }

                if (my_te.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from TERMINALIAGENTI").Wait();
                    App.myDB._database.InsertAllAsync(my_te, true).Wait();

                    my_te.Clear();
                    my_te = null;

                }
                my_t = null;

            }
            else if (tb.TableName == "LANLENOR_ISPETTORI_AGENTI")
            {
                List<ISPETTORI_AGENTI> my_isp = new List<ISPETTORI_AGENTI>();
                ISPETTORI_AGENTI my_ispA = new ISPETTORI_AGENTI();

                foreach (var row in tb.Rows)
                {
                    my_ispA = F_record_Row_Ispettori_Agenti(row as DataRow);
                    my_isp.Add(my_ispA);
                }

                if (my_isp.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from ISPETTORI_AGENTI").Wait();
                    App.myDB._database.InsertAllAsync(my_isp, true).Wait();

                    my_isp.Clear();
                    my_isp = null;

                }
                my_ispA = null;

            }
            else if (tb.TableName == "LANLENOR_LISTINI_PRENOTAZIONI")
            {
                List<LISTINI_PRENOTAZIONI> my_lisino = new List<LISTINI_PRENOTAZIONI>();
                LISTINI_PRENOTAZIONI my_li = new LISTINI_PRENOTAZIONI();

                foreach (var row in tb.Rows)
                {
                    my_li = F_record_Row_Listini_Prenotazioni(row as DataRow);
                    my_lisino.Add(my_li);
                }

                if (my_lisino.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from LISTINI_PRENOTAZIONI").Wait();
                    App.myDB._database.InsertAllAsync(my_lisino, true).Wait();

                    my_lisino.Clear();
                    my_lisino = null;
                }
                my_li = null;
            }
            else if (tb.TableName == "LANLENOR_LISTINO")
            {
                List<LISTINO> my_lisino = new List<LISTINO>();
                LISTINO my_fc = new LISTINO();

                foreach (var row in tb.Rows)
                {
                    // Each row is mapped inside its own try block. A row whose conversion throws
                    // is dropped and the remaining rows are still stored; the exception text is
                    // read into a local and then discarded.
                    try
                    {
                        my_fc = F_record_Row_Listini(row as DataRow);
                        my_lisino.Add(my_fc);
                    }
                    catch (Exception ex)
                    {
                        string a = ex.Message;
                    }
                }

                if (my_lisino.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from LISTINO").Wait();
                    App.myDB._database.InsertAllAsync(my_lisino, true).Wait();

                    my_lisino.Clear();
                    my_lisino = null;
                }
                my_fc = null;
            }
            else if (tb.TableName == "LANLENOR_NOTCLI")
            {
                List<NOTCLI> my_notcli = new List<NOTCLI>();
                NOTCLI my_fc = new NOTCLI();

                foreach (var row in tb.Rows)
                {
                    my_fc = F_record_Row_NoteCliente(row as DataRow);

                    my_notcli.Add(my_fc);
                }

                if (my_notcli.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from NOTCLI").Wait();
                    App.myDB._database.InsertAllAsync(my_notcli, true).Wait();

                    my_notcli.Clear();
                    my_notcli = null;

                }
                my_fc = null;
            }
            else if (tb.TableName == "LANLENOR_NOVITA")
            {
                List<SIANOVITA> my_nov = new List<SIANOVITA>();
                SIANOVITA my_fc = new SIANOVITA();

                foreach (var row in tb.Rows)
                {
                    my_fc = F_record_Row_Articoli_Novita(row as DataRow);
                    my_nov.Add(my_fc);
                }

                if (my_nov.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIANOVITA").Wait();
                    App.myDB._database.InsertAllAsync(my_nov, true).Wait();

                    my_nov.Clear();
                    my_nov = null;
                }
                my_fc = null;
            }
            else if (tb.TableName == "LANLENOR_ALTERNATIVI")
            {
                List<SIAALTERNATIVI> my_forn_cons = new List<SIAALTERNATIVI>();
                SIAALTERNATIVI my_fc = new SIAALTERNATIVI();

                foreach (var row in tb.Rows)
                {
                    my_fc = F_record_Row_Articoli_Alternativi(row as DataRow);

                    my_forn_cons.Add(my_fc);
                }

                if (my_forn_cons.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAALTERNATIVI").Wait();
                    App.myDB._database.InsertAllAsync(my_forn_cons, true).Wait();

                    my_forn_cons.Clear();
                    my_forn_cons = null;
                }
                my_fc = null;
            }
            else if (tb.TableName == "LANLENOR_PARTITE")
            {
                List<PARTITE> my = new List<PARTITE>();
                PARTITE my_fc = new PARTITE();

                // f_partinc runs before the rows are mapped and before PARTITE is touched, and it
                // runs even when the received table has no rows.
                f_partinc();

                foreach (var row in tb.Rows)
                {
                    my_fc = F_record_Row_Partite(row as DataRow);
                    my.Add(my_fc);
                }

                if (my.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from PARTITE").Wait();
                    App.myDB._database.InsertAllAsync(my, true).Wait();

                    my.Clear();
                    my = null;

                }
                my_fc = null;

            }

            else if (tb.TableName == "LANLENOR_SIACOM")
            {
                List<STORICO> my_def = new List<STORICO>();
                STORICO my_fc = new STORICO();

                foreach (var row in tb.Rows)
                {
                    my_fc = F_record_Row_Storico(row as DataRow);


                    my_def.Add(my_fc);
                }

                if (my_def.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from STORICO").Wait();
                    App.myDB._database.InsertAllAsync(my_def, true).Wait();

                    my_def.Clear();
                    my_def = null;

                }

                my_fc = null;
            }

            else if (tb.TableName == "LANLENOR_RIGHE_DOCUMENTI")
            {
                if (tb.Rows.Count > 0)
                {
                    List<Righe_Documenti> my_rows = new List<Righe_Documenti>();
                    List<Testata_Documenti> my_test = new List<Testata_Documenti>();
                    Righe_Documenti my_rec_righe_documenti = new Righe_Documenti();
                    STORICO my_rec_sto = null;

                    string strCliente = "";

                    List<STORICO> my_sto = new List<STORICO>();


                    // Loads the full STORICO table once before the loop; the per-row lookup
                    // further down queries the database directly instead of this list.
                    my_sto = App.myDB._database.QueryAsync<STORICO>("SELECT * FROM STORICO  ").Result.ToList();

                    // Document headers already stored locally supply the customer for each line.
                    // LANLENOR_TESTATA_DOCUMENTI must therefore be processed before this table in
                    // a transfer if lines for new documents are to receive a customer.
                    my_test = App.myDB._database.QueryAsync<Testata_Documenti>("select * from Testata_Documenti").Result.ToList();
                    foreach (var row in tb.Rows)
                    {

                        try
                        {
                            strCliente = "";
                            // A header matches when the trimmed document number and the trimmed
                            // text of the document date are equal. A DateTime header and the
                            // DataRow value must render to identical text in the current culture,
                            // otherwise no customer is found.
                            if (my_test.Where(ee => ee.NumeroDocumento.Trim() == (row as DataRow)["NumeroDocumento"].ToString().Trim() && ee.Data_Documento.ToString().Trim() == (row as DataRow)["Data_Documento"].ToString().Trim()).Count() > 0)
                            {
                                if (my_test.Where(ee => ee.NumeroDocumento.Trim() == (row as DataRow)["NumeroDocumento"].ToString().Trim() && ee.Data_Documento.ToString().Trim() == (row as DataRow)["Data_Documento"].ToString().Trim()).First() != null)
                                {
                                    // When no header matches, strCliente stays empty and the line
                                    // and history records are built with an empty customer.
                                    strCliente = my_test.Where(ee => ee.NumeroDocumento.Trim() == (row as DataRow)["NumeroDocumento"].ToString().Trim() && ee.Data_Documento.ToString().Trim() == (row as DataRow)["Data_Documento"].ToString().Trim()).First().Cliente;
                                }
                            }
                            // Both records are built from the same row and customer. If either
                            // mapper throws, the catch at the end of the loop skips the row
                            // entirely, before the duplicate check or any history update.
                            my_rec_sto = F_record_Row_Storico(row as DataRow, strCliente);
                            my_rec_righe_documenti = F_record_Row_RigheDocumenti(row as DataRow, strCliente);

                            // A line repeating year, number, date, line number and article code of
                            // one already collected is not added a second time, though its history
                            // merge below still runs.
                            if (my_rows.Where(ee => ee.ANNO == my_rec_righe_documenti.ANNO && ee.NumeroDocumento == my_rec_righe_documenti.NumeroDocumento && ee.Data_Documento == my_rec_righe_documenti.Data_Documento && ee.NumeroRiga == my_rec_righe_documenti.NumeroRiga && ee.Codice_Articolo == my_rec_righe_documenti.Codice_Articolo).Count() == 0)
                            {
                                my_rows.Add(my_rec_righe_documenti);
                            }
                            {
                                // With the flag set, only document lines are stored and STORICO is
                                // left as it is.
                                if (App.MyApplication.Lorbedor_Lek == false)
                                {
                                    {
                                        STORICO my_sto1 = null;
                                        my_sto1 = null;
                                        // The existing history row is looked up per customer and
                                        // article directly in the database. An insert or update
                                        // made for an earlier row in this same loop is therefore
                                        // visible here, so a second line for the same pair updates
                                        // the record that the first line created.
                                        my_sto1 = App.myDB._database.Table<STORICO>().Where(i => i.Cliente == my_rec_sto.Cliente && i.Articolo == my_rec_sto.Articolo).FirstOrDefaultAsync().Result;

                                        if (my_sto1 != null)
                                        {
                                            // The history row holds four purchase slots with dates
                                            // DataAcquisto through DataAcquisto4. The incoming
                                            // purchase date is compared with each slot in turn and
                                            // only the first equal slot is updated.
                                            if (my_sto1.DataAcquisto == my_rec_sto.DataAcquisto)
                                            {
                                                // A line with a non-zero free-goods quantity sets
                                                // only that slot's Omaggi field. Otherwise cost,
                                                // price, the seven discount fields, quantity, promo
                                                // flag, price list and surcharge are copied into the
                                                // slot, so price data and free goods for the same
                                                // date come from different lines.
                                                if (my_rec_sto.Omaggi != 0)
                                                {
                                                    my_sto1.Omaggi = my_rec_sto.Omaggi;
                                                }
                                                else
                                                {
                                                    my_sto1.Costo1 = my_rec_sto.Costo1;
                                                    my_sto1.Prezzo = my_rec_sto.Prezzo;
                                                    my_sto1.ScontoP1 = my_rec_sto.ScontoP1;
                                                    my_sto1.ScontoP2 = my_rec_sto.ScontoP2;
                                                    my_sto1.ScontoP3 = my_rec_sto.ScontoP3;
                                                    my_sto1.ScontoP4 = my_rec_sto.ScontoP4;
                                                    my_sto1.ScontoP5 = my_rec_sto.ScontoP5;
                                                    my_sto1.ScontoP6 = my_rec_sto.ScontoP6;
                                                    my_sto1.ScontoP7 = my_rec_sto.ScontoP7;
                                                    my_sto1.QtaVenduta = my_rec_sto.QtaVenduta;
                                                    my_sto1.InPromo1 = my_rec_sto.InPromo1;
                                                    my_sto1.Listino = my_rec_sto.Listino;
                                                    my_sto1.Maggiorazione = my_rec_sto.Maggiorazione;
                                                }
                                                // Each slot update is saved immediately. A failure
                                                // to save is swallowed and the loop continues with
                                                // the next row.
                                                try { App.myDB.Update_Storico(my_sto1); } catch (Exception e) { string a = e.Message; }
                                            }
                                            else if (my_sto1.DataAcquisto2 == my_rec_sto.DataAcquisto)
                                            {
                                                if (my_rec_sto.Omaggi != 0)
                                                {
                                                    my_sto1.Omaggi2 = my_rec_sto.Omaggi;
                                                }
                                                else
                                                {
                                                    my_sto1.Costo2 = my_rec_sto.Costo1;
                                                    my_sto1.Prezzo2 = my_rec_sto.Prezzo;
                                                    my_sto1.ScontoP12 = my_rec_sto.ScontoP1;
                                                    my_sto1.ScontoP22 = my_rec_sto.ScontoP2;
                                                    my_sto1.ScontoP32 = my_rec_sto.ScontoP3;
                                                    my_sto1.ScontoP42 = my_rec_sto.ScontoP4;
                                                    my_sto1.ScontoP52 = my_rec_sto.ScontoP5;
                                                    my_sto1.ScontoP62 = my_rec_sto.ScontoP6;
                                                    my_sto1.ScontoP72 = my_rec_sto.ScontoP7;
                                                    my_sto1.QtaVenduta2 = my_rec_sto.QtaVenduta;
                                                    my_sto1.InPromo2 = my_rec_sto.InPromo1;
                                                    my_sto1.Listino2 = my_rec_sto.Listino;
                                                    my_sto1.Maggiorazione2 = my_rec_sto.Maggiorazione;
                                                }
                                                try { App.myDB.Update_Storico(my_sto1); } catch (Exception e) { string a = e.Message; }
                                            }
                                            else if (my_sto1.DataAcquisto3 == my_rec_sto.DataAcquisto)
                                            {
                                                if (my_rec_sto.Omaggi != 0)
                                                {
                                                    my_sto1.Omaggi3 = my_rec_sto.Omaggi;
                                                }
                                                else
                                                {
                                                    my_sto1.Costo3 = my_rec_sto.Costo1;
                                                    my_sto1.Prezzo3 = my_rec_sto.Prezzo;
                                                    my_sto1.ScontoP13 = my_rec_sto.ScontoP1;
                                                    my_sto1.ScontoP23 = my_rec_sto.ScontoP2;
                                                    my_sto1.ScontoP33 = my_rec_sto.ScontoP3;
                                                    my_sto1.ScontoP43 = my_rec_sto.ScontoP4;
                                                    my_sto1.ScontoP53 = my_rec_sto.ScontoP5;
                                                    my_sto1.ScontoP63 = my_rec_sto.ScontoP6;
                                                    my_sto1.ScontoP73 = my_rec_sto.ScontoP7;
                                                    my_sto1.QtaVenduta3 = my_rec_sto.QtaVenduta;
                                                    my_sto1.InPromo3 = my_rec_sto.InPromo1;
                                                    my_sto1.Listino3 = my_rec_sto.Listino;
                                                    my_sto1.Maggiorazione3 = my_rec_sto.Maggiorazione;
                                                }
                                                try { App.myDB.Update_Storico(my_sto1); } catch (Exception e) { string a = e.Message; }
                                            }
                                            else if (my_sto1.DataAcquisto4 == my_rec_sto.DataAcquisto)
                                            {
                                                if (my_rec_sto.Omaggi != 0)
                                                {
                                                    my_sto1.Omaggi4 = my_rec_sto.Omaggi;
                                                }
                                                else
                                                {
                                                    my_sto1.Costo4 = my_rec_sto.Costo1;
                                                    my_sto1.Prezzo4 = my_rec_sto.Prezzo;
                                                    my_sto1.ScontoP14 = my_rec_sto.ScontoP1;
                                                    my_sto1.ScontoP24 = my_rec_sto.ScontoP2;
                                                    my_sto1.ScontoP34 = my_rec_sto.ScontoP3;
                                                    my_sto1.ScontoP44 = my_rec_sto.ScontoP4;
                                                    my_sto1.ScontoP54 = my_rec_sto.ScontoP5;
                                                    my_sto1.ScontoP64 = my_rec_sto.ScontoP6;
                                                    my_sto1.ScontoP74 = my_rec_sto.ScontoP7;
                                                    my_sto1.Listino4 = my_rec_sto.Listino;
                                                    my_sto1.QtaVenduta4 = my_rec_sto.QtaVenduta;
                                                    my_sto1.InPromo4 = my_rec_sto.InPromo1;
                                                    my_sto1.Listino4 = my_rec_sto.Listino;
                                                    my_sto1.Maggiorazione4 = my_rec_sto.Maggiorazione;
                                                }
                                                try { App.myDB.Update_Storico(my_sto1); } catch (Exception e) { string a = e.Message; }
                                            }
                                            // This test is separate from the slot chain above.
                                            // Whenever the stored slot-1 date is older than the
                                            // incoming date, both records go to Shifta_Storico and
                                            // the existing row is saved again, even if one of the
                                            // later slots has just been updated.
                                            if (my_sto1.DataAcquisto < my_rec_sto.DataAcquisto)
                                            {
                                                try { Shifta_Storico(my_sto1, my_rec_sto); App.myDB.Update_Storico(my_sto1); } catch (Exception e) { string a = e.Message; }
                                            }
                                        }
                                        else
                                        {
                                            // No history exists yet for this customer and article,
                                            // so the record built from the line is inserted as a
                                            // new row.
                                            var r = App.myDB._database.InsertAsync(my_rec_sto).Result;
                                        }

                                    }

                                }
                            }
                        }
                        catch (Exception e) { string a = e.Message; }
                    }

                    // The local lines are replaced only when at least one line survived mapping
                    // and de-duplication.
                    if (my_rows.Count > 0)
                    {
                        // With either flag set, all stored lines are deleted. Otherwise only lines
                        // dated on or after the Data_Aggiornamento day are removed, keeping older
                        // local lines that the server no longer sends.
                        if (App.MyApplication.Lorbedor_Lek || App.MyApplication.Briravan)
                        {
                            App.myDB._database.ExecuteScalarAsync<int>("Delete from RIGHE_Documenti").Wait();
                        }
                        else
                        {
                            App.myDB._database.ExecuteScalarAsync<int>("Delete from RIGHE_Documenti where data_documento >='" + App.MyApplication.MyParametry.Data_Aggiornamento.ToString("yyyy-MM-dd 00:00:00") + "'").Wait();
                        }
                        foreach (var row in my_rows)
                        {
                            // InsertOrReplaceAsync, one row at a time, overwrites any kept older
                            // line that shares a primary key with an incoming one, instead of
                            // failing on the conflict.
                            App.myDB._database.InsertOrReplaceAsync(row).Wait();

                        }

                        // History pruning depends on a positive GIORNI_COPIA_COMMISSIONE. With a
                        // value of 30, STORICO rows whose purchase date falls before today minus
                        // 30 days are deleted; zero or a negative value keeps the whole history.
                        if (App.MyApplication.MyParametry.GIORNI_COPIA_COMMISSIONE > 0)
                        {
                            App.myDB._database.ExecuteScalarAsync<int>("Delete from STORICO where date(dataAcquisto) < '" + (DateTime.Today.AddDays(-App.MyApplication.MyParametry.GIORNI_COPIA_COMMISSIONE)).ToString("yyyy-MM-dd 00:00:00") + "'").Wait();
                        }
                        my_rows.Clear();
                        my_rows = null;
                        my_rec_righe_documenti = null;
                    }
                    my_rec_sto = null;
                }

            }

            else if (tb.TableName.ToUpper() == "LANLENOR_COSTITRASPORTO")
            {
                List<COSTITrasporto> my_prods = new List<COSTITrasporto>();



                foreach (var row_prod in tb.Rows)
                {
                    my_prods.Add(F_record_Row_COSTITrasporto(row_prod as DataRow));
                }

                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from COSTITrasporto").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();

                    my_prods.Clear();

                    my_prods = null;

                }
            }
            else if (tb.TableName == "LANLENOR_CALCOLO_DATE_AxD")
            {
                List<CALCOLO_DATE_AXD> my_prods = new List<CALCOLO_DATE_AXD>();

                foreach (var row_prod in tb.Rows)
                {
                    my_prods.Add(F_record_Row_CALCOLO_DATE_AXD(row_prod as DataRow));
                }

                if (my_prods.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from CALCOLO_DATE_AXD").Wait();
                    App.myDB._database.InsertAllAsync(my_prods, true).Wait();

                    my_prods.Clear();

                    my_prods = null;

                }
            }
            else if (tb.TableName == "LANLENOR_COSTI_ESPRESSI")
            {
                List<COSTI_ESPRESSI> costi_espressi = new List<COSTI_ESPRESSI>();
                COSTI_ESPRESSI my_ce = new COSTI_ESPRESSI();

                foreach (var row in tb.Rows)
                {
                    my_ce = F_record_Row_LanlenorCostiEspressi(row as DataRow);
                    costi_espressi.Add(my_ce);
                }

                if (costi_espressi.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from COSTI_ESPRESSI").Wait();
                    App.myDB._database.InsertAllAsync(costi_espressi, true).Wait();

                    costi_espressi.Clear();
                    costi_espressi = null;
                }
                my_ce = null;
            }
            else if (tb.TableName == "LANLENOR_CALCOLO_DATE")
            {
                List<CALCOLO_DATE> cdate = new List<CALCOLO_DATE>();
                CALCOLO_DATE my_cd = new CALCOLO_DATE();

                foreach (var row in tb.Rows)
                {
                    my_cd = F_record_Row_LanlenorCalcoloDate(row as DataRow);
                    cdate.Add(my_cd);
                }

                if (cdate.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from CALCOLO_DATE").Wait();
                    App.myDB._database.InsertAllAsync(cdate, true).Wait();

                    cdate.Clear();

                    cdate = null;
                }
                my_cd = null;
            }
            else if (tb.TableName == "LANLENOR_SIACLIF")
            {
                List<SIACLIF> my_cliclis = new List<SIACLIF>();
                SIACLIF my_cli = new SIACLIF();

                foreach (var row in tb.Rows)
                {
                    my_cli = F_record_Row_Siaclif(row as DataRow);
                    my_cliclis.Add(my_cli);
                }

                if (my_cliclis.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIACLIF").Wait();
                    App.myDB._database.InsertAllAsync(my_cliclis, true).Wait();

                    my_cliclis.Clear();
                    my_cliclis = null;
                }
                my_cli = null;
            }
            else if (tb.TableName == "LANLENOR_SIADES")
            {
                List<SIADES> my_dess = new List<SIADES>();
                SIADES my_cli = new SIADES();

                foreach (var row in tb.Rows)
                {
                    my_cli = F_record_Row_Siades(row as DataRow);
                    my_dess.Add(my_cli);
                }

                if (my_dess.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIADES").Wait();
                    App.myDB._database.InsertAllAsync(my_dess, true).Wait();

                    my_dess.Clear();
                    my_dess = null;
                }
                my_cli = null;
            }
            else if (tb.TableName == "LANLENOR_SIAPREDET")
            {
                List<SIAPREDET> my_predets = new List<SIAPREDET>();
                SIAPREDET my_pre = new SIAPREDET();

                foreach (var row in tb.Rows)
                {
                    my_pre = F_record_Row_LanlenorPredet(row as DataRow);
                    my_predets.Add(my_pre);
                }

                if (my_predets.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAPREDET").Wait();
                    App.myDB._database.InsertAllAsync(my_predets, true).Wait();

                    my_predets.Clear();
                    my_predets = null;
                }
                my_pre = null;
            }
            else if (tb.TableName == "LANLENOR_SIAPRETES")
            {
                List<SIAPRETES> my_pretes = new List<SIAPRETES>();
                SIAPRETES my_pre = new SIAPRETES();

                foreach (var row in tb.Rows)
                {
                    my_pre = F_record_Row_LanlenorPretes(row as DataRow);
                    my_pretes.Add(my_pre);
                }

                if (my_pretes.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIAPRETES").Wait();
                    App.myDB._database.InsertAllAsync(my_pretes, true).Wait();

                    my_pretes.Clear();
                    my_pretes = null;
                }
                my_pre = null;
            }
            else if (tb.TableName == "LANLENOR_SIASTRA")
            {
                List<SIASTRA> my_strs = new List<SIASTRA>();
                SIASTRA my_s = new SIASTRA();
                // A 1-based running counter passed to the mapper with each row: the first row
                // receives 1, the second 2, and so on in the table's row order.
                int xx = 1;
                foreach (var row in tb.Rows)
                {
                    my_s = F_record_Row_LanlenorStra(row as DataRow, xx);
                    xx = xx + 1;
                    my_strs.Add(my_s);
                }

                if (my_strs.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SIASTRA").Wait();
                    App.myDB._database.InsertAllAsync(my_strs, true).Wait();

                    my_strs.Clear();
                    my_strs = null;
                }
                my_s = null;
            }
            else if (tb.TableName == "LANLENOR_SOTTOREPARTI")
            {
                List<SOTTOREPARTI> my_stores = new List<SOTTOREPARTI>();
                SOTTOREPARTI my_rec_sottoreparti = new SOTTOREPARTI();

                foreach (var row_sottorep in tb.Rows)
                {
                    my_rec_sottoreparti = F_record_Row_Sottoreparti(row_sottorep as DataRow);
                    // The mapper can return null; such rows are skipped rather than inserted.
                    if (my_rec_sottoreparti != null)
                    {
                        // Rows are unique by macro, department and sub-department code; the first
                        // occurrence wins.
                        if (my_stores.Where(ee => ee.Codicemacro == my_rec_sottoreparti.Codicemacro && ee.Codicereparto == my_rec_sottoreparti.Codicereparto && ee.Codicesottoreparto == my_rec_sottoreparti.Codicesottoreparto).Count() == 0)
                        {
                            my_stores.Add(my_rec_sottoreparti);
                        }
                    }
                }

                if (my_stores.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SOTTOREPARTI").Wait();
                    App.myDB._database.InsertAllAsync(my_stores, true).Wait();

                    my_stores.Clear();
                    my_stores = null;

                }
                my_rec_sottoreparti = null;
            }
            else if (tb.TableName == "LANLENOR_TESTATA_DOCUMENTI")
            {
                List<Testata_Documenti> my_Testa_document = new List<Testata_Documenti>();
                Testata_Documenti my_rec_testata_Documenti = new Testata_Documenti();

                foreach (var row_testaDoc in tb.Rows)
                {

                    my_rec_testata_Documenti = F_record_Row_TestataDocumenti(row_testaDoc as DataRow);

                    // Headers repeating a year and document number already collected are skipped,
                    // keeping the first one received.
                    if (my_Testa_document.Where(aa => aa.ANNO == my_rec_testata_Documenti.ANNO && aa.NumeroDocumento == my_rec_testata_Documenti.NumeroDocumento).Count() <= 0)
                    {
                        my_Testa_document.Add(my_rec_testata_Documenti);
                    }
                }
                if (my_Testa_document.Count > 0)
                {
                    // With this flag, every stored header is deleted. Otherwise only headers dated
                    // on or after the Data_Aggiornamento day are removed, the same rule used for
                    // document lines.
                    if (App.MyApplication.Lorbedor_Lek)
                    {
                        App.myDB._database.ExecuteScalarAsync<int>("Delete from TESTATA_DOCUMENTI").Wait();
                    }
                    else
                    {
                        App.myDB._database.ExecuteScalarAsync<int>("Delete from TESTATA_DOCUMENTI where data_documento >='" +
                            App.MyApplication.MyParametry.Data_Aggiornamento.ToString("yyyy-MM-dd 00:00:00") + "'").Wait();
                    }
                    foreach (var my_row in my_Testa_document)
                    {
                        // Inserted one row at a time with replace semantics, so an incoming header
                        // with the same key as a kept older header overwrites it.
                        App.myDB._database.InsertOrReplaceAsync(my_row).Wait();
                    }
                    my_Testa_document.Clear();
                    my_Testa_document = null;

                }
                my_rec_testata_Documenti = null;
            }


            else if (tb.TableName == "LANLENOR_TABELLE")
            {
                List<TABELLE> my_tab = new List<TABELLE>();
                TABELLE my_rec_tabelle = new TABELLE();

                foreach (var row_tab in tb.Rows)
                {

                    my_rec_tabelle = F_record_Row_Tabelle(row_tab as DataRow);
                    // Entries are unique by TIPO and CODICE; the first description seen for each
                    // pair is kept.
                    if (my_tab.Where(ee => ee.TIPO == my_rec_tabelle.TIPO && ee.CODICE == my_rec_tabelle.CODICE).Count() == 0)
                        my_tab.Add(my_rec_tabelle);
                }

                if (my_tab.Count > 0)
                {
                    // The whole TABELLE table is cleared, including any GC entries written earlier
                    // by the GIRI branch in the same transfer.
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from TABELLE ").Wait();
                    // Unless one of the three flags is set, two fixed TPO entries, N and P, are
                    // appended after de-duplication, so they are added even if the received table
                    // already contained TPO rows.
                    if (!App.MyApplication.Cartaria && !App.MyApplication.Raltadex && !App.MyApplication.Briravan)
                    {
                        my_rec_tabelle = new TABELLE();
                        my_rec_tabelle.TIPO = "TPO";
                        my_rec_tabelle.CODICE = "N";
                        my_rec_tabelle.DESCRIZIONE = "NORMALE";
                        my_tab.Add(my_rec_tabelle);
                        my_rec_tabelle = new TABELLE();
                        my_rec_tabelle.TIPO = "TPO";
                        my_rec_tabelle.CODICE = "P";
                        my_rec_tabelle.DESCRIZIONE = "PRENOTAZIONE";
                        my_tab.Add(my_rec_tabelle);
                    }

                    App.myDB._database.InsertAllAsync(my_tab, true).Wait();

                    my_tab.Clear();

                    my_tab = null;
                    my_rec_tabelle = null;
                }
            }

            else if (tb.TableName == "LANLENOR_ANAGRAFICACLIENTI")
            {
                List<AnagraficaClienti> my_clienti = new List<AnagraficaClienti>();
                AnagraficaClienti my_rec_clienti = new AnagraficaClienti();

                int xx = 1;
                foreach (var row_ana in tb.Rows)
                {
                    my_rec_clienti = F_record_Row_Clienti(row_ana as DataRow);

                    // Customers are unique by Codice; a repeated code keeps the first row
                    // received.
                    if (my_clienti.Where(ee => ee.Codice == my_rec_clienti.Codice).Count() == 0)
                        my_clienti.Add(my_rec_clienti);
                    xx = xx + 1;
                }

                if (my_clienti.Count > 0)
                {
                    // With the Cartaria flag, only rows whose stato differs from 'N' are deleted.
                    // Rows with stato 'N', and rows whose stato is NULL (since NULL <> 'N' is not
                    // true in SQL), stay in the table.
                    if (App.MyApplication.Cartaria)
                    {
                        App.myDB._database.ExecuteScalarAsync<int>("Delete from AnagraficaClienti where stato <>'N'").Wait();
                    }
                    else
                    {
                        App.myDB._database.ExecuteScalarAsync<int>("Delete from AnagraficaClienti ").Wait();
                    }
                    App.myDB._database.InsertAllAsync(my_clienti, true).Wait();


                    my_clienti.Clear();
                    my_clienti = null;
                }

                my_rec_clienti = null;


            }

            else if (tb.TableName == "LANLENOR_SCONTI_INT")
            {
                List<LANLENOR_SCONTI_INT> my_sco_int = new List<LANLENOR_SCONTI_INT>();
                LANLENOR_SCONTI_INT my_rec_sco_int = new LANLENOR_SCONTI_INT();
                int xx = 1;
                foreach (var row_sco_int in tb.Rows)
                {
                    my_rec_sco_int = F_record_Row_Sconti_Int(row_sco_int as DataRow);

                    my_sco_int.Add(my_rec_sco_int);
                    xx = xx + 1;
                }

                if (my_sco_int.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from LANLENOR_SCONTI_INT").Wait();
                    App.myDB._database.InsertAllAsync(my_sco_int, true).Wait();
                    my_sco_int.Clear();
                    my_sco_int = null;
                }

                my_rec_sco_int = null;


            }
            else if (tb.TableName == "LANLENOR_SCONTI")
            {
                List<SCONTI> my_sco_int = new List<SCONTI>();
                SCONTI my_rec_sco_int = new SCONTI();
                int xx = 1;
                foreach (var row_sco_int in tb.Rows)
                {
                    my_rec_sco_int = F_record_Row_Sconti_Vari(row_sco_int as DataRow);

                    my_sco_int.Add(my_rec_sco_int);
                    xx = xx + 1;
                }

                if (my_sco_int.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from SCONTI").Wait();
                    App.myDB._database.InsertAllAsync(my_sco_int, true).Wait();
                    my_sco_int.Clear();
                    my_sco_int = null;
                }

                my_rec_sco_int = null;


            }
            else if (tb.TableName == "LANLENOR_CODICIEAN")
            {
                List<CODICIEAN> my_ean = new List<CODICIEAN>();

                CODICIEAN my_rec_ean = new CODICIEAN();

                foreach (var row_ean in tb.Rows)
                {
                    my_rec_ean = F_record_Row_CodiciEan(row_ean as DataRow);
                    my_ean.Add(my_rec_ean);
                }
                if (my_ean.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from CODICIEAN").Wait();
                    App.myDB._database.InsertAllAsync(my_ean, true).Wait();

                    my_ean.Clear();
                    my_ean = null;
                }

                my_rec_ean = null;


            }
            else if (tb.TableName == "LANLENOR_ARTICOLI")
            {
                List<ARTICOLI> my_prodotti = new List<ARTICOLI>();

                ARTICOLI my_rec_articoli = new ARTICOLI();

                foreach (var row_art in tb.Rows)
                {
                    my_rec_articoli = F_record_Row_Articoli(row_art as DataRow);
                    // Articles are unique by Codice; later rows with the same code are ignored.
                    if (my_prodotti.Where(ee => ee.Codice == my_rec_articoli.Codice).Count() == 0)
                        my_prodotti.Add(my_rec_articoli);
                }

                if (my_prodotti.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from ARTICOLI").Wait();
                    App.myDB._database.InsertAllAsync(my_prodotti, true).Wait();

                    my_prodotti.Clear();

                    my_prodotti = null;

                }
                my_rec_articoli = null;


            }
            #endregion

            // Starts a second, separate chain. A name handled by the first chain cannot match
            // here, so at most one branch of this chain runs.
            if (tb.TableName == "LANLENOR_LISTINIABILITATI")
            {

                List<LISTINIABILITATI> my_lista = new List<LISTINIABILITATI>();
                LISTINIABILITATI my_rec_lista = new LISTINIABILITATI();

                foreach (var row_lista in tb.Rows)
                {
                    my_rec_lista = F_record_Row_ListiniAbilitati(row_lista as DataRow);

                    my_lista.Add(my_rec_lista);
                }

                if (my_lista.Count > 0)
                {
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from LISTINIABILITATI").Wait();
                    App.myDB._database.InsertAllAsync(my_lista, true).Wait();

                    my_lista.Clear();
                    my_lista = null;

                }
                my_rec_lista = null;


            }
            else if (tb.TableName == "LANLENOR_CANVASSM")
            {
                List<FieldCustomer.Models.CANVASSM> my_products_M = new List<FieldCustomer.Models.CANVASSM>();
                FieldCustomer.Models.CANVASSM my_recm_prodotti = new FieldCustomer.Models.CANVASSM();

                foreach (var row_par_promo_m in tb.Rows)
                {
                    // Each row becomes one CANVASSM header; there is no duplicate check, so
                    // duplicate keys in the source reach InsertAllAsync unchanged.
                    my_recm_prodotti = F_record_Row_Canvassm(row_par_promo_m as DataRow);


                    my_products_M.Add(my_recm_prodotti);
                }
                if (my_products_M.Count > 0)
                {
                    // Set only when rows were received, so an empty CANVASSM table leaves the flag
                    // as it was before the call.
                    acquisito_canvass = true;
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from CANVASSM").Wait();
                    App.myDB._database.InsertAllAsync(my_products_M, true).Wait();


                    my_products_M.Clear();

                    my_products_M = null;

                }
                // Runs even when no rows arrived. It drops every CANVASSM row whose al value is at
                // or before the start of yesterday, so an entry ending yesterday at midnight is
                // removed while one ending today is kept.
                App.myDB._database.ExecuteScalarAsync<int>("Delete from CANVASSM where al <='" + (DateTime.Today.AddDays(-1)).ToString("yyyy-MM-dd 00:00:00") + "'").Wait();

                // Checks whether the company name in the parameters contains either of two fixed
                // substrings, ignoring case through ToUpper.
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LORBEDOR") >= 0 || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                {
                    // Marks with Flag1 'P' the CANVASSM rows whose ID also appears in SIAPRETES,
                    // so SIAPRETES should already be loaded when CANVASSM is processed.
                    App.myDB._database.ExecuteScalarAsync<int>("Update CANVASSM set Flag1= 'P' where ID in (select ID from SIAPRETES) ").Wait();
                }

                my_recm_prodotti = null;
            }
            else if (tb.TableName == "LANLENOR_CANVASSD")
            {
                List<CANVASSD> my_products_D = new List<CANVASSD>();
                my_recd_prodotti = new CANVASSD();
                List<TABELLE> my_tab = new List<TABELLE>();
                List<FieldCustomer.Models.CANVASSM> canvassm = new List<FieldCustomer.Models.CANVASSM>();
                // The current CANVASSM rows are loaded before mapping and passed to the detail
                // mapper, so CANVASSM should be refreshed before CANVASSD in the same transfer.
                canvassm = App.myDB._database.QueryAsync<FieldCustomer.Models.CANVASSM>("select * from CANVASSM").Result.ToList();
                List<ARTICOLI> my_prodotti = new List<ARTICOLI>();
                foreach (var row_par_promo_d in tb.Rows)
                {

                    var my_row = (DataRow)row_par_promo_d;
                    // Each detail row is mapped with its own Flag value, the preloaded CANVASSM
                    // list, the empty my_tab list and two empty strings.
                    my_recd_prodotti = F_record_Row_Canvassd(my_row, my_row["Flag"].ToString(), canvassm, my_tab, "", "");

                    my_products_D.Add(my_recd_prodotti);
                }

                if (my_products_D.Count > 0)
                {

                    // Like the header branch, this marks that canvass data was acquired only when
                    // at least one detail row was received.
                    acquisito_canvass = true;
                    App.myDB._database.ExecuteScalarAsync<int>("Delete from CANVASSD").Wait();
                    App.myDB._database.InsertAllAsync(my_products_D, true).Wait();
                    my_products_D.Clear();
                    my_products_D = null;
                    canvassm.Clear();
                    canvassm = null;
                    if (my_prodotti != null)
                    {
                        my_prodotti.Clear();
                    }
                    if (my_tab != null)
                    {
                        my_tab.Clear();
                    }
                }

            }


            // Runs after every call, whatever the table name. It removes CANVASSD rows whose id is
            // absent from CANVASSM, so details orphaned by the CANVASSM date purge or by a new
            // header set disappear. By SQL NOT IN rules, a NULL id in canvassm makes the test
            // unknown for every row, and then nothing is deleted.
            App.myDB._database.ExecuteScalarAsync<int>("Delete from CANVASSD where id not in (select id from canvassm)").Wait();
            my_recd_prodotti = null;



        }

    }
}
