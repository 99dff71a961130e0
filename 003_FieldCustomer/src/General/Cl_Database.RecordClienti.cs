/*
 * Parses one fixed-width customer record string into a new AnagraficaClienti, reading each field
 * with Substring at offsets that depend on application-wide settings: MyParametry.TIPOAZIENDA,
 * MyParametry.Societa and the Opera_Keys, MARCHISPA, ValleNix, Zalterel and Demo flags of
 * App.MyApplication. A running cursor, pos, advances by each field's width, but where layouts
 * diverge it is reset to an absolute offset, and many fields are read straight from fixed
 * positions. Later blocks overwrite values set earlier, so for a field assigned more than once the
 * last matching block decides. Numeric fields are converted inside try/catch and fall back to 0,
 * while many text reads sit outside any try.
 */
using System;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        /// <summary>
        /// Returns null only when ss is shorter than 10 characters. A longer record must still
        /// reach every offset its layout reads without a length guard, such as 974 for the default
        /// Cap, or Substring throws ArgumentOutOfRangeException to the caller.
        /// </summary>
        AnagraficaClienti F_record_Clienti(string ss)
        {
            AnagraficaClienti Dati = new AnagraficaClienti();
            Int32 pos = 0;
            if (ss.Length < 10)
                return null;
            // Defaults for fields the record may not supply. Later blocks overwrite some of them
            // only for particular settings and record lengths; for example, IW, SCONTOIMPIANTI and
            // SCONTOQTA are read only when TIPOAZIENDA is empty or STANDARD and the record is
            // longer than 1226 characters.
            Dati.CODICE_AZIENDA = "";
            Dati.IW = "1";
            Dati.quale_stato = "C";
            Dati.SCONTOIMPIANTI = "";
            Dati.SCONTOQTA = "";
            Dati.IBAN = "";
            Dati.Ispettore = "";
            Dati.OrdiniBloccati = "";
            Dati.NoteFattura = "";
            Dati.NotaCodifica = "";
            Dati.NoteFisseTestata1 = "";
            Dati.NoteFisseTestata2 = "";
            Dati.TipoVisita = "";
            Dati.GiornoVisita = 0;
            Dati.OraVisita = 0;
            Dati.GGVisita = "";
            Dati.InizDestinazione = "";
            Dati.TipoAnagrafica = "D";
            Dati.TolleranzaFido = 0;
            Dati.FlagGestisceFido = "S";
            Dati.FlagBloccoFido = "";
            Dati.GiorniExtraFido = 0;
            Dati.ScontoFisso1 = 0;
            Dati.ScontoFisso2 = 0;
            Dati.MassimoOrdine = 0;
            Dati.MinimoOrdine = 0;
            Dati.ListinoAbilitato1 = "";
            Dati.ListinoAbilitato2 = "";
            Dati.ListinoAbilitato3 = "";
            Dati.ListinoAbilitato4 = "";
            Dati.ListinoAbilitato5 = "";
            Dati.ListinoAbilitato6 = "";
            Dati.ListinoAbilitato7 = "";
            Dati.ListinoAbilitato8 = "";
            Dati.ListinoAbilitato9 = "";
            Dati.ListinoAbilitato10 = "";
            Dati.EMAIL_PEC = "";
            // quale_stato starts as "C". When Societa contains a certain name and the record
            // reaches offset 1274, any character there other than "C" turns it into "P". The
            // length test keeps this read inside shorter records.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LANRATO") >= 0)
                if (ss.Length > 1274)
                    if (ss.Substring(1274, 1) != "C")
                        Dati.quale_stato = "P";
            // The two TIPOAZIENDA values tested here use a 6-character customer code; every other
            // value uses a 10-character code. These two are called the six-character layouts
            // below, and the cursor continues from the end of the code.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                Dati.Codice = ss.Substring(pos, 6).Trim();
                pos = pos + 6;
            }
            else
            {
                Dati.Codice = ss.Substring(pos, 10).Trim();
                pos = pos + 10;
            }
            // Names, street, city and province follow back to back. Traced for the default layout:
            // code 0–9 leaves pos 10, the two 35-character names reach 80, the address reaches
            // 110, the 23-character city reaches 133 and the province reaches 135.
            Dati.RagioneSociale1 = SafeTrim(ss.Substring(pos, 35)).Trim();
            pos = pos + 35;
            Dati.Stato = "";
            Dati.Stato2 = "";
            Dati.RagioneSociale2 = SafeTrim(ss.Substring(pos, 35)).Trim();
            pos = pos + 35;
            Dati.Indirizzo = SafeTrim(ss.Substring(pos, 30)).Trim();
            pos = pos + 30;
            // The city is first read as 23 characters. When Opera_Keys is set it is read again as
            // 25 characters and the cursor moves 2 further, so the province ends at 137 instead of
            // 135.
            Dati.Citta = SafeTrim(ss.Substring(pos, 23)).Trim();
            if (App.MyApplication.Opera_Keys == true)
            {
                Dati.Citta = SafeTrim(ss.Substring(pos, 25)).Trim();
                pos = pos + 25;
            }
            else
                pos = pos + 23;
            Dati.Provincia = SafeTrim(ss.Substring(pos, 2)).Trim();
            pos = pos + 2;
            // Cap is not read in sequence but from an absolute offset. MARCHISPA is checked first,
            // then the TIPOAZIENDA value, then Opera_Keys. The six-character layouts and ValleNix
            // overwrite it again further down.
            if (App.MyApplication.MARCHISPA == true)
                Dati.Cap = ss.Substring(1074, 5).Trim();
            else
            {
                if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX")
                    Dati.Cap = ss.Substring(985, 5).Trim();
                else if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                    Dati.Cap = ss.Substring(953, 5).Trim();
                else
                {
                    if (App.MyApplication.Opera_Keys == true)
                        Dati.Cap = ss.Substring(1051, 5).Trim();
                    else
                        Dati.Cap = ss.Substring(974, 5).Trim();
                }
            }
            // The cursor is set to absolute values matching the province end traced above: 135,
            // 137 with Opera_Keys, or 131 for six-character codes (6+35+35+30+23+2). When both
            // settings apply, the later assignment, 131, wins.
            pos = 135;
            if (App.MyApplication.Opera_Keys == true)
                pos = 137;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                pos = 131;

            // The VAT field is 11 characters, or 25 under Opera_Keys, and pos advances by the
            // width actually used. In the default layout this is 135+11 = 146.
            Dati.Partiva = SafeTrim(ss.Substring(pos, 11)).Trim();
            if (App.MyApplication.Opera_Keys == true)
            {
                Dati.Partiva = SafeTrim(ss.Substring(pos, 25)).Trim();
                pos = pos + 25;
            }
            else
                pos = pos + 11;
            // The payment code is 2 characters in the six-character layouts and 5 otherwise, or 6
            // with Opera_Keys. In the default trace the cursor moves 146 → 151.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                Dati.Pagamento = SafeTrim(ss.Substring(pos, 2)).Trim();
                pos = pos + 2;
            }
            else
            {

                Dati.Pagamento = SafeTrim(ss.Substring(pos, 5)).Trim();
                if (App.MyApplication.Opera_Keys == true)
                {
                    Dati.Pagamento = SafeTrim(ss.Substring(pos, 6)).Trim();
                    pos = pos + 6;
                }
                else
                    pos = pos + 5;
            }

            // When Societa contains a certain name and the record is longer than 1392, the payment
            // code is replaced by 10 characters at 1387. pos is not moved, so the following fields
            // still come after the sequential payment field.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LANRATO") >= 0)
                if (ss.Length > 1392)
                    Dati.Pagamento = SafeTrim(ss.Substring(1387, 10)).Trim();

            // Cash discount is 4 digits with two implied decimals: "0250" gives 250 / 100 = 2.5. A
            // non-numeric field gives 0, and the cursor moves 4 either way (default 151 → 155).
            try
            {
                Dati.ScontoCassa = Convert.ToDouble(ss.ToString().Substring(pos, 4));
                Dati.ScontoCassa = Dati.ScontoCassa / 100;
            }
            catch
            {
                Dati.ScontoCassa = 0;
            }
            pos = pos + 4;
            // In the first six-character layout the pricing block starts at absolute 148. It holds
            // a 2-character channel, a 4-character price list, a 10-character discount, a
            // 4-character special list, a 10-character special discount and a 6-character deposit
            // list, ending at 184. A "9" at 184 turns PagaCauzioni into "N".
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX")
            {
                pos = 148;
                Dati.Canale = SafeTrim(ss.Substring(pos, 2)).Trim();
                pos = pos + 2;
                Dati.CodiceListino = SafeTrim(ss.Substring(pos, 4)).Trim();
                pos = pos + 4;
                Dati.CodiceSconto = SafeTrim(ss.Substring(pos, 10)).Trim();
                pos = pos + 10;
                Dati.CodiceListinoSpeciale = SafeTrim(ss.Substring(pos, 4)).Trim();
                pos = pos + 4;
                Dati.CodiceScontoSpeciale = SafeTrim(ss.Substring(pos, 10)).Trim();
                pos = pos + 10;
                Dati.ListinoCauzioni = SafeTrim(ss.Substring(pos, 6)).Trim();
                pos = pos + 6;
                Dati.PagaCauzioni = "S";
                if (ss.Substring(184, 1).Trim() == "9")
                    Dati.PagaCauzioni = "N";

            }
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                // The second six-character layout has only a 2-character channel at 148 and a
                // 2-character price list at 150. The special list is the price list followed by
                // the channel: list "03" and channel "AB" give "03AB". A blank channel makes it
                // the customer code instead, and pos jumps to 152.
                pos = 148;
                Dati.Canale = SafeTrim(ss.Substring(pos, 2)).Trim();
                pos = pos + 2;
                Dati.CodiceListino = SafeTrim(ss.Substring(pos, 2)).Trim();
                Dati.CodiceSconto = "";
                if (ss.Substring(148, 2).Trim() != "")
                    Dati.CodiceListinoSpeciale = ss.Substring(pos, 2).Trim() + ss.Substring(148, 2).Trim();
                else
                    Dati.CodiceListinoSpeciale = Dati.Codice;
                Dati.CodiceScontoSpeciale = "";
                Dati.ListinoCauzioni = "";
                pos = 152;
            }
            else
            {
                // Default layout traced from 155: channel 4 characters to 159, price list 8 to
                // 167, discount 10 to 177, special list 8 to 185, special discount 10 to 195, then
                // 6 bytes skipped to 201. The byte at 201 is the deposit flag: "9", "N" or blank
                // give "N", and anything else gives "S".
                Dati.Canale = SafeTrim(ss.Substring(pos, 4)).Trim();
                pos = pos + 4;
                Dati.PagaCauzioni = "S";
                if (ss.Substring(201, 1).Trim() == "9" || ss.Substring(201, 1).Trim() == "N" || ss.Substring(201, 1).Trim() == "")
                    Dati.PagaCauzioni = "N";
                // Under MARCHISPA both price lists are 10 characters wide, at absolute 159 and
                // 169. pos still advances by 10 for each, so the following sequential reads stay
                // in step.
                if (App.MyApplication.MARCHISPA == true)
                {
                    Dati.CodiceListino = SafeTrim(ss.Substring(159, 10)).Trim();
                    pos = pos + 10;
                }
                else
                {
                    Dati.CodiceListino = SafeTrim(ss.Substring(pos, 8)).Trim();
                    pos = pos + 8;
                }
                Dati.CodiceSconto = SafeTrim(ss.Substring(pos, 10)).Trim();
                pos = pos + 10;
                if (App.MyApplication.MARCHISPA == true)
                {
                    Dati.CodiceListinoSpeciale = SafeTrim(ss.Substring(169, 10)).Trim();
                    pos = pos + 10;
                }
                else
                {
                    Dati.CodiceListinoSpeciale = SafeTrim(ss.Substring(pos, 8)).Trim();
                    pos = pos + 8;
                }
                Dati.CodiceScontoSpeciale = SafeTrim(ss.Substring(pos, 10)).Trim();
                pos = pos + 10;
                pos = pos + 6;
            }
            // Outside the six-character layouts, the deposit price list comes from absolute 1160;
            // the default pricing branch never sets it.
            if (App.MyApplication.MyParametry.TIPOAZIENDA != "ELLELIX" && App.MyApplication.MyParametry.TIPOAZIENDA != "ELLELIX2")
                Dati.ListinoCauzioni = SafeTrim(ss.Substring(1160, 8)).Trim();
            // This step skips the deposit-flag byte at 201, so the default layout reaches 202.
            // MARCHISPA and the six-character layouts jump to their own absolute starts.
            pos = pos + 1;
            if (App.MyApplication.MARCHISPA == true)
                pos = 206;
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX")
                pos = 185;
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                pos = 153;
            // Default trace: closing days 202–204, one skipped byte, delivery count at 206, phone
            // 207–226 and fax 227–246. This ends at 247, the same value as the absolute reset that
            // follows.
            Dati.Chiusura = SafeTrim(ss.Substring(pos, 3)).Trim();
            pos = pos + 3;
            Dati.FlagPromo = "";
            pos = pos + 1;
            Dati.NumeroCons = SafeTrim(ss.Substring(pos, 1)).Trim();
            pos = pos + 1;
            Dati.Telefono = SafeTrim(ss.Substring(pos, 20)).Trim();
            pos = pos + 20;
            Dati.Fax = SafeTrim(ss.Substring(pos, 20)).Trim();
            pos = pos + 20;
            // Start of the credit block: 247 by default. Opera_Keys, one other TIPOAZIENDA value
            // and then each six-character layout override it in that order, so the last matching
            // test wins.
            pos = 247;
            if (App.MyApplication.Opera_Keys == true)
                pos = 264;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "MARCHI")
                pos = 251;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX")
                pos = 230;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                pos = 198;
            // Credit limits are amount (6), days (3), open items (3) and days overdue (3). Each
            // goes through GetDecimalValue with zero decimals and becomes 0 if conversion throws.
            // Default cursor: 247 → 253 → 256 → 259 → 262.
            try
            {
                Dati.FidoImporto = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pos, 6), 0, false));
            }
            catch
            {
                Dati.FidoImporto = 0;
            }
            pos = pos + 6;
            try
            {
                Dati.FidoGiorni = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pos, 3), 0, false));
            }
            catch
            {
                Dati.FidoGiorni = 0;
            }
            pos = pos + 3;
            try
            {
                Dati.FidoScoperti = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pos, 3), 0, false));
            }
            catch
            {
                Dati.FidoScoperti = 0;
            }
            pos = pos + 3;
            try
            {
                Dati.ScopertiGiorno = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pos, 3), 0, false));
            }
            catch
            {
                Dati.ScopertiGiorno = 0;
            }
            pos = pos + 3;
            // Scaduto, InScadenza, Scadere and Rischio are 18-wide fields read with 4 decimals and
            // divided by 10000, so a returned 1234500 becomes 123.45. Default starts are 262, 280,
            // 298 and 316, ending at 334.
            try
            {
                Dati.Scaduto = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pos, 18), 4, true)) / 10000;
            }
            catch
            {
                Dati.Scaduto = 0;
            }
            pos = pos + 18;
            try
            {
                Dati.InScadenza = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pos, 18), 4, true)) / 10000;
            }
            catch
            {
                Dati.InScadenza = 0;
            }
            pos = pos + 18;
            try
            {
                Dati.Scadere = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pos, 18), 4, true)) / 10000;
            }
            catch
            {
                Dati.Scadere = 0;
            }
            pos = pos + 18;
            try
            {
                Dati.Rischio = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pos, 18), 4, true)) / 10000;
            }
            catch
            {
                Dati.Rischio = 0;
            }
            pos = pos + 18;
            try
            {
                Dati.NumPartite = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pos, 6), 0, true));
            }
            catch
            {
                Dati.NumPartite = 0;
            }
            pos = pos + 6;
            try
            {
                Dati.GiorniPartite = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pos, 6), 0, true));
            }
            catch
            {
                Dati.GiorniPartite = 0;
            }
            // FFIDO is read 6 past GiorniPartite (346 by default, 5 characters) without moving
            // pos. A failed parse leaves it 0, and a negative value is clamped to 0.
            Dati.FFIDO = 0;
            try
            {
                Dati.FFIDO = Convert.ToInt32(GetDecimalValue(ss.ToString().Substring(pos + 6, 5), 0, true));
            }
            catch
            { }
            if (Dati.FFIDO < 0)
                Dati.FFIDO = 0;
            // Skips to the balance: 340 → 352, then steps of 18/6/18/6/18/18/18 reach 454. The
            // slots at 352, 376, 400 and 418 are the ones read later as saldo_assegni,
            // saldo_effetti, saldo_insoluti and saldo_legale.
            pos = pos + 6;
            pos = pos + 6;
            pos = pos + 18;
            pos = pos + 6;
            pos = pos + 18;
            pos = pos + 6;
            pos = pos + 18;
            pos = pos + 18;
            pos = pos + 18;
            // Saldo sits at 454 by default, leaving pos at 472.
            try
            {
                Dati.Saldo = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pos, 18), 4, true)) / 10000;
            }
            catch
            {
                Dati.Saldo = 0;
            }
            pos = pos + 18;
            // For this TIPOAZIENDA value SaldoDoc comes from absolute 857. Otherwise it comes from
            // 472, the same slot read later as saldoextra.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "MARCHI")
                pos = 857;
            try
            {
                Dati.SaldoDoc = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(pos, 18), 4, true)) / 10000;
            }
            catch
            {
                Dati.SaldoDoc = 0;
            }
            pos = pos + 18;
            // Three one-byte credit flags follow SaldoDoc, at 490, 491 and 492 in the default
            // layout. The flagfuorifido test further down checks those same bytes.
            Dati.FlagFidoImporto = SafeTrim(ss.Substring(pos, 1)).Trim();
            pos = pos + 1;
            Dati.FlagFidoGiorni = SafeTrim(ss.Substring(pos, 1)).Trim();
            pos = pos + 1;
            Dati.FlagFidoPartite = SafeTrim(ss.Substring(pos, 1)).Trim();
            pos = pos + 1;
            // The first six-character layout has no branch, times, delivery days or route and
            // jumps to 836. All other layouts read a 6-character branch at 799, then times from
            // 835, or 875 for one TIPOAZIENDA value.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX")
            {
                Dati.FILIALE = "";
                Dati.HMS1 = "";
                Dati.HMS2 = "";
                Dati.GCONSEGNA = "";
                Dati.NUMGIRO = "";
                pos = 836;
            }
            else
            {
                pos = 799;
                Dati.FILIALE = SafeTrim(ss.Substring(pos, 6)).Trim();
                pos = pos + 6;
                pos = 835;
                if (App.MyApplication.MyParametry.TIPOAZIENDA == "MARCHI")
                    pos = 875;
                try
                {
                    // Each time is two 2-character halves joined by a colon: "0830" at the cursor
                    // gives "08:30". If the second half is out of range the whole value becomes
                    // "". If only the first half fails, the result is ":" followed by the second
                    // half.
                    Dati.HMS1 = ss.ToString().Substring(pos, 2);
                }
                catch
                {
                    Dati.HMS1 = "";
                }
                pos = pos + 2;
                Dati.HMS1 = Dati.HMS1 + ":";
                try
                {
                    Dati.HMS1 = Dati.HMS1 + ss.ToString().Substring(pos, 2);
                }
                catch
                {
                    Dati.HMS1 = "";
                }
                pos = pos + 2;
                try
                {
                    Dati.HMS2 = ss.ToString().Substring(pos, 2);
                }
                catch
                {
                    Dati.HMS2 = "";
                }
                pos = pos + 2;
                Dati.HMS2 = Dati.HMS2 + ":";
                try
                {
                    Dati.HMS2 = Dati.HMS2 + ss.ToString().Substring(pos, 2);
                }
                catch
                {
                    Dati.HMS2 = "";
                }
                pos = pos + 2;
                // Default trace after the times (835 + 8 = 843): delivery days 843–845 and route
                // 846–847, then 5 bytes skipped, reaching 853. For one TIPOAZIENDA value pos is
                // then forced to 893.
                try
                {
                    Dati.GCONSEGNA = ss.ToString().Substring(pos, 3);
                }
                catch
                {
                    Dati.GCONSEGNA = "";
                }
                pos = pos + 3;
                try
                {
                    Dati.NUMGIRO = ss.ToString().Substring(pos, 2);
                }
                catch
                {
                    Dati.NUMGIRO = "";
                }
                pos = pos + 2;
                pos = pos + 5;
                if (App.MyApplication.MyParametry.TIPOAZIENDA == "MARCHI")
                    pos = 893;
            }
            // Zona starts at 804 for the second six-character layout and at 870 with Opera_Keys.
            // Otherwise it continues from the cursor: 853 by default, 893 or 836 in the branches
            // above.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                pos = 804;
            }
            else
            {
                if (App.MyApplication.Opera_Keys == true)
                    pos = 870;
            }
            try
            {
                Dati.Zona = ss.ToString().Substring(pos, 3);
            }
            catch
            {
                Dati.Zona = "";
            }
            pos = pos + 3;
            // The six-character layouts read bank 30, account 12, ABI 5 and CAB 5 without try, so
            // a short record throws here. The other layouts use widths 50/20/5/5, each falling
            // back to "".
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                Dati.Banca = SafeTrim(ss.ToString().Substring(pos, 30));
                pos = pos + 30;
                Dati.CC = SafeTrim(ss.ToString().Substring(pos, 12));
                pos = pos + 12;
                Dati.ABI = ss.ToString().Substring(pos, 5);
                pos = pos + 5;
                Dati.CAB = ss.ToString().Substring(pos, 5);
                pos = pos + 5;
            }
            else
            {
                try
                {
                    Dati.Banca = SafeTrim(ss.ToString().Substring(pos, 50));
                }
                catch
                {
                    Dati.Banca = "";
                }
                pos = pos + 50;
                try
                {
                    Dati.CC = SafeTrim(ss.ToString().Substring(pos, 20));
                }
                catch
                {
                    Dati.CC = "";
                }
                pos = pos + 20;
                try
                {
                    Dati.ABI = ss.ToString().Substring(pos, 5);
                }
                catch
                {
                    Dati.ABI = "";
                }
                pos = pos + 5;
                try
                {
                    Dati.CAB = ss.ToString().Substring(pos, 5);
                }
                catch
                {
                    Dati.CAB = "";
                }
                pos = pos + 5;
            }
            // Default trace: Zona 853 → 856, bank block → 936, stop flag 936, transport 937–939,
            // leaving pos at 940.
            try
            {
                Dati.FlagStop = ss.ToString().Substring(pos, 1);
            }
            catch
            {
                Dati.FlagStop = "";
            }
            pos = pos + 1;
            try
            {
                Dati.Trasporto = ss.ToString().Substring(pos, 3);
            }
            catch
            {
                Dati.Trasporto = "";
            }
            pos = pos + 3;
            // Email comes from an absolute offset for each setting. The default 940 equals the
            // traced cursor. Only the six-character layouts and Opera_Keys reposition the cursor
            // (893, 957) before the +30 and +1 steps; by default it reaches 971.
            try
            {
                if (App.MyApplication.MARCHISPA == true)
                    Dati.Email = SafeTrim(ss.ToString().Substring(980, 30)).Trim();
                else if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                {
                    Dati.Email = SafeTrim(ss.ToString().Substring(863, 30)).Trim();
                    pos = 893;
                }
                else if (App.MyApplication.Opera_Keys == true)
                {
                    Dati.Email = SafeTrim(ss.ToString().Substring(957, 30));
                    pos = 957;
                }
                else
                    Dati.Email = SafeTrim(ss.ToString().Substring(940, 30));
            }
            catch
            {
                Dati.Email = "";
            }
            pos = pos + 30;
            pos = pos + 1;
            // TipoCliente is 3 characters at 971 by default, 1011 under MARCHISPA or 894 for the
            // six-character layouts. The second six-character layout then re-reads 894 trimmed.
            if (App.MyApplication.MARCHISPA == true)
                pos = 1011;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                pos = 894;
            try
            {
                Dati.TipoCliente = ss.ToString().Substring(pos, 3);
            }
            catch
            {
                Dati.TipoCliente = "";
            }
            pos = pos + 3;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                Dati.TipoCliente = ss.ToString().Substring(894, 3).Trim();
            // For one TIPOAZIENDA value the billing code is a copy of Codice. The six-character
            // layouts read 6 characters at the cursor (897), MARCHISPA reads 1014, and all others
            // read 974, where the default cursor already stands.
            try
            {
                if (App.MyApplication.MyParametry.TIPOAZIENDA == "VALDATEC")
                    Dati.CodiceFatt = Dati.Codice;
                else if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                    Dati.CodiceFatt = ss.ToString().Substring(pos, 6).Trim();
                else if (App.MyApplication.MARCHISPA == true)
                    Dati.CodiceFatt = ss.ToString().Substring(1014, 10).Trim();
                else
                    Dati.CodiceFatt = ss.ToString().Substring(974, 10).Trim();
            }
            catch
            {
                Dati.CodiceFatt = "";
            }
            pos = pos + 10;
            // Tipologia is one byte at 984 by default or 903 for the six-character layouts. It may
            // be replaced later by 4 characters from 1210.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
                pos = 903;
            try
            {
                Dati.Tipologia = ss.ToString().Substring(pos, 1);
            }
            catch
            {
                Dati.Tipologia = "";
            }
            pos = pos + 1;
            pos = pos + 5;
            pos = pos + 3;
            pos = pos + 3;
            pos = pos + 6;
            pos = pos + 18;
            // The preceding cursor steps are overridden by absolute 1026, or 1066 for one
            // TIPOAZIENDA value. The 4-digit extra credit there has one implied decimal: "0125" →
            // 12.5.
            pos = 1026;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "MARCHI")
                pos = 1066;
            try
            {
                Dati.ExtraFido = Convert.ToDouble(ss.ToString().Substring(pos, 4)) / 10;
            }
            catch
            {
                Dati.ExtraFido = 0;
            }
            pos = pos + 4;
            // The delivery zone code is 4 characters at 1030 by default, or 949 for the first
            // six-character layout. The 9 skipped bytes that follow bring the default cursor to
            // 1043.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX")
                pos = 949;
            try
            {
                Dati.CODICEZONACONS = ss.ToString().Substring(pos, 4);
            }
            catch
            {
                Dati.CODICEZONACONS = "";
            }
            pos = pos + 4;
            pos = pos + 9;
            // In the six-character layouts Cap is read again, untrimmed, from 953. This replaces
            // the earlier trimmed value and also sets pos.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                pos = 953;
                Dati.Cap = ss.ToString().Substring(953, 5);
            }
            Dati.TipoDocumento = "";
            Dati.ValorizzaBolla = "";
            // When Societa contains a certain name, credit settings are re-read from 1126–1130,
            // with ValorizzaBolla and FlagBloccoFido sharing byte 1127. The three overdue amounts
            // are forced to 0, which keeps flagscaduto empty below. The discount code comes
            // untrimmed from 154, and Gamma comes from 1157 when the record is longer than 1167.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                Dati.ValorizzaBolla = ss.Substring(1127, 1);
                Dati.TolleranzaFido = 0;
                Dati.FlagGestisceFido = ss.Substring(1126, 1);
                Dati.FlagBloccoFido = ss.Substring(1127, 1);
                Dati.GiorniExtraFido = Convert.ToInt16(ss.Substring(1128, 3));
                Dati.Scaduto = 0;
                Dati.InScadenza = 0;
                Dati.Scadere = 0;
                Dati.CodiceSconto = ss.Substring(154, 10);
                Dati.Gamma = "";
                if (ss.Length > 1167)
                    Dati.Gamma = ss.Substring(1157, 10).Trim();
            }

            // Agent is 4 characters at the cursor: 1043 by default, 962 for the six-character
            // layouts. Carrier is the next 8 characters, then a one-byte person flag in which "P"
            // is normalised to "S".
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                pos = 962;
            }
            Dati.Agente = ss.ToString().Substring(pos, 4).Trim();
            pos = pos + 4;
            Dati.Vettore = ss.ToString().Substring(pos, 8);
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                Dati.Vettore = ss.ToString().Substring(966, 8);
            }
            pos = pos + 8;
            Dati.FlagFisica = ss.ToString().Substring(pos, 1);
            if (Dati.FlagFisica == "P")
                Dati.FlagFisica = "S";
            pos = pos + 1;
            // Tax code is 16 characters, left empty when Societa contains the name tested above.
            // pos advances either way, so the 20-character mobile number still comes after it.
            Dati.CodiceFiscale = "";
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                Dati.CodiceFiscale = SafeTrim(ss.ToString().Substring(pos, 16));
            pos = pos + 16;
            Dati.Cellulare = SafeTrim(ss.ToString().Substring(pos, 20));
            pos = pos + 20;
            // This test runs after every override of Scaduto, so a positive overdue amount yields
            // "S".
            if (Dati.Scaduto > 0)
                Dati.flagscaduto = "S";
            else
                Dati.flagscaduto = "";
            // For every layout except the first six-character one, the mobile number is replaced
            // by 20 characters at 1072, or "" if the record is too short.
            if (App.MyApplication.MyParametry.TIPOAZIENDA != "ELLELIX")
            {
                try
                {
                    Dati.Cellulare = SafeTrim(ss.ToString().Substring(1072, 20));
                }
                catch
                {
                    Dati.Cellulare = "";
                }
            }
            // flagfuorifido is "S" when any of three bytes is "F". The first test checks 490–492,
            // the credit flags in the default trace. For every TIPOAZIENDA except the first
            // six-character layout, the second test on 441–443 replaces that result.
            if (ss.Substring(490, 1) == "F" || ss.Substring(491, 1) == "F" || ss.Substring(492, 1) == "F")
                Dati.flagfuorifido = "S";
            else
                Dati.flagfuorifido = "";
            if (App.MyApplication.MyParametry.TIPOAZIENDA != "ELLELIX")
                if (ss.Substring(441, 1) == "F" || ss.Substring(442, 1) == "F" || ss.Substring(443, 1) == "F")
                    Dati.flagfuorifido = "S";
                else
                    Dati.flagfuorifido = "";
            // CategoriaBorsellino defaults to "01", which is also used when the 2 characters at
            // 1172 are blank. Gamma comes from 1174 only when the record is longer than 1183,
            // TIPOAZIENDA is neither of two values and Societa contains neither of two names; one
            // of those TIPOAZIENDA values reads 1014 instead.
            Dati.CategoriaBorsellino = "01";
            if (ss.Length > 1172)
            {
                Dati.CategoriaBorsellino = ss.Substring(1172, 2).Trim();
                if (Dati.CategoriaBorsellino.Trim() == "")
                    Dati.CategoriaBorsellino = "01";
                if (App.MyApplication.MyParametry.TIPOAZIENDA != "MARCHI" && App.MyApplication.MyParametry.TIPOAZIENDA != "VALDATEC" &&
                    ss.Length > 1183 &&
                    App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("GALTEDEX") < 0 &&
                    App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VERDI PAOLO") < 0)
                    Dati.Gamma = ss.Substring(1174, 10).Trim();
                else if (App.MyApplication.MyParametry.TIPOAZIENDA == "MARCHI")
                    Dati.Gamma = ss.Substring(1014, 10).Trim();
            }
            // Under MARCHISPA a record longer than 1214 takes its category from 1212, replacing
            // the value read from 1172.
            if (App.MyApplication.MARCHISPA == true)
                if (ss.Length > 1214)
                    Dati.CategoriaBorsellino = ss.Substring(1212, 2).Trim();
            Dati.Codice_Abbinato = "";
            // For one TIPOAZIENDA value Gamma is a copy of the customer code, and the linked code
            // is 6 characters at 1251 when the record is longer than 1256.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "VALDATEC")
            {
                Dati.Gamma = Dati.Codice;
                if (ss.Length > 1256)
                    Dati.Codice_Abbinato = SafeTrim(ss.Substring(1251, 6)).Trim();
            }
            // Sottocanale (4 characters at 1206) and Tipologia (4 characters at 1210) are read
            // only from records long enough to pass these guards; otherwise earlier values stay.
            Dati.Sottocanale = "";
            if (ss.Length > 1214)
            try
            {
                Dati.Sottocanale = SafeTrim(ss.Substring(1206, 4)).Trim();
            }
            catch
            {
                Dati.Sottocanale = "";
            }
            if (ss.Length > 1216)
                try
                {
                    Dati.Tipologia = SafeTrim(ss.Substring(1210, 4)).Trim();
                }
                catch
                {
                    Dati.Tipologia = "";
                }
            // For one TIPOAZIENDA value CODICE_AZIENDA is characters 6–9, the last four of the
            // 10-character customer code area.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ROSSETTO")
            {
                Dati.CODICE_AZIENDA = SafeTrim(ss.Substring(6, 4)).Trim();
            }
            // In demo mode VariazioneFatturato is derived from Scaduto: 2000 gives 15*2000/1000 =
            // 30, 500 gives 15*500/100 = 75, and zero or less gives 32.
            if (App.MyApplication.Demo == true)
            {
                try
                {
                    if (Dati.Scaduto > 1000)
                        Dati.VariazioneFatturato = 15 * Dati.Scaduto / 1000;
                    else
                        Dati.VariazioneFatturato = 15 * Dati.Scaduto / 100;
                    if (Dati.VariazioneFatturato <= 0)
                        Dati.VariazioneFatturato = 32;
                }
                catch
                { }
            }
            // Detailed balances default to 0. They are filled only for an empty or STANDARD
            // TIPOAZIENDA or under Zalterel, from the 18-wide slots at 400, 352, 376, 418 and 472
            // skipped earlier. A single try covers each group, so a failing read leaves it and
            // every later field in that group unchanged.
            Dati.saldo_assegni = 0;
            Dati.saldo_insoluti = 0;
            Dati.saldo_effetti = 0;
            Dati.saldo_legale = 0;
            Dati.saldoextra = 0;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")
            {
                try
                {
                    Dati.saldo_insoluti = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(400, 18), 4, true)) / 10000;
                    Dati.saldo_assegni = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(352, 18), 4, true)) / 10000;
                    Dati.saldo_effetti = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(376, 18), 4, true)) / 10000;
                    Dati.saldo_legale = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(418, 18), 4, true)) / 10000;
                    Dati.saldoextra = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(472, 18), 4, true)) / 10000;
                    if (ss.Length > 1226)
                    {
                        Dati.IW = ss.ToString().Substring(1225, 1);
                        Dati.SCONTOIMPIANTI = ss.ToString().Substring(1226, 10).Trim();
                        Dati.SCONTOQTA = ss.ToString().Substring(1236, 10).Trim();
                    }
                }
                catch
                { }
            }
            // With Zalterel and a record longer than 1226, the average margin is 5 characters at
            // 1227 with a trailing "-" removed, divided by 100. A "-" at 1231, the last character
            // of that field, negates it: "1250-" → 12.5 → -12.5.
            if (ss.Length > 1226)
            if (App.MyApplication.Zalterel == true)
            {
                try
                {
                    Dati.MARGINE_MEDIO = Convert.ToDouble(ss.ToString().Substring(1227, 5).Trim().TrimEnd('-')) / 100;
                    if (ss.Substring(1231, 1) == "-")
                        Dati.MARGINE_MEDIO = -Dati.MARGINE_MEDIO;
                    Dati.saldo_insoluti = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(400, 18), 4, true)) / 10000;
                    Dati.saldo_assegni = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(352, 18), 4, true)) / 10000;
                    Dati.saldo_effetti = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(376, 18), 4, true)) / 10000;
                    Dati.saldo_legale = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(418, 18), 4, true)) / 10000;
                    Dati.saldoextra = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(472, 18), 4, true)) / 10000;
                }
                catch
                { }
            }
            // For the second six-character layout the mobile number is taken from 991, then
            // replaced by 30 characters at 1073 when those are not blank. IBAN (27 characters at
            // 1103) and Gamma (10 characters at 1130) are read untrimmed when the record is long
            // enough.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                Dati.Cellulare = SafeTrim(ss.ToString().Substring(991, 20));
            }
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2" && ss.Length > 1075)
                if (ss.Substring(1073, 30).Trim() != "")
                    Dati.Cellulare = ss.Substring(1073, 30);
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2" && ss.Length > 1105)
                Dati.IBAN = ss.Substring(1103, 27);
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2" && ss.Length > 1132)
                Dati.Gamma = ss.Substring(1130, 10);
            // For records where Societa contains the name tested earlier, the billing code comes
            // from 1105. The mobile number is cleared after all the phone overrides above, so it
            // always ends empty for these records.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                Dati.CodiceFatt = ss.Substring(1105, 10);
                Dati.Cellulare = "";
            }
            // With ValleNix, TipoAnagrafica becomes "F" only when byte 1273 is "F". Cap is read
            // untrimmed from 1034, and ListinoAbilitato10 is 3 characters at 1275 when the record
            // is longer than 1278.
            if (App.MyApplication.ValleNix == true)
            {
                Dati.TipoAnagrafica = "D";
                if (ss.Length >= 1274)
                    Dati.TipoAnagrafica = ss.Substring(1273, 1) == "F" ? "F" : "D";
                Dati.Cap = ss.Substring(1034, 5);

                if (ss.Length > 1278)
                    Dati.ListinoAbilitato10 = ss.Substring(1275, 3);
            }
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                Dati.CodiceScontoSpeciale = ss.Substring(154, 10);
            }
            // When Societa contains a certain name and the record is longer than 1412, an 8-digit
            // day-month-year value at 1379 is read. All zeros give an empty string; any other
            // value is reformatted with slashes between day, month and year.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARBETEC") >= 0 && ss.Length > 1412)
            {
                Dati.Fornitore_Freddo = ss.Substring(1379, 8);
                if (Dati.Fornitore_Freddo == "00000000")
                    Dati.Fornitore_Freddo = "";
                else
                {
                    // Building the DateTime from the parsed parts throws if they do not form a
                    // real date, and nothing in this method catches that exception.
                    Int16 giorno1 = Convert.ToInt16(Dati.Fornitore_Freddo.Substring(0, 2));
                    Int16 mese1 = Convert.ToInt16(Dati.Fornitore_Freddo.Substring(2, 2));
                    Int16 anno1 = Convert.ToInt16(Dati.Fornitore_Freddo.Substring(4, 4));
                    System.DateTime data1 = new DateTime(anno1, mese1, giorno1);
                    Dati.Fornitore_Freddo = Dati.Fornitore_Freddo.Substring(0, 2) + "/" +
                        Dati.Fornitore_Freddo.Substring(2, 2) + "/" + Dati.Fornitore_Freddo.Substring(4, 4);
                }
                // Fornitore_Gelato holds the text form of the 18-wide amount at 1405, divided by
                // 10000 like the other amounts.
                Dati.Fornitore_Gelato = (Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(1405, 18), 4, true)) / 10000).ToString();
            }

            // When Societa contains a certain name and the record is longer than 1647,
            // ScontoFisso1 is 4 digits at 1643 with two implied decimals: "0150" → 1.5.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA BIANCA") >= 0)
                if (ss.Length > 1647)
                    Dati.ScontoFisso1 = Convert.ToDouble(ss.Substring(1643, 4)) / 100;

            return (Dati);
        }
    }
}
