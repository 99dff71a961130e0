/*
 * Turns rows of ADO.NET DataTables into typed records for visit schedules, discount banks, product
 * ranges, article formats, agents and discounts, and shifts a sales history record. Each mapping
 * method is static and independent: it reads the named columns of one DataRow, swaps DBNull for a
 * default, trims most strings and returns a new object. Some fields are read or derived only under
 * the App.MyApplication flags Cartaria and Lorbedor_Lek, or under the configured company name, so
 * the same row layout can load differently per installation. Shifta_Storico is the only instance
 * method and changes the record passed in, in place.
 */
using Rebex.Net;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Data;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {

        /// <summary>
        /// Builds a GIRVIS from one row; a DBNull day becomes 7, while progressive and week become
        /// 1. Numeric columns go through ToString and Convert.ToInt32, so a non-numeric text value
        /// throws FormatException instead of taking the default.
        /// </summary>
        static GIRVIS F_record_Row_Girvis(DataRow dtrow)
        {
            GIRVIS recordLocal = new GIRVIS();
            {
                recordLocal.CLIENTE = dtrow["CLIENTE"] == DBNull.Value ? "" : dtrow["CLIENTE"].ToString().Trim();
                // Example: a cell holding " 3 " is trimmed to "3" and gives 3, and a DBNull cell
                // gives 7.
                recordLocal.GIORNO = dtrow["GIORNO"] == DBNull.Value ? (int)7 : Convert.ToInt32(dtrow["GIORNO"].ToString().Trim());
                recordLocal.PROGRESSIVO = dtrow["PROGRESSIVO"] == DBNull.Value ? (int)1 : Convert.ToInt32(dtrow["PROGRESSIVO"].ToString().Trim());
                recordLocal.SETTIMANA = dtrow["SETTIMANA"] == DBNull.Value ? (int)1 : Convert.ToInt32(dtrow["SETTIMANA"].ToString());
                recordLocal.AGENTE = "";
                // The agent column is read only when Cartaria is on, so tables without it still
                // load in other setups; otherwise AGENTE keeps the empty string set above.
                if (App.MyApplication.Cartaria == true)
                {
                    recordLocal.AGENTE = dtrow["Agente"] == DBNull.Value ? "" : dtrow["AGENTE"].ToString();
                }
                return recordLocal;
            }
        }

        /// <summary>
        /// Maps a discount bank row into SCONTI, filling only the first discount slot (from
        /// "Sconto"), the commission and the suggested price; the other discount slots, the price
        /// and the net flag are fixed to zero or empty. A missing DAL becomes DateTime.MinValue and
        /// a missing AL becomes DateTime.MaxValue, so a row with no dates covers every date. Dates
        /// and numbers are parsed from their string form with the current culture.
        /// </summary>
        static SCONTI F_record_Row_BancaSconti(DataRow dtrow)
        {
            SCONTI recordLocal = new SCONTI
            {
                Tipo = dtrow["TipoOrdine"] == DBNull.Value ? "" : dtrow["TipoOrdine"].ToString().Trim(),
                Gruppo = dtrow["Codicelistino"] == DBNull.Value ? "" : dtrow["Codicelistino"].ToString().Trim(),
                Codicearticolo = dtrow["Codicearticolo"] == DBNull.Value ? "" : dtrow["Codicearticolo"].ToString().Trim(),
                DataInizio = dtrow["DAL"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DAL"].ToString()),
                DataFine = dtrow["AL"] == DBNull.Value ? DateTime.MaxValue : Convert.ToDateTime(dtrow["AL"].ToString()),
                Flagnetto = "",
                Prezzo = 0,
                ScontoP1 = dtrow["Sconto"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Sconto"].ToString()),
                ScontoP2 = 0,
                ScontoP3 = 0,
                ScontoP4 = 0,
                Provvigione = dtrow["Provvigione"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Provvigione"].ToString()),
                PrezzoConsigliato = dtrow["PrezzoConsigliato"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["PrezzoConsigliato"].ToString())
            };
            return recordLocal;
        }

        /// <summary>
        /// Builds a product range entry whose validity window is set from the moment of loading,
        /// not from the row: from 30 days before now to 300 days after. Type is always "P", and
        /// contract fields are always empty.
        /// </summary>
        static SIAGAMMA F_record_Row_Gamme(DataRow dtrow)
        {
            SIAGAMMA recordLocal = new SIAGAMMA();
            {
                recordLocal.ARTICOLO = dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
                recordLocal.CodiceGamma = dtrow["CODICEGAMMA"] == DBNull.Value ? "" : dtrow["CODICEGAMMA"].ToString();
                recordLocal.AL = DateTime.Now.AddDays(300);
                recordLocal.DAL = DateTime.Now.AddDays(-30);
                recordLocal.CODICE_CONTRATTO = "";
                recordLocal.DESCRIZIONE_CONTRATTO = "";
                recordLocal.Tipo = "P";
                recordLocal.Giacenza = 0;

                // Stock is loaded only under Cartaria; in every other setup it stays 0.
                if (App.MyApplication.Cartaria == true)
                {
                    try
                    {
                        recordLocal.Giacenza = dtrow["DISPON"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["DISPON"].ToString());
                    }
                    catch
                    {

                    }

                }
            }
            return recordLocal;
        }

        /// <summary>
        /// Only the article and format columns are read; FORNITORE is always left empty.
        /// </summary>
        static SIAFORART F_record_Row_Forart(DataRow dtrow)
        {
            SIAFORART recordLocal = new SIAFORART
            {
                Articolo = dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim(),
                FORNITORE = "",
                FORMATO = dtrow["FORMATO"] == DBNull.Value ? "" : dtrow["FORMATO"].ToString().Trim()
            };
            return recordLocal;
        }

        /// <summary>
        /// Builds an AGENTI record and derives its terminal code from the agent code according to
        /// the active installation flag. It normalizes the four discount type columns and copies
        /// limits and permissions, with DBNull turned into "" or 0.
        /// </summary>
        static AGENTI F_record_Row_Agenti(DataRow dtrow)
        {
            AGENTI recordLocal = new AGENTI
            {
                CODICE = dtrow["Codice"] == DBNull.Value ? "" : dtrow["Codice"].ToString().Trim(),

                NOME_AGENTE = dtrow["Nome_agente"] == DBNull.Value ? "" : dtrow["Nome_agente"].ToString().Trim(),
            };

            // Lorbedor_Lek is tested first, so if both flags are on, the zero prefix wins.
            // Example: code "123" gives terminal "0123".
            if (App.MyApplication.Lorbedor_Lek == true)
            {
                recordLocal.TERMINALE = "0" + recordLocal.CODICE;
            }
            else if (App.MyApplication.Cartaria == true)
            {
                // Takes the three characters at index 3 to 5. Example: "ABC123XY" gives "123". A
                // code shorter than six characters, including the "" from DBNull, throws
                // ArgumentOutOfRangeException.
                recordLocal.TERMINALE = recordLocal.CODICE.Substring(3, 3);
            }
            else
            {
                recordLocal.TERMINALE = recordLocal.CODICE;
            }

            recordLocal.LISTINO_BASE = dtrow["Listino_Base"] == DBNull.Value ? "" : dtrow["Listino_Base"].ToString().Trim();
            recordLocal.TIPOSCONTO1 = dtrow["TIPOSCONTO1"] == DBNull.Value ? "" : dtrow["TIPOSCONTO1"].ToString().Trim();
            // A percent sign or a blank type is stored as "P", and any other value is kept as
            // read. Examples: "%" gives "P", "" gives "P", "V" stays "V".
            if (recordLocal.TIPOSCONTO1 == "%" || recordLocal.TIPOSCONTO1.Trim() == "")
            {
                recordLocal.TIPOSCONTO1 = "P";
            }

            // Discount types 2 to 4 follow the same "%"-or-blank-to-"P" rule as type 1.
            recordLocal.TIPOSCONTO2 = dtrow["TIPOSCONTO2"] == DBNull.Value ? "" : dtrow["TIPOSCONTO2"].ToString().Trim();
            if (recordLocal.TIPOSCONTO2 == "%" || recordLocal.TIPOSCONTO2.Trim() == "")
            {
                recordLocal.TIPOSCONTO2 = "P";
            }
            recordLocal.TIPOSCONTO3 = dtrow["TIPOSCONTO3"] == DBNull.Value ? "" : dtrow["TIPOSCONTO3"].ToString().Trim();
            if (recordLocal.TIPOSCONTO3 == "%" || recordLocal.TIPOSCONTO3.Trim() == "")
            {
                recordLocal.TIPOSCONTO3 = "P";
            }
            recordLocal.TIPOSCONTO4 = dtrow["TIPOSCONTO4"] == DBNull.Value ? "" : dtrow["TIPOSCONTO4"].ToString().Trim();
            if (recordLocal.TIPOSCONTO4 == "%" || recordLocal.TIPOSCONTO4.Trim() == "")
            {
                recordLocal.TIPOSCONTO4 = "P";
            }
            recordLocal.SCONTO_BASE = dtrow["SCONTO_BASE"] == DBNull.Value ? "" : dtrow["SCONTO_BASE"].ToString().Trim();
            recordLocal.Filiale = dtrow["FILIALE"] == DBNull.Value ? "" : dtrow["FILIALE"].ToString().Trim();
            // The average margin is not read from the row and always starts at 0.
            recordLocal.MARGINE_MEDIO = 0;
            recordLocal.MAGAZZINO = dtrow["MAGAZZINO"] == DBNull.Value ? "" : dtrow["MAGAZZINO"].ToString().Trim();
            recordLocal.ABILITATOPROMO = dtrow["ABILITATOPROMO"] == DBNull.Value ? "" : dtrow["ABILITATOPROMO"].ToString().Trim();
            recordLocal.ABILITATOPRENOTAZIONI = dtrow["ABILITATOPRENOTAZIONI"] == DBNull.Value ? "" : dtrow["ABILITATOPRENOTAZIONI"].ToString().Trim();
            // DBNull gives 0; any other value is parsed from its string form, so a decimal
            // separator that does not match the current culture can throw or misread.
            recordLocal.VALOREABBUONOMASSIMO = dtrow["VALOREABBUONOMASSIMO"] == DBNull.Value ? (double)0 : Convert.ToDouble(dtrow["VALOREABBUONOMASSIMO"].ToString());
            recordLocal.LIMITEINFERIORE = dtrow["LIMITEINFERIORE"] == DBNull.Value ? (double)0 : Convert.ToDouble(dtrow["LIMITEINFERIORE"].ToString());
            recordLocal.LIMITESUPERIORE = dtrow["LIMITESUPERIORE"] == DBNull.Value ? (double)0 : Convert.ToDouble(dtrow["LIMITESUPERIORE"].ToString());
            // Both bank fields are filled from the same GESTITOBANCA column, untrimmed, so they
            // hold equal values after loading.
            recordLocal.GESTITOBANCA = dtrow["GESTITOBANCA"] == DBNull.Value ? "" : dtrow["GESTITOBANCA"].ToString();
            recordLocal.GESTITOBANCA2 = dtrow["GESTITOBANCA"] == DBNull.Value ? "" : dtrow["GESTITOBANCA"].ToString();

            return recordLocal;
        }

        /// <summary>
        /// Maps a row of internal discounts with five discount slots and five flags. Text columns
        /// are read without a DBNull check; DBNull.ToString() yields "", so nulls become empty
        /// strings. Both dates default to DateTime.MinValue when null, unlike the discount bank
        /// mapping where a missing end date means MaxValue.
        /// </summary>
        static LANLENOR_SCONTI_INT F_record_Row_Sconti_Int(DataRow dtrow)
        {
            LANLENOR_SCONTI_INT recordLocal = new LANLENOR_SCONTI_INT
            {
                Tipo = dtrow["Tipo"].ToString().Trim(),
                Codicearticolo = dtrow["Codicearticolo"].ToString().Trim(),
                CodiceSconto = dtrow["Codicesconto"].ToString().Trim(),
                DataFine = dtrow["DataFine"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataFine"].ToString()),
                DataInizio = dtrow["DataInizio"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataInizio"].ToString()),
                FlagSc1 = dtrow["FlagSc1"].ToString().Trim(),
                FlagSc2 = dtrow["FlagSc2"].ToString().Trim(),
                FlagSc3 = dtrow["FlagSc3"].ToString().Trim(),
                FlagSc4 = dtrow["FlagSc4"].ToString().Trim(),
                FlagSc5 = dtrow["FlagSc5"].ToString().Trim(),
                Fscia = dtrow["Fscia"].ToString().Trim(),
                Gruppo = dtrow["Gruppo"].ToString().Trim(),
                Marchio = dtrow["Marchio"].ToString().Trim(),
                Prezzo = dtrow["Prezzo"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString().Trim()),
                ScontoP1 = dtrow["ScontoP1"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString().Trim()),
                ScontoP2 = dtrow["ScontoP2"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP2"].ToString().Trim()),
                ScontoP3 = dtrow["ScontoP3"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP3"].ToString().Trim()),
                ScontoP4 = dtrow["ScontoP4"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP4"].ToString().Trim()),
                ScontoP5 = dtrow["ScontoP5"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP5"].ToString().Trim())
            };
            return recordLocal;
        }

        /// <summary>
        /// Keeps a four-slot purchase history in my_old_rec (current, then 2, 3, 4) and folds in
        /// my_rec_cli only if it is strictly newer. On a shift, every series listed slides down one
        /// slot and the old slot 4 is lost; for the series copied from my_rec_cli, the new value
        /// fills the first slot. Nothing is returned; the caller's object changes in place.
        /// </summary>
        public void Shifta_Storico(STORICO my_old_rec, STORICO my_rec_cli)
        {
            // Runs before the date check, so UnitaVendita4 is non-null on return even when no
            // shift happens.
            if (my_old_rec.UnitaVendita4 == null)
            {
                my_old_rec.UnitaVendita4 = "";
            }

            // Strictly greater: with an old date of day 10, a new date of day 12 shifts, but
            // another day-10 purchase or an earlier one leaves the history unchanged.
            if (my_rec_cli.DataAcquisto > my_old_rec.DataAcquisto)
            {

                // Copies run from the oldest slot toward the newest; in the reverse order, slot 2
                // would be overwritten before its value moved to slot 3.
                my_old_rec.DataAcquisto4 = my_old_rec.DataAcquisto3;
                my_old_rec.DataAcquisto3 = my_old_rec.DataAcquisto2;
                my_old_rec.DataAcquisto2 = my_old_rec.DataAcquisto;
                my_old_rec.DataAcquisto = my_rec_cli.DataAcquisto;

                my_old_rec.Listino4 = my_old_rec.Listino3;
                my_old_rec.Listino3 = my_old_rec.Listino2;
                my_old_rec.Listino2 = my_old_rec.Listino;
                my_old_rec.Listino = my_rec_cli.Listino;

                my_old_rec.Costo4 = my_old_rec.Costo3;
                my_old_rec.Costo3 = my_old_rec.Costo2;
                my_old_rec.Costo2 = my_old_rec.Costo1;

                my_old_rec.QtaVenduta4 = my_old_rec.QtaVenduta3;
                my_old_rec.QtaVenduta3 = my_old_rec.QtaVenduta2;
                my_old_rec.QtaVenduta2 = my_old_rec.QtaVenduta;
                my_old_rec.QtaVenduta = my_rec_cli.QtaVenduta;

                my_old_rec.Omaggi4 = my_old_rec.Omaggi3;
                my_old_rec.Omaggi3 = my_old_rec.Omaggi2;
                my_old_rec.Omaggi2 = my_old_rec.Omaggi;
                my_old_rec.Omaggi = my_rec_cli.Omaggi;

                my_old_rec.UnitaVendita4 = my_old_rec.UnitaVendita3;
                my_old_rec.UnitaVendita3 = my_old_rec.UnitaVendita2;
                my_old_rec.UnitaVendita2 = my_old_rec.UnitaVendita;
                my_old_rec.UnitaVendita = my_rec_cli.UnitaVendita;

                my_old_rec.UvOma4 = my_old_rec.UvOma3;
                my_old_rec.UvOma3 = my_old_rec.UvOma2;
                my_old_rec.UvOma2 = my_old_rec.UvOma;
                my_old_rec.UvOma = my_rec_cli.UvOma;

                my_old_rec.Prezzo4 = my_old_rec.Prezzo3;
                my_old_rec.Prezzo3 = my_old_rec.Prezzo2;
                my_old_rec.Prezzo2 = my_old_rec.Prezzo;
                my_old_rec.Prezzo = my_rec_cli.Prezzo;

                // For discounts, the slot number is the last digit: ScontoP14 is slot 4 of
                // discount 1, and ScontoP1 is its current value.
                my_old_rec.ScontoP14 = my_old_rec.ScontoP13;
                my_old_rec.ScontoP13 = my_old_rec.ScontoP12;
                my_old_rec.ScontoP12 = my_old_rec.ScontoP1;
                my_old_rec.ScontoP1 = my_rec_cli.ScontoP1;

                my_old_rec.ScontoP24 = my_old_rec.ScontoP23;
                my_old_rec.ScontoP23 = my_old_rec.ScontoP22;
                my_old_rec.ScontoP22 = my_old_rec.ScontoP2;
                my_old_rec.ScontoP2 = my_rec_cli.ScontoP2;

                my_old_rec.ScontoP34 = my_old_rec.ScontoP33;
                my_old_rec.ScontoP33 = my_old_rec.ScontoP32;
                my_old_rec.ScontoP32 = my_old_rec.ScontoP3;
                my_old_rec.ScontoP3 = my_rec_cli.ScontoP3;

                my_old_rec.ScontoP44 = my_old_rec.ScontoP43;
                my_old_rec.ScontoP43 = my_old_rec.ScontoP42;
                my_old_rec.ScontoP42 = my_old_rec.ScontoP4;
                my_old_rec.ScontoP4 = my_rec_cli.ScontoP4;

                my_old_rec.ScontoP54 = my_old_rec.ScontoP53;
                my_old_rec.ScontoP53 = my_old_rec.ScontoP52;
                my_old_rec.ScontoP52 = my_old_rec.ScontoP5;
                my_old_rec.ScontoP5 = my_rec_cli.ScontoP5;

                // For promotions the current slot is InPromo1, not an unsuffixed name.
                my_old_rec.InPromo4 = my_old_rec.InPromo3;
                my_old_rec.InPromo3 = my_old_rec.InPromo2;
                my_old_rec.InPromo2 = my_old_rec.InPromo1;
                my_old_rec.InPromo1 = my_rec_cli.InPromo1;
            }
        }

        /// <summary>
        /// Maps a general discount row into SCONTI with four percentage slots and both dates
        /// defaulting to DateTime.MinValue. Value discount, gift quantities, net price, commission
        /// and suggested price are always zero or empty. The price is read only when the configured
        /// company name contains "DIAMETRO" in any letter case, because ToUpper is applied before
        /// IndexOf.
        /// </summary>
        static SCONTI F_record_Row_Sconti_Vari(DataRow dtrow)
        {
            SCONTI recordLocal = new SCONTI();
            // These text columns have no DBNull check; a null cell gives "" because
            // DBNull.ToString() returns an empty string.
            recordLocal.Tipo = dtrow["Tipo"].ToString().Trim();
            recordLocal.Codicearticolo = dtrow["Codicearticolo"].ToString().Trim();
            recordLocal.Gruppo = dtrow["Gruppo"].ToString().Trim();
            recordLocal.DataFine = dtrow["DataFine"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataFine"].ToString());
            recordLocal.DataInizio = dtrow["DataInizio"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataInizio"].ToString());
            recordLocal.ScontoP1 = dtrow["ScontoP1"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString().Trim());
            recordLocal.ScontoP2 = dtrow["ScontoP2"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP2"].ToString().Trim());
            recordLocal.ScontoP3 = dtrow["ScontoP3"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP3"].ToString().Trim());
            recordLocal.ScontoP4 = dtrow["ScontoP4"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP4"].ToString().Trim());
            recordLocal.ScontoV = 0;
            recordLocal.OmaggiQ1 = 0;
            recordLocal.OmaggiQ2 = 0;
            recordLocal.OmaggiQ3 = 0;
            recordLocal.OmaggiQ4 = 0;
            recordLocal.OmaggiQ5 = 0;
            recordLocal.OmaggiQ6 = 0;
            recordLocal.OmaggiQ7 = 0;
            recordLocal.Prezzo = 0;
            // Any company name containing the word passes, since IndexOf finds it at any position;
            // for every other company the price stays at the 0 set just above.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DIAMETRO") >= 0)
            {
                recordLocal.Prezzo = dtrow["Prezzo"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString().Trim());
            }
            recordLocal.Flagnetto = "";
            recordLocal.Prezzonetto = 0;
            recordLocal.FlagMerce = "";
            recordLocal.Provvigione = 0;
            recordLocal.PrezzoConsigliato = 0;
            return recordLocal;
        }

    }
}
