/*
 * Turns fixed-width text records into CANVASSM and ARTICOLI objects, and keeps a few bookkeeping
 * values in the PARAMETRI table of the local SQLite database. Both parsers cut the record by
 * character position. Some positions follow a running cursor pp and others are fixed columns.
 * Global switches on App.MyApplication and its MyParametry settings pick widths and columns, so
 * the same line can parse differently from one installation to another. The database helpers call
 * sqlite-net async methods on the shared _database connection and block on Wait, so callers get
 * results synchronously. SetDateSQLTime_Min builds the timestamp text that Aggiorna_Data_Iniz
 * writes.
 */
using System;
using FieldCustomer.Models;
using SQLite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

#nullable disable
namespace FieldCustomer.General
{
    public partial class Cl_Database
    {

        /// <summary>
        /// Parses one promotion header record laid out in fixed columns: ID 0-9, progressive 10,
        /// description 11-60, start and end dates 61-76, then channel, branch, agent, customer,
        /// threshold and flags up to column 124. A line shorter than 10 characters returns null. A
        /// line that passes that check but ends before column 125 makes Substring throw
        /// ArgumentOutOfRangeException, which is not caught here. Fields past column 125 are read
        /// only when the length checks below allow it.
        /// </summary>
        private CANVASSM F_record_Testatacanvass(string ss)
        {
            // Cursor that each field advances by its own width, so every Substring starts where
            // the previous field ended.
            int pp;
            if (ss.Length < 10)
                return null;
            CANVASSM ok = new CANVASSM();
            pp = 0;
            ok.ID = ss.Substring(pp, 10).Trim();
            pp = pp + 10;
            ok.PROGRESSIVO = ss.Substring(pp, 1).Trim();
            pp = pp + 1;
            ok.DESCRIZIONE = SafeTrim(ss.Substring(pp, 50));
            pp = pp + 50;
            // Each date is eight characters that go through GetDateValue and then
            // Convert.ToDateTime; a value that does not convert throws out of this method.
            ok.Dal = Convert.ToDateTime(GetDateValue(ss.Substring(pp, 8).Trim(), false));
            pp = pp + 8;
            ok.Al = Convert.ToDateTime(GetDateValue(ss.Substring(pp, 8).Trim(), false));
            pp = pp + 8;
            // Sconto and Omaggi have no column in the record and start at zero.
            ok.Sconto = 0;
            ok.Omaggi = 0;
            ok.Tutti = ss.Substring(pp, 1);
            pp = pp + 1;
            ok.Canale = ss.Substring(pp, 4);
            pp = pp + 4;
            ok.Filiale = ss.Substring(pp, 6).Trim();
            pp = pp + 6;
            ok.Agente = ss.Substring(pp, 10).Trim();
            pp = pp + 10;
            ok.Tipocliente = ss.Substring(pp, 1);
            pp = pp + 1;
            ok.Cliente = ss.Substring(pp, 10).Trim();
            pp = pp + 10;
            // Convert.ToInt32 accepts surrounding spaces but throws on an all-blank or non-numeric
            // field, and nothing here catches it.
            ok.Soglia = Convert.ToInt32(ss.Substring(pp, 5));
            pp = pp + 5;
            ok.Tiposconto = ss.Substring(pp, 1);
            pp = pp + 1;
            // These properties have no column in the fixed part of the record, so they are set
            // empty rather than left null.
            ok.Ok = "";
            ok.Obbligatorio = "";
            ok.AZZERA_SC1 = "";
            ok.AZZERA_SC2 = "";
            ok.AZZERA_SC3 = "";
            ok.AZZERA_SC4 = "";
            ok.AZZERA_SC5 = "";
            ok.Sottocanale = ss.Substring(pp, 4);
            pp = pp + 4;
            ok.Tipologia = ss.Substring(pp, 4);
            pp = pp + 4;
            ok.Flag1 = "";
            ok.Flag2 = "";
            ok.Flag3 = "";
            ok.Flag4 = "";
            ok.Flag5 = "";
            ok.Flag6 = "";
            // Flag7 and Flag8 sit at columns 123 and 124, the last fixed fields; pp ends at 125.
            ok.Flag7 = ss.Substring(pp, 1);
            pp = pp + 1;
            ok.Flag8 = ss.Substring(pp, 1);
            pp = pp + 1;
            ok.Descrizionecanale = "";
            ok.Nomeagente = "";
            ok.Nomecliente = "";
            ok.Listino = "";
            ok.Filiale2 = "";
            ok.Listino = "";
            // Filiale2 occupies columns 380-385 and is read only when the line reaches them;
            // otherwise it stays empty.
            if (ss.Length >= 386)
                ok.Filiale2 = ss.Substring(380, 6);
            if (ss.Length >= 393)
            {
                // The price list code starts at column 386 in both cases, but MARCHISPA makes it
                // 10 characters wide instead of 8.
                if (App.MyApplication.MARCHISPA)
                    ok.Listino = ss.Substring(386, 10).Trim();
                else
                    ok.Listino = ss.Substring(386, 8).Trim();
            }
            // NOTA_CANVASS is the 250-character block that follows Flag8 at column 125, kept
            // without trimming.
            if (ss.Length > 210)
            {
                ok.NOTA_CANVASS = ss.Substring(125, 250);
            }
            // With VALDATEC set, the ID itself carries a code. For an ID longer than six
            // characters whose characters 3-5 are blank, the first three become Listino; otherwise
            // the first six replace the Cliente read from its own column. For example, ID "AB1
            // 7788" gives Listino "AB1".
            if (App.MyApplication.VALDATEC)
            {
                if (ok.ID.Length > 6)
                {
                    if (ok.ID.Substring(3, 3).Trim() == "")
                        ok.Listino = ok.ID.Substring(0, 3).Trim();
                    else
                        ok.Cliente = ok.ID.Substring(0, 6).Trim();
                }
            }
            // These defaults are overwritten from columns 394-396 only for lines longer than 396
            // characters and only when TIPOAZIENDA is STANDARD or empty.
            ok.PREZZIIW = "1";
            ok.Escludi_Sconto_Quantita = "N";
            ok.Escludi_Sconto_Logistico = "N";

            if (ss.Length > 396)
            {
                if (App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD" || App.MyApplication.MyParametry.TIPOAZIENDA == "")
                {
                    ok.PREZZIIW = ss.Substring(394, 1);
                    ok.Escludi_Sconto_Quantita = ss.Substring(395, 1);
                    ok.Escludi_Sconto_Logistico = ss.Substring(396, 1);
                }
            }

            return (ok);

        }

        /// <summary>
        /// Parses one item record. Defaults are set first, so every property has a value even when
        /// its column is missing. The default layout is then read through the cursor pp. Many
        /// fields are wrapped in try/catch and fall back to an empty string, zero or one when the
        /// line is too short or a number does not parse. Opera_Keys widens the code to 25
        /// characters and the classification codes to 6. Two Tipo_Azienda values use a short layout
        /// that returns early. The setting-specific blocks near the end overwrite earlier fields,
        /// so their order decides the final values.
        /// </summary>
        private ARTICOLI F_record_Articoli(string ss)
        {
            int pp;
            // A line under 15 characters cannot hold even the item code, so it yields null.
            if (ss.Length < 15)
                return null;

           

            ARTICOLI ok = new ARTICOLI();
            ok.SCONTOMAX = 0;
            ok.COEMARCHI = 0;
            ok.DESUMMARCHI = "";
            ok.descrizione2 = "";
            ok.descrizione2 = "";
            ok.capacita = 0;
            ok.CODICE_AZIENDA = "";
            ok.escludi_assortimento = "";
            ok.BRAND = "";
            ok.FORMATO = "";
            ok.QXPAL = 1;
            ok.Fiocco = "";
            ok.Margine_minimo = 0;
            ok.Blocca_Margine_Minimo = "";
            ok.Margine_Massimo = 0;
            ok.Blocca_Margine_Massimo = "";
            ok.ESCLUDI_CALCOLO_MARGINE = "";
            ok.QTAMINSCQTA = 0;
            // BLOCCA_OMAGGIO starts as "S"; only a few settings below read it from the record.
            ok.BLOCCA_OMAGGIO = "S";
            ok.InizArticolo = "";
            ok.InizFornitore = "";
            ok.Linea = "";
            ok.DataMinima = DateTime.MinValue;
            ok.ControlloPaia = false;
            // This read has no try/catch, so for this Tipo_Azienda a line shorter than 312
            // characters throws out of the method.
            if (App.MyApplication.Tipo_Azienda == "GARROREN")
            {
                ok.CODICE_AZIENDA = this.SafeTrim(ss.Substring(311, 1)).Trim();
            }
            pp = 0;
            try
            {
                ok.Codice = this.SafeTrim(ss.Substring(pp, 15).Trim());
            }
            catch
            {
                ok.Codice = "";
            }

            // When the Societa name contains this text and the line is longer than 705 characters,
            // the code comes from the 50-character block at column 704 instead. The cursor still
            // advances by the normal code width.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LANRATO") >= 0 && ss.Length > 705)
            {
                ok.Codice = (this.SafeTrim(ss.Substring(704, 50).Trim()).Trim());
            }

            // Opera_Keys codes are 25 characters wide, so every cursor-relative field after this
            // point moves ten columns to the right.
            if (App.MyApplication.Opera_Keys)
            {
                ok.Codice = this.SafeTrim(ss.Substring(pp, 25).Trim());
                pp = pp + 25;
            }
            else
                pp = pp + 15;
            // These two Tipo_Azienda values use a 30-character description; every other value uses
            // 40.
            if (App.MyApplication.Tipo_Azienda == "ELLELIX" || App.MyApplication.Tipo_Azienda == "ELLELIX2")
            {
                ok.Descrizione = this.SafeTrim(ss.Substring(pp, 30).Trim());
                pp = pp + 30;

            }
            else
            {
                try
                {
                    // In the default layout the description is the 40 characters after the code,
                    // joined by a space to the 40 characters at column 179. If the line ends
                    // before column 219, the second Substring throws and the catch clears
                    // Descrizione, even though the first part was read. The other Tipo_Azienda
                    // value and Opera_Keys keep that second text in descrizione2 instead;
                    // Opera_Keys takes 30 characters at column 211.
                    ok.Descrizione = this.SafeTrim(ss.Substring(pp, 40).Trim());
                    if (App.MyApplication.Tipo_Azienda != "ALNEZO" && App.MyApplication.Opera_Keys == false)
                        ok.Descrizione = this.SafeTrim(ss.Substring(pp, 40).Trim()) + " " + this.SafeTrim(ss.Substring(179, 40).Trim());
                    else
                    if (App.MyApplication.Opera_Keys)
                        ok.descrizione2 = this.SafeTrim(ss.Substring(211, 30).Trim());
                    else
                        ok.descrizione2 = this.SafeTrim(ss.Substring(179, 40).Trim());
                }
                catch
                {
                    ok.Descrizione = "";
                }
                pp = pp + 40;
            }
            try
            {
                // Pieces per pack, three digits. A parse failure, a short line or a zero all end
                // as 1, and one Tipo_Azienda forces 1, so QConf is never zero at this point. For
                // example, "012" gives 12.
                ok.QConf = Convert.ToInt32(ss.Substring(pp, 3));
                if (App.MyApplication.Tipo_Azienda == "VALDATEC")
                    ok.QConf = 1;
            }
            catch
            {
                ok.QConf = 1;

            }
            if (ok.QConf == 0)
                ok.QConf = 1;
            pp = pp + 3;
            // CodSconto1 comes from a fixed column (61 by default, 51 for one Tipo_Azienda) except
            // in the ELL…2 short layout, which uses the cursor. The cursor still moves by three in
            // every case.
            try
            {
                if (App.MyApplication.Tipo_Azienda == "ELLELIX")
                    ok.CodSconto1 = ss.ToString().Substring(51, 3).Trim();
                else if (App.MyApplication.Tipo_Azienda == "ELLELIX2")
                    ok.CodSconto1 = ss.ToString().Substring(pp, 3).Trim();
                else
                    ok.CodSconto1 = ss.ToString().Substring(61, 3).Trim();
            }
            catch
            {
                ok.CodSconto1 = "";
            }
            pp = pp + 3;
            // CodSconto2 sits at column 64 by default and at column 74 in the short layout.
            try
            {
                if (App.MyApplication.Tipo_Azienda == "ELLELIX" || App.MyApplication.Tipo_Azienda == "ELLELIX2")
                    ok.CodSconto2 = ss.ToString().Substring(74, 3).Trim();
                else
                    ok.CodSconto2 = ss.ToString().Substring(64, 3).Trim();
            }
            catch
            {
                ok.CodSconto2 = "";
            }
            // After these two steps pp is 67 in the default layout, the same column CodPromo is
            // read from.
            pp = pp + 3;
            pp = pp + 3;
            try
            {
                if (App.MyApplication.Tipo_Azienda == "ELLELIX" || App.MyApplication.Tipo_Azienda == "ELLELIX2")
                    ok.CodPromo = ss.ToString().Substring(pp, 3).Trim();
                else
                    ok.CodPromo = ss.ToString().Substring(67, 3).Trim();
                // With Opera_Keys the promo code is six characters at column 67, and the cursor
                // moves by six to match.
                if (App.MyApplication.Opera_Keys)
                    ok.CodPromo = ss.ToString().Substring(67, 6).Trim();
            }
            catch
            {
                ok.CodPromo = "";
            }
            if (App.MyApplication.Opera_Keys)
                pp = pp + 6;
            else
                pp = pp + 3;

            // For this Tipo_Azienda the cursor jumps to column 60, and the classification codes
            // are read from there.
            if (App.MyApplication.Tipo_Azienda == "ELLELIX")
                pp = 60;
            try
            {
                // With Sposta_Livello the macro department takes six characters and the cursor
                // gets three extra, while the sub-department is left empty below.
                if (App.MyApplication.MyParametry.Sposta_Livello)
                {
                    ok.Macroreparto = ss.ToString().Substring(pp, 6).Trim();
                    pp = pp + 3;
                }
                else
                    ok.Macroreparto = ss.ToString().Substring(pp, 3).Trim();

                // Opera_Keys reads the macro department again at six characters, replacing either
                // width above.
                if (App.MyApplication.Opera_Keys)
                    ok.Macroreparto = ss.ToString().Substring(pp, 6).Trim();

            }
            catch
            {
                ok.Macroreparto = "";
            }
            if (App.MyApplication.Opera_Keys)
                pp = pp + 6;
            else
                pp = pp + 3;

            try
            {
                ok.Reparto = ss.ToString().Substring(pp, 3).Trim();
                if (App.MyApplication.Opera_Keys)
                    ok.Reparto = ss.ToString().Substring(pp, 6).Trim();
            }
            catch
            {
                ok.Reparto = "";
            }

            if (App.MyApplication.Opera_Keys)
                pp = pp + 6;
            else
                pp = pp + 3;

            try
            {
                if (App.MyApplication.MyParametry.Sposta_Livello)
                    ok.Sottoreparto = "";
                else
                    ok.Sottoreparto = ss.ToString().Substring(pp, 3).Trim();

                if (App.MyApplication.Opera_Keys)
                    ok.Sottoreparto = ss.ToString().Substring(pp, 6).Trim();

            }
            catch
            {
                ok.Sottoreparto = "";
            }

            if (App.MyApplication.Opera_Keys)
                pp = pp + 6;
            else
                pp = pp + 3;

            // FlagPubbl follows the cursor in the short layout and is read from the fixed column
            // 330 otherwise.
            if (App.MyApplication.Tipo_Azienda == "ELLELIX" || App.MyApplication.Tipo_Azienda == "ELLELIX2")
            {
                try
                {
                    ok.FlagPubbl = ss.ToString().Substring(pp, 1).Trim();
                }
                catch
                {
                    ok.FlagPubbl = "";
                }
            }
            else
            {
                try
                {
                    ok.FlagPubbl = ss.ToString().Substring(330, 1).Trim();
                }
                catch
                {
                    ok.FlagPubbl = "";
                }
            }
            pp = pp + 1;
            // The cursor resets to a fixed column for IVA: 71 in the short layout, 103 for
            // Opera_Keys, 81 otherwise. The fields read so far therefore do not move the position
            // of IVA.
            if (App.MyApplication.Tipo_Azienda == "ELLELIX" || App.MyApplication.Tipo_Azienda == "ELLELIX2")
                pp = 71;
            else
            {
                if (App.MyApplication.Opera_Keys)
                    pp = 103;
                else
                    pp = 81;
            }
            try
            {
                // IVA is a two-digit Int16; a failure gives 0.
                ok.IVA = Convert.ToInt16(ss.ToString().Substring(pp, 2));
            }
            catch
            {
                ok.IVA = 0;
            }
            pp = pp + 2;
            try
            {
                ok.FlagDisp = ss.ToString().Substring(pp, 1).Trim();
            }
            catch
            {
                ok.FlagDisp = "";
            }
            pp = pp + 1;
            // In the default layout, the ten characters skipped after FlagDisp hold the nine-digit
            // ettolitri value at column 84 and its sign at column 93, which are parsed further
            // down.
            pp = pp + 10;
            try
            {
                ok.EAN = ss.ToString().Substring(pp, 13).Trim();
            }
            catch
            {
                ok.EAN = "";
            }
            pp = pp + 13;

            // Linea is three characters at column 73 when the line is longer than 80; the short
            // layout clears it again below.
            if (ss.Length > 80)
                ok.Linea = ss.ToString().Substring(73, 3).Trim();

            // The short layout has no tax, weight or unit columns. It fills fixed defaults (carton
            // unit CT, piece unit PZ, QxcC equal to the pack quantity read above) and returns
            // here. That skips everything below, including the upper-casing and the final
            // CodSconto1 fallback.
            if (App.MyApplication.Tipo_Azienda == "ELLELIX" || App.MyApplication.Tipo_Azienda == "ELLELIX2")
            {
                ok.Tassa = 0;
                ok.PesoPezzo = 0;
                ok.Accisa = 0;
                ok.Contrassegno = 0;
                ok.CONAI = 0;
                ok.UM = "CT";
                ok.PesoCartone = 0;
                ok.QxcC = ok.QConf;
                ok.UMStandard = "C";
                // The second value switches to unit sales: QConf becomes 1 and the standard unit
                // becomes U, while QxcC keeps the pack size. For example, a pack field of "012"
                // gives QxcC 12 and QConf 1.
                if (App.MyApplication.Tipo_Azienda == "ELLELIX2")
                {
                    ok.QConf = 1;
                    ok.UMStandard = "U";
                }
                else
                    ok.QConf = ok.QConf;
                ok.QxcM = 1;
                ok.CategoriaBorsellino = "";
                ok.Fornitore = "";
                ok.QxcM = 1;
                ok.Sottolinea = "";
                ok.Linea = "";
                ok.MinORd = 1;
                ok.PesoPezzo = 0;
                ok.Fornitore = "";
                ok.UV1 = "";
                ok.UV2 = "";
                ok.EANPezzo = "";
                ok.Sottolinea = "";
                ok.DesMin = "PZ";
                ok.DesConf = "CT";
                ok.DesCluster = "";
                ok.FlagPeso = "";
                ok.FlagPesovar = "";
                ok.ettolitri = 0;
                ok.articolosconto = ok.Codice;
                ok.costo = 0;
                ok.notaarticolo = "";
                if (App.MyApplication.Tipo_Azienda == "ELLELIX2")
                {
                    // Ettolitri comes from columns 112-117, and the 60 characters at column 121
                    // replace the description only when they are not blank. These reads have no
                    // try, so a non-numeric volume throws.
                    if (ss.Length > 150)
                    {
                        ok.ettolitri = Convert.ToDouble(ss.Substring(112, 6).Trim());
                        if (ss.Substring(121, 60).Trim() != "")
                            ok.Descrizione = this.SafeTrim(ss.Substring(121, 60).Trim());
                    }
                    if (ss.Length > 181)
                        ok.Fiocco = ss.Substring(181, 1).Trim();
                }
                // For a Societa name containing this text, the pack quantity and the carton
                // quantity come from six-digit fields at columns 755 and 761; each is replaced by
                // 1 when zero.
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DRAVOZO") >= 0)
                {
                    if (ss.Length >= 765)
                    {
                        ok.QConf = Convert.ToInt32(ss.Substring(755, 6));
                        ok.QxcC = Convert.ToInt32(ss.Substring(761, 6));
                        if (ok.QConf == 0)
                            ok.QConf = 1;
                        if (ok.QxcC == 0)
                            ok.QxcC = 1;
                    }
                }
                return (ok);

            }

            // From here the default layout uses fixed columns: four money fields start at column
            // 115, with widths of 13, 13, 13 and 10.
            pp = 115;
            try
            {
                // GetDecimalValue is called with 4 and true, and its result is divided by 10000,
                // so a returned 12500 becomes 1.25. Any failure gives 0; the same pattern applies
                // to Accisa, Contrassegno and CONAI.
                ok.Tassa = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pp, 13), 4, true)) / 10000;
            }
            catch
            {
                ok.Tassa = 0;
            }
            pp = pp + 13;
            try
            {
                ok.Accisa = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pp, 13), 4, true)) / 10000;
            }
            catch
            {
                ok.Accisa = 0;
            }
            pp = pp + 13;
            try
            {
                ok.Contrassegno = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pp, 13), 4, true)) / 10000;
            }
            catch
            {
                ok.Contrassegno = 0;
            }
            pp = pp + 13;
            try
            {
                ok.CONAI = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pp, 10), 4, true)) / 10000;
            }
            catch
            {
                ok.CONAI = 0;
            }

            pp = pp + 10;
            // Opera_Keys reads the unit of measure at column 186 instead of 164.
            if (App.MyApplication.Opera_Keys)
                pp = 186;
            try
            {
                ok.UM = ss.ToString().Substring(pp, 2).Trim();
            }
            catch
            {
                ok.UM = "";
            }
            pp = pp + 2;
            // UV1 and UV2 occupy two characters each but are set empty rather than read.
            ok.UV1 = "";
            pp = pp + 2;
            ok.UV2 = "";
            pp = pp + 2;
            try
            {
                ok.EANPezzo = ss.ToString().Substring(pp, 13).Trim();
            }
            catch
            {
                ok.EANPezzo = "";
            }
            pp = pp + 13;
            // The cursor resets to column 219 (241 for Opera_Keys) whatever was read before, which
            // fixes the position of the weight columns.
            pp = 219;
            if (App.MyApplication.Opera_Keys)
                pp = 241;
            try
            {
                // Piece weight is seven characters divided by 1000, so a returned 1500 becomes
                // 1.5. Zero or a failure ends as 1.
                ok.PesoPezzo = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pp, 7), 3, false)) / 1000;
            }
            catch
            {
                ok.PesoPezzo = 0;
            }
            if (ok.PesoPezzo == 0)
                ok.PesoPezzo = 1;
            pp = pp + 7;
            try
            {
                // Carton weight is six characters with no extra scaling. Two Tipo_Azienda values
                // replace it below with a four-digit integer at column 344 or 226.
                ok.PesoCartone = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pp, 6), 2, false));
            }
            catch
            {
                ok.PesoCartone = 0;
            }

            if (App.MyApplication.Tipo_Azienda == "ALNEZO")
            {
                try
                {
                    ok.PesoCartone = Convert.ToInt32(ss.ToString().Substring(344, 4));
                }
                catch
                {
                    ok.PesoCartone = 0;
                }
            }

            if (App.MyApplication.Tipo_Azienda == "VALDATEC")
            {
                try
                {
                    ok.PesoCartone = Convert.ToInt32(ss.ToString().Substring(226, 4));
                }
                catch
                {
                    ok.PesoCartone = 0;
                }
            }

            // Six carton-weight characters plus twenty unread ones bring pp to 252 in the default
            // layout; Opera_Keys jumps to 274 instead.
            pp = pp + 6;
            pp = pp + 20;
            if (App.MyApplication.Opera_Keys)
                pp = 274;
            try
            {
                // Units per carton, four characters. A failure gives 1, but a parsed zero stays
                // zero here.
                ok.QxcC = Convert.ToInt32(GetDecimalValue(ss.Substring(pp, 4), 0, false));
            }
            catch
            {
                ok.QxcC = 1;
            }
            pp = pp + 4;
            try
            {
                ok.QxcM = Convert.ToInt32(GetDecimalValue(ss.Substring(pp, 3), 0, false));
                if (App.MyApplication.Tipo_Azienda == "VALDATEC")
                    ok.QxcM = 1;
            }
            catch
            {
                ok.QxcM = 1;
            }
            pp = pp + 3;

            try
            {
                ok.CategoriaBorsellino = ss.ToString().Substring(pp, 2).Trim();
            }
            catch
            {
                ok.CategoriaBorsellino = "";
            }

            // Two single characters after the category are skipped, so Fornitore starts at column
            // 263 in the default layout and at 285 with Opera_Keys.
            pp = pp + 2;
            pp = pp + 1;
            pp = pp + 1;

            try
            {
                ok.Fornitore = this.SafeTrim(ss.Substring(pp, 10).Trim());
            }
            catch
            {
                ok.Fornitore = "";
            }
            pp = pp + 10;
            try
            {
                ok.Sottolinea = this.SafeTrim(ss.ToString().Substring(pp, 4).Trim());
                if (App.MyApplication.Opera_Keys)
                    ok.Sottolinea = this.SafeTrim(ss.ToString().Substring(pp, 6).Trim());
            }
            catch
            {
                ok.Sottolinea = "";
            }
            if (App.MyApplication.Opera_Keys)
                pp = pp + 6;
            else
                pp = pp + 4;
            try
            {
                ok.DesConf = this.SafeTrim(ss.ToString().Substring(pp, 2).Trim());
                // For one Tipo_Azienda, blank pack and piece units become CT and PZ. The empty
                // catch blocks leave the previous value in place when a read fails.
                if (App.MyApplication.Tipo_Azienda == "ALNEZO" && ok.DesConf == "")
                    ok.DesConf = "CT";
            }
            catch
            {
            }
            pp = pp + 2;
            try
            {
                ok.DesMin = this.SafeTrim(ss.ToString().Substring(pp, 2).Trim());
                if (App.MyApplication.Tipo_Azienda == "ALNEZO" && ok.DesMin == "")
                    ok.DesMin = "PZ";

            }
            catch
            {
            }
            pp = pp + 2;
            try
            {
                ok.QxCCluster = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pp, 5), 0, false));
            }
            catch
            {
                ok.QxCCluster = 1;
            }
            pp = pp + 5;
            try
            {
                ok.DesCluster = this.SafeTrim(ss.Substring(pp, 2)).Trim();
            }
            catch
            {
            }
            pp = pp + 2;
            // MinORd is preset to 1 so that a failed parse keeps 1. The cursor is not advanced
            // after this field.
            ok.MinORd = 1;
            try
            {
                ok.MinORd = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pp, 3), 0, false));
            }
            catch
            {
            }

            // Outside Opera_Keys the cursor jumps to column 291 for the weight flags; with
            // Opera_Keys it continues from where the cluster fields left it.
            if (App.MyApplication.Opera_Keys == false)
                pp = 291;
            try
            {
                ok.FlagPeso = ss.Substring(pp, 1).Trim();
            }
            catch
            {
            }
            pp = pp + 1;
            try
            {
                ok.FlagPesovar = ss.Substring(pp, 1).Trim();
            }
            catch
            {
            }
            pp = pp + 1;
            try
            {
                // The standard unit is column 293 (315 for Opera_Keys). For one Tipo_Azienda a
                // blank value is derived from QxcC: for example, QxcC 6 gives C and QxcC 1 gives
                // U.
                ok.UMStandard = this.SafeTrim(ss.Substring(293, 1)).Trim();
                if (App.MyApplication.Opera_Keys)
                {
                    ok.UMStandard = this.SafeTrim(ss.Substring(315, 1)).Trim();
                    pp = 315;
                }
                if (App.MyApplication.Tipo_Azienda == "ALNEZO" && ok.UMStandard == "")
                {
                    if (ok.QxcC > 1)
                        ok.UMStandard = "C";
                    else
                        ok.UMStandard = "U";
                }
            }
            catch
            {
            }
            pp = pp + 1;
            try
            {
                // scontomerce is the single character at column 349, the same column where
                // articolosconto starts below.
                ok.scontomerce = ss.ToString().Substring(349, 1).Trim();
            }
            catch
            {
                ok.scontomerce = "";
            }

            pp = pp + 1;

            try
            {
                // Nine characters from column 84 are parsed with the current culture's number
                // format, and a "-" at column 93 negates the result. Any failure gives 0.
                ok.ettolitri = Convert.ToDouble(ss.ToString().Substring(84, 9));
                if (ss.ToString().Substring(93, 1) == "-")
                    ok.ettolitri = -ok.ettolitri;
            }
            catch
            {
                ok.ettolitri = 0;
            }
            pp = pp + 8;

            ok.articolosconto = ok.Codice;

            // The discount item code is 15 characters at column 349, and a blank value falls back
            // to Codice. Opera_Keys always uses Codice. For one Societa name, a discount item
            // equal to Codice sets Fiocco to S. When the read fails, the value preset just above
            // remains.
            try
            {
                ok.articolosconto = ss.ToString().Substring(349, 15).Trim();
                if (App.MyApplication.Opera_Keys)
                    ok.articolosconto = ok.Codice;
                if (App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("ZALVEVEL") >= 0 && ok.articolosconto == ok.Codice)
                    ok.Fiocco = "S";
                if (ok.articolosconto.Trim() == "")
                    ok.articolosconto = ok.Codice;
            }
            catch
            {
            }

            pp = pp + 15;

            try
            {
                ok.notaarticolo = "";
            }
            catch
            {
            }

            try
            {
                // Cost is ten characters at column 649, passed to GetDecimalValue with 3 and true
                // and divided by 1000; a failure gives 0. Later blocks may replace it.
                ok.costo = Convert.ToDouble(GetDecimalValue(ss.Substring(649, 10), 3, true)) / 1000;
            }
            catch
            {
                ok.costo = 0;
            }

            pp = pp + 4;

            // An empty category, including one from a failed read, becomes "01".
            if (ok.CategoriaBorsellino.Trim() == "")
                ok.CategoriaBorsellino = "01";

            // For this Tipo_Azienda with lines longer than 636 characters: maximum discount and
            // coefficient at columns 625 and 630, each divided by 100, and a unit at 636. Longer
            // lines also give Sottolinea at 639, a twelve-digit cost at 641 divided by 1000, and
            // BLOCCA_OMAGGIO at 653. There is no try here, so a bad number throws.
            if (App.MyApplication.Tipo_Azienda == "ALNEZO")
            {
                if (ss.Length > 636)
                {
                    ok.SCONTOMAX = Convert.ToDouble(GetDecimalValue(ss.Substring(625, 5), 2, false)) / 100;
                    ok.COEMARCHI = Convert.ToDouble(GetDecimalValue(ss.Substring(630, 6), 2, false)) / 100;
                    ok.DESUMMARCHI = ss.Substring(636, 2);
                    if (ss.Length > 643)
                    {
                        ok.Sottolinea = ss.Substring(639, 2).Trim();
                        ok.costo = Convert.ToDouble(ss.Substring(641, 12)) / 1000;
                    }
                    if (App.MyApplication.Tipo_Azienda == "ALNEZO")
                    {
                        if (ss.Length >= 654)
                            ok.BLOCCA_OMAGGIO = ss.Substring(653, 1).Trim();
                    }
                }
            }

            // Unless ValleNix is set, both descriptions are upper-cased. Descriptions assigned
            // later by the Societa-specific blocks are not upper-cased.
            if (!App.MyApplication.ValleNix)
            {
                ok.Descrizione = ok.Descrizione.ToUpper();
                ok.descrizione2 = ok.descrizione2.ToUpper();
            }
            if (App.MyApplication.ValleNix)
            {
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("RALDEVIO") >= 0)
                {
                    if (ss.Length >= 867)
                    {
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("RALDEVIO") >= 0)
                        {
                            // The record flag is inverted: S in the record clears BLOCCA_OMAGGIO,
                            // and any other character sets it to S.
                            ok.BLOCCA_OMAGGIO = ss.Substring(867, 1).Trim();
                            if (ok.BLOCCA_OMAGGIO == "S")
                                ok.BLOCCA_OMAGGIO = "";
                            else
                                ok.BLOCCA_OMAGGIO = "S";
                        }
                    }
                }
            }
            if (App.MyApplication.Tipo_Azienda == "" || App.MyApplication.Tipo_Azienda == "STANDARD")
            {
                try
                {
                    // Capacity is eight digits divided by 100000, so "00150000" gives 1.5; a
                    // failure gives 0.
                    ok.capacita = (Convert.ToDouble(ss.Substring(294, 8)) / 100000);
                }
                catch
                {
                    ok.capacita = 0;
                }
            }

            if (App.MyApplication.Tipo_Azienda == "ALNEZO")
            {
                if (ss.Length > 638)
                    ok.escludi_assortimento = ss.Substring(638, 1);
            }

            // Only for an empty Tipo_Azienda. The catch swallows errors, so fields assigned before
            // a failing conversion keep their new values and the rest keep their defaults.
            if (App.MyApplication.Tipo_Azienda == "")
            {
                if (ss.Length > 637)
                {
                    try
                    {
                        ok.FORMATO = ss.Substring(624, 6).Trim().Trim();
                        ok.BRAND = ss.Substring(630, 6).Trim().Trim();
                        ok.QXPAL = Convert.ToDouble(ss.Substring(636, 7)) / 10000;
                        ok.QTAMINSCQTA = Convert.ToDouble(ss.Substring(643, 6));
                    }
                    catch
                    { }
                }
            }

            // With Zalterel, cost and the minimum and maximum margins are nine-digit values
            // divided by 1000, each followed by a one-character lock flag. These conversions are
            // not caught.
            if (App.MyApplication.Zalterel)
            {
                if (ss.Length >= 679)
                {
                    ok.costo = Convert.ToDouble(ss.Substring(641, 9)) / 1000;
                    ok.Margine_minimo = Convert.ToDouble(ss.Substring(659, 9)) / 1000;
                    ok.Blocca_Margine_Minimo = ss.Substring(668, 1);
                    ok.Margine_Massimo = Convert.ToDouble(ss.Substring(669, 9)) / 1000;
                    if (ss.Length > 678)
                        ok.Blocca_Margine_Massimo = ss.Substring(678, 1);
                    if (ss.Length >= 680)
                        ok.ESCLUDI_CALCOLO_MARGINE = ss.Substring(679, 1);
                }
            }
            // With Torbenor, piece weight is divided by units per carton, with a zero guarded to 1
            // first; for example, 6 and 12 give 0.5.
            if (App.MyApplication.Torbenor)
            {
                
                if (ok.QxcC == 0)
                    ok.QxcC = 1;
                ok.PesoPezzo = ok.PesoPezzo / ok.QxcC;
            }
            // With TALRIRO, CodSconto1 becomes the untrimmed ten characters at column 667, and
            // DesCluster comes from column 110.
            if (App.MyApplication.TALRIRO)
            {
                if (ss.Length > 676)
                {
                    ok.CodSconto1 = ss.Substring(667, 10);
                    ok.DesCluster = ss.Substring(110, 2);
                }
            }
            // With ValleNix, Linea is read at column 335 with no length check.
            if (App.MyApplication.ValleNix)
                ok.Linea = ss.Substring(335, 3);
          
            // The Opera_Keys block overwrites earlier values from fixed columns. Each Vendibile
            // flag is true only for the character 1. ControlloPaia accepts 1 or S. MinORd,
            // Fornitore and QxcC are read again, and the cluster, weight and date fields are
            // reset. Its reads are unchecked, so a line shorter than 757 characters throws.
            if (App.MyApplication.Opera_Keys)
            {
                ok.Codice_Taglia = ss.Substring(702, 6);
                ok.Vendibile1 = ss.Substring(708, 1) == "1";
                ok.Vendibile2 = ss.Substring(709, 1) == "1";
                ok.Vendibile3 = ss.Substring(710, 1) == "1";
                ok.Vendibile4 = ss.Substring(711, 1) == "1";
                ok.Vendibile5 = ss.Substring(712, 1) == "1";
                ok.Vendibile6 = ss.Substring(713, 1) == "1";
                ok.Vendibile7 = ss.Substring(714, 1) == "1";
                ok.Vendibile8 = ss.Substring(715, 1) == "1";
                ok.Vendibile9 = ss.Substring(716, 1) == "1";
                ok.Vendibile10 = ss.Substring(717, 1) == "1";
                ok.Vendibile11 = ss.Substring(718, 1) == "1";
                ok.Vendibile12 = ss.Substring(719, 1) == "1";
                ok.Vendibile13 = ss.Substring(720, 1) == "1";
                ok.Vendibile14 = ss.Substring(721, 1) == "1";
                ok.Vendibile15 = ss.Substring(722, 1) == "1";
                ok.Vendibile16 = ss.Substring(723, 1) == "1";
                ok.Vendibile17 = ss.Substring(724, 1) == "1";
                ok.Vendibile18 = ss.Substring(725, 1) == "1";
                ok.Vendibile19 = ss.Substring(726, 1) == "1";
                ok.Vendibile20 = ss.Substring(727, 1) == "1";
                ok.Vendibile21 = ss.Substring(728, 1) == "1";
                ok.Vendibile22 = ss.Substring(729, 1) == "1";
                ok.Vendibile23 = ss.Substring(730, 1) == "1";
                ok.Stagione = ss.Substring(738, 6).Trim();
                ok.ControlloPaia = ss.Substring(744, 1) == "1" || ss.Substring(744, 1) == "S";
                ok.MinORd = Convert.ToInt32(ss.Substring(310, 3));
                ok.Fornitore = ss.Substring(285, 10).Trim();
                ok.QxcC = Convert.ToInt32(ss.Substring(745, 4));
                ok.articolosconto = ok.Codice;

                    ok.DesCluster = "";
                    ok.QxCCluster = 1;
                    ok.PesoPezzo = 1;
                    ok.FlagPeso = "";
                    ok.FlagPesovar = "";
                    ok.DataMinima = DateTime.MinValue;
                    ok.Fiocco = "";
                    // DataMinima is eight characters in day, month, year order (two, two and four
                    // digits). A blank part becomes 0, which the DateTime constructor rejects, so
                    // the catch leaves DateTime.MinValue; an invalid day or month does the same.
                    if (ss.Substring(749, 8).Trim() != "")
                    {
                        try
                        {
                            int gi = (ss.Substring(749, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(749, 2)));
                            int gm = (ss.Substring(751, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(751, 2)));
                            int ga = (ss.Substring(753, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(753, 4)));
                            ok.DataMinima = new DateTime(ga, gm, gi);
                        }
                        catch { }

                    }
                    // Fiocco becomes S when the character at column 757 is 1 or S, and is empty
                    // otherwise.
                    if (ss.Length > 757)
                        ok.Fiocco = ss.Substring(757, 1) == "1" ? "S" : ss.Substring(757, 1) == "S" ? "S" : "";


            }

            // With ValleNix, Fiocco, DataMinima (through F_Convert_Data) and carton weight come
            // from columns 668-685, replacing the earlier values. Stagione is read only when the
            // line reaches column 695.
            if (App.MyApplication.ValleNix)
            {
                ok.Fiocco = ss.Substring(668, 1).Trim();
                ok.DataMinima = F_Convert_Data(ss.Substring(669, 8).Trim());
                ok.PesoCartone = Convert.ToDouble(ss.Substring(677, 9).Trim());
                if (ss.Length >= 695)
                    ok.Stagione = ss.Substring(693, 2);
                

            }
            // For this Societa name, the macro department is nine characters at column 70, and the
            // other two levels are cleared. Lines of at least 865 characters take a 90-character
            // description at column 766.
            if(App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LANRATO")>=0)
            {
                ok.Macroreparto = ss.Substring(70, 9).Trim();
                ok.Reparto = "";
                ok.Sottoreparto = "";
                if (ss.Length >= 865)
                {
                    ok.Descrizione = (this.SafeTrim(ss.Substring(766, 90).Trim()).Trim());
                }
            }

            // For this Societa name with lines longer than 880 characters, the macro department
            // and the department are ten characters each at columns 868 and 878, and the
            // description is 70 characters at column 767.
            if(App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA BIANCA") >= 0)
            {
                if(ss.Length>880)
                {
                    ok.Macroreparto = ss.Substring(868, 10).Trim();
                    ok.Reparto = ss.Substring(878, 10).Trim();
                    ok.Sottoreparto = "";
                    ok.Descrizione = (this.SafeTrim(ss.Substring(767, 70).Trim()));
                }
            }
            // With DRAVOZO, FlagPubbl is the untrimmed character at column 754.
            if (App.MyApplication.DRAVOZO)
            {
                if (ss.Length >= 755)
                    ok.FlagPubbl = ss.Substring(754, 1);
            }

            // When both settings are on, FlagPeso is forced to N whatever the record held.
            if (App.MyApplication.AbilitaTentataVendita)
            {
                if (App.MyApplication.Garroren)
                {
                    ok.FlagPeso = "N";
                }

            }
            // For this Societa name, the pack and carton quantities come from columns 755 and 761;
            // here a zero value is kept as it is.
            if(App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARBETEC")>=0)
            {
                if(ss.Length>765)
                {
                    ok.QConf = Convert.ToInt32(ss.Substring(755, 6).Trim());
                    ok.QxcC = Convert.ToInt32(ss.Substring(761, 6).Trim()) ;
                }
            }
            // For this Societa name under ValleNix, the first discount code takes the department
            // code.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("RALDEVIO") >= 0)
            {
                if (App.MyApplication.ValleNix)
                {
                    ok.CodSconto1 = ok.Reparto;
                }
            }

            // As the final step, an empty CodSconto1 falls back to the item code.
            if (ok.CodSconto1 == "")
                ok.CodSconto1 = ok.Codice;
            return (ok);
        }



        /// <summary>
        /// Formats a DateTime as year-month-day hour:minute:second, with month, day and time parts
        /// padded to two digits, so 9:05:07 becomes 09:05:07. The year is written as its plain
        /// number with no padding. The Convert.ToDateTime call returns the same DateTime, so the
        /// try never changes DATADA.
        /// </summary>
        public static string SetDateSQLTime_Min(DateTime sdate)
        {
            DateTime DATADA = sdate;
            try
            {
                DATADA = Convert.ToDateTime(DATADA);
            }
            catch
            {

            }


            // Each part is padded by hand with a leading zero when it has a single digit, giving
            // the same result as ToString("D2").
            string e_mese = DATADA.Month.ToString();
            if (e_mese.Length < 2)
                e_mese = "0" + e_mese;

            string e_gg = DATADA.Day.ToString();
            if (e_gg.Length < 2)
                e_gg = "0" + e_gg;

            string e_ora = DATADA.Hour.ToString();
            if (e_ora.Length < 2)
                e_ora = "0" + e_ora;

            string e_min = DATADA.Minute.ToString();
            if (e_min.Length < 2)
                e_min = "0" + e_min;
            string e_sec = DATADA.Second.ToString();
            if (e_sec.Length < 2)
                e_sec = "0" + e_sec;
            return (DATADA.Year.ToString() + "-" + e_mese + "-" + e_gg + " " + e_ora + ":" + e_min + ":" + e_sec);
        }

        /// <summary>
        /// Writes the current local time, formatted by SetDateSQLTime_Min, into data_inizializza.
        /// The statement has no WHERE, so every PARAMETRI row is updated, and Wait blocks the
        /// caller until SQLite finishes.
        /// </summary>
        public void Aggiorna_Data_Iniz()
        {
            var t = _database.ExecuteScalarAsync<int>("Update PARAMETRI SET data_inizializza = ?", SetDateSQLTime_Min(DateTime.Now));
            t.Wait();
        }

        /// <summary>
        /// Stores the catalog update time to the minute in every PARAMETRI row. When azzera is
        /// true, all FOTO_ARTICOLI rows are then deleted, after the date has been written.
        /// </summary>
        public void Aggiorna_Data_AggiornaMento_Catalogo(DateTime data_agg, bool azzera)
        {
            var t = _database.ExecuteScalarAsync<int>("Update PARAMETRI SET Data_Aggiornamento_Catalogo = ?", data_agg.ToString("yyyy-MM-dd HH:mm"));
            t.Wait();
            if (azzera)
            {
                t = _database.ExecuteScalarAsync<int>("DELETE FROM   FOTO_ARTICOLI ");
                t.Wait();
            }
        }
        public void Aggiorna_Data_AggiornaMento()
        {
            // The database receives the current date and time to the minute, while the in-memory
            // Data_Aggiornamento below receives DateTime.Today, so the two differ in their time
            // part.
            var t = _database.ExecuteScalarAsync<int>("Update PARAMETRI SET Data_Aggiornamento = ?", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
            t.Wait();
            App.MyApplication.MyParametry.Data_Aggiornamento = DateTime.Today;

        }

        /// <summary>
        /// Increments CONTA_RIC in every PARAMETRI row. Because the addition happens inside a
        /// single SQL statement, no read is needed first.
        /// </summary>
        public void Update_Conta_Ric()
        {
            var t = _database.ExecuteScalarAsync<int>("UPDATE PARAMETRI SET CONTA_RIC = CONTA_RIC+1");
            t.Wait();

        }
        /// <summary>
        /// Returns the first row of TEMP_Testata_Ordine, or null when the table is empty. The query
        /// has no ORDER BY, so when several rows exist, SQLite decides which one comes first.
        /// </summary>
        public TEMP_Testata_Ordine Leggi_Testata_Ordine_TEMP()
        {
            var t = _database.QueryAsync<TEMP_Testata_Ordine>("SELECT * FROM TEMP_Testata_Ordine ");
            t.Wait();
            if (t.Result.Count > 0)
                return (t.Result[0]);
            else
                return (null);
        }


    }
}
