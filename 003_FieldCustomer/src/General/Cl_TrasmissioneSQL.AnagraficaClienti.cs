/*
 * Converts rows from a System.Data.DataTable into local record objects: client master data,
 * enabled price lists per agent, and agent terminals. For most columns, DBNull becomes an empty
 * string or zero; otherwise the value is trimmed or converted with Convert. Numeric conversions
 * have no try, so a non-numeric value throws. Flags on App.MyApplication pick extra columns or
 * overwrite values assigned earlier, and the last assignment wins, so the order of steps decides
 * the result. Columns read without a try must exist in the row, or the DataRow indexer throws.
 */
using System;
using System.Net.Sockets;
using System.IO.Compression;
using Xamarin.Forms;
using Xamarin.Essentials;
using FieldCustomer;
using System.Net.NetworkInformation;
using FieldCustomer.ViewModels;
namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// Builds one AnagraficaClienti from a client row. Fields that the row never supplies are
        /// first set to fixed defaults: IW "1", empty discount codes and zero order limits.
        /// </summary>
        private static AnagraficaClienti F_record_Row_Clienti(System.Data.DataRow dtrow)
        {
            AnagraficaClienti objrecord = new AnagraficaClienti();
            objrecord.CODICE_AZIENDA = "";
            objrecord.IW = "1";
            objrecord.SCONTOIMPIANTI = "";
            objrecord.SCONTOQTA = "";
            objrecord.MinimoOrdine = 0;
            objrecord.MassimoOrdine = 0;
            // Codice has no DBNull check; DBNull.ToString() yields an empty string.
            objrecord.Codice = dtrow["Codice"].ToString().Trim();
            objrecord.RagioneSociale1 = (dtrow["RagioneSociale1"] == DBNull.Value ? "" : dtrow["RagioneSociale1"].ToString().Trim());
            objrecord.RagioneSociale2 = (dtrow["RagioneSociale2"] == DBNull.Value ? "" : dtrow["RagioneSociale2"].ToString().Trim());
            objrecord.Indirizzo = (dtrow["Indirizzo"] == DBNull.Value ? "" : dtrow["Indirizzo"].ToString().Trim());
            objrecord.Citta = (dtrow["Citta"] == DBNull.Value ? "" : dtrow["Citta"].ToString().Trim());
            objrecord.Provincia = (dtrow["Provincia"] == DBNull.Value ? "" : dtrow["Provincia"].ToString().Trim());
            objrecord.Cap = (dtrow["Cap"] == DBNull.Value ? "" : dtrow["Cap"].ToString().Trim());
            objrecord.flagscaduto = "N";
            // A fuori-fido value of "S" is stored as "F". Any other value, including empty, is
            // kept as read.
            objrecord.flagfuorifido = dtrow["flagfuorifido"] == DBNull.Value ? "" : dtrow["flagfuorifido"].ToString().Trim();
            if (objrecord.flagfuorifido == "S")
            {
                objrecord.flagfuorifido = "F";
            }
            objrecord.Partiva = (dtrow["Partiva"] == DBNull.Value ? "" : dtrow["Partiva"].ToString().Trim());
            objrecord.Pagamento = (dtrow["Pagamento"] == DBNull.Value ? "" : dtrow["Pagamento"].ToString().Trim());
            objrecord.CodiceListino = (dtrow["CodiceListino"] == DBNull.Value ? "" : dtrow["CodiceListino"].ToString().Trim());
            objrecord.CodiceListinoSpeciale = (dtrow["CodiceListinoSpeciale"] == DBNull.Value ? "" : dtrow["CodiceListinoSpeciale"].ToString().Trim());
            objrecord.CODICEZONACONS = dtrow["CODICEZONACONS"] == DBNull.Value ? "" : dtrow["CODICEZONACONS"].ToString().Trim();
            // When Societa, in upper case, contains the searched text, the special price list
            // becomes the client's own code and the other flag rules below are skipped.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
            {
                objrecord.CodiceListinoSpeciale = objrecord.Codice;
            }
            else
            {
                // With Prinorio set and Boma_Lek clear, the price list moves into the special
                // price list and the normal list is emptied. With Boma_Lek set, the CodiceZonacons
                // column becomes the special price list and the delivery zone is emptied. Because
                // of the Boma_Lek check, the two branches never both apply.
                if (App.MyApplication.Prinorio == true && App.MyApplication.Boma_Lek == false)
                {
                    objrecord.CodiceListinoSpeciale = objrecord.CodiceListino;
                    objrecord.CodiceListino = "";
                }
                if (App.MyApplication.Boma_Lek == true)
                {
                    objrecord.CODICEZONACONS = "";
                    objrecord.CodiceListinoSpeciale = dtrow["CodiceZonacons"] == DBNull.Value ? "" : dtrow["CodiceZonacons"].ToString().Trim();
                }
            }
            objrecord.CodiceSconto = dtrow["CodiceSconto"] == DBNull.Value ? "" : dtrow["CodiceSconto"].ToString().Trim();
            objrecord.CodiceScontoSpeciale = dtrow["CodiceScontoSpeciale"] == DBNull.Value ? "" : dtrow["CodiceScontoSpeciale"].ToString().Trim();
            objrecord.ListinoCauzioni = dtrow["ListinoCauzioni"] == DBNull.Value ? "" : dtrow["ListinoCauzioni"].ToString().Trim();
            objrecord.Chiusura = (dtrow["Chiusura"] == DBNull.Value ? "" : dtrow["Chiusura"].ToString().Trim());
            // FlagPromo defaults to "S" when the column is null, unlike the other text fields,
            // which default to "".
            objrecord.FlagPromo = (dtrow["FlagPromo"] == DBNull.Value ? "S" : dtrow["FlagPromo"].ToString().Trim());
            objrecord.NumeroCons = (dtrow["NumeroCons"] == DBNull.Value ? "" : dtrow["NumeroCons"].ToString().Trim());
            objrecord.Telefono = (dtrow["Telefono"] == DBNull.Value ? "" : dtrow["Telefono"].ToString().Trim());
            objrecord.Fax = (dtrow["Fax"] == DBNull.Value ? "" : dtrow["Fax"].ToString());
            // The credit amounts and counts are parsed from text with Convert under the current
            // culture. A value that cannot be parsed throws and stops building this record.
            objrecord.FidoImporto = (dtrow["FidoImporto"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FidoImporto"].ToString().Trim()));
            objrecord.FidoGiorni = (dtrow["FidoGiorni"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["FidoGiorni"].ToString().Trim()));
            objrecord.FidoScoperti = (dtrow["FidoScoperti"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["FidoScoperti"].ToString().Trim()));
            objrecord.ScopertiGiorno = (dtrow["ScopertiGiorno"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["ScopertiGiorno"].ToString().Trim()));
            objrecord.Scaduto = (dtrow["Scaduto"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Scaduto"].ToString().Trim()));
            // flagscaduto, set to "N" above, becomes "S" only when the overdue amount is non-zero.
            if (objrecord.Scaduto != 0)
            {
                objrecord.flagscaduto = Convert.ToDouble(dtrow["Scaduto"].ToString()) != 0 ? "S" : "N";
            }
            objrecord.InScadenza = (dtrow["InScadenza"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["InScadenza"].ToString().Trim()));
            objrecord.Scadere = (dtrow["Scadere"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Scadere"].ToString().Trim()));
            objrecord.Rischio = (dtrow["Rischio"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Rischio"].ToString().Trim()));
            objrecord.NumPartite = (dtrow["NumPartite"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["NumPartite"].ToString().Trim()));
            objrecord.GiorniPartite = (dtrow["GiorniPartite"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["GiorniPartite"].ToString().Trim()));
            objrecord.Saldo = (dtrow["Saldo"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Saldo"].ToString().Trim()));
            objrecord.SaldoDoc = (dtrow["SaldoDoc"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["SaldoDoc"].ToString().Trim()));
            objrecord.FlagFidoImporto = (dtrow["FlagFidoImporto"] == DBNull.Value ? "" : dtrow["FlagFidoImporto"].ToString().Trim());
            objrecord.FlagFidoGiorni = (dtrow["FlagFidoGiorni"] == DBNull.Value ? "" : dtrow["FlagFidoGiorni"].ToString().Trim());
            objrecord.FlagFidoPartite = (dtrow["FlagFidoPartite"] == DBNull.Value ? "" : dtrow["FlagFidoPartite"].ToString().Trim());
            objrecord.FILIALE = (dtrow["FILIALE"] == DBNull.Value ? "" : dtrow["FILIALE"].ToString().Trim());
            objrecord.HMS1 = dtrow["HMS1"] == DBNull.Value ? "" : dtrow["HMS1"].ToString().Trim();
            objrecord.HMS2 = (dtrow["HMS2"] == DBNull.Value ? "" : dtrow["HMS2"].ToString().Trim());
            objrecord.GCONSEGNA = (dtrow["GCONSEGNA"] == DBNull.Value ? "" : dtrow["GCONSEGNA"].ToString().Trim());
            objrecord.NUMGIRO = (dtrow["NUMGIRO"] == DBNull.Value ? "" : dtrow["NUMGIRO"].ToString().Trim());
            objrecord.Zona = (dtrow["Zona"] == DBNull.Value ? "" : dtrow["Zona"].ToString().Trim());
            objrecord.Banca = (dtrow["Banca"] == DBNull.Value ? "" : dtrow["Banca"].ToString().Trim());
            objrecord.CC = (dtrow["CC"] == DBNull.Value ? "" : dtrow["CC"].ToString().Trim());
            objrecord.ABI = (dtrow["ABI"] == DBNull.Value ? "" : dtrow["ABI"].ToString().Trim());
            objrecord.CAB = (dtrow["CAB"] == DBNull.Value ? "" : dtrow["CAB"].ToString().Trim());
            objrecord.FlagStop = (dtrow["FlagStop"] == DBNull.Value ? "" : dtrow["FlagStop"].ToString().Trim());
            objrecord.Trasporto = (dtrow["Trasporto"] == DBNull.Value ? "" : dtrow["Trasporto"].ToString().Trim());
            objrecord.Email = (dtrow["Email"] == DBNull.Value ? "" : dtrow["Email"].ToString().Trim());
            objrecord.TipoCliente = (dtrow["TipoCliente"] == DBNull.Value ? "" : dtrow["TipoCliente"].ToString());
            objrecord.CodiceFatt = (dtrow["CodiceFatt"] == DBNull.Value ? "" : dtrow["CodiceFatt"].ToString().Trim());
            // An empty invoicing code falls back to the client code.
            if (objrecord.CodiceFatt.Trim() == "")
            {
                objrecord.CodiceFatt = objrecord.Codice;
            }
            objrecord.Tipologia = (dtrow["Tipologia"] == DBNull.Value ? "" : dtrow["Tipologia"].ToString().Trim()); ;
            objrecord.ExtraFido = (dtrow["ExtraFido"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ExtraFido"].ToString()));
            objrecord.TipoDocumento = (dtrow["TipoDocumento"] == DBNull.Value ? "" : dtrow["TipoDocumento"].ToString().Trim());
            objrecord.ValorizzaBolla = (dtrow["ValorizzaBolla"] == DBNull.Value ? "" : dtrow["ValorizzaBolla"].ToString().Trim());
            objrecord.Agente = (dtrow["Agente"] == DBNull.Value ? "" : dtrow["Agente"].ToString().Trim());
            objrecord.Vettore = (dtrow["Vettore"] == DBNull.Value ? "" : dtrow["Vettore"].ToString().Trim());
            objrecord.FlagFisica = (dtrow["FlagFisica"] == DBNull.Value ? "" : dtrow["FlagFisica"].ToString().Trim());
            objrecord.CodiceFiscale = (dtrow["CodiceFiscale"] == DBNull.Value ? "" : dtrow["CodiceFiscale"].ToString().Trim());
            objrecord.Cellulare = (dtrow["Cellulare"] == DBNull.Value ? "" : dtrow["Cellulare"].ToString().Trim());
            objrecord.CategoriaBorsellino = (dtrow["CategoriaBorsellino"] == DBNull.Value ? "" : dtrow["CategoriaBorsellino"].ToString().Trim());
            objrecord.FatturatoTrimestre = (dtrow["FatturatoTrimestre"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTrimestre"].ToString().Trim()));
            objrecord.FatturatoTrimestrePrec = (dtrow["FatturatoTrimestrePrec"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTrimestrePrec"].ToString()));
            objrecord.VariazioneFatturato = (dtrow["VariazioneFatturato"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["VariazioneFatturato"].ToString()));
            objrecord.FatturatoTotPrec = (dtrow["FatturatoTotPrec"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTotPrec"].ToString()));
            objrecord.FatturatoTotPrecNow = (dtrow["FatturatoTotPrecNow"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTotPrecNow"].ToString()));
            objrecord.FatturatoTotPrec = (dtrow["FatturatoTotPrec"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoTotPrec"].ToString()));
            objrecord.FatturatoAnnoincorso = (dtrow["FatturatoAnnoincorso"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FatturatoAnnoincorso"].ToString()));
            objrecord.Gamma = (dtrow["Gamma"] == DBNull.Value ? "" : dtrow["Gamma"].ToString().Trim());
            objrecord.Sottocanale = (dtrow["Sottocanale"] == DBNull.Value ? "" : dtrow["Sottocanale"].ToString().Trim());
            objrecord.Stato = (dtrow["Stato"] == DBNull.Value ? "" : dtrow["Stato"].ToString().Trim());
            objrecord.Stato2 = (dtrow["Stato2"] == DBNull.Value ? "" : dtrow["Stato2"].ToString().Trim());

            // Stato2 is always emptied here, whatever the column held.
            objrecord.Stato2 = "";
            objrecord.PagaCauzioni = (dtrow["PagaCauzioni"] == DBNull.Value ? "" : dtrow["PagaCauzioni"].ToString());
            objrecord.Corrispettivo = (dtrow["Corrispettivo"] == DBNull.Value ? "" : dtrow["Corrispettivo"].ToString());

            objrecord.CODICE_AZIENDA = (dtrow["CODICE_AZIENDA"] == DBNull.Value ? "" : dtrow["CODICE_AZIENDA"].ToString().Trim());
            objrecord.Codice_Abbinato = "";
            objrecord.saldo_assegni = (dtrow["saldo_assegni"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["saldo_assegni"].ToString()));
            objrecord.saldo_insoluti = (dtrow["saldo_insoluti"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["saldo_insoluti"].ToString()));
            objrecord.saldo_effetti = (dtrow["saldo_effetti"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["saldo_effetti"].ToString()));
            objrecord.saldo_legale = (dtrow["saldo_legale"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["saldo_legale"].ToString()));
            objrecord.saldoextra = (dtrow["saldoextra"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["saldoextra"].ToString()));
            // When Cartaria is set, saldoextra is replaced by the saldodoc column.
            if (App.MyApplication.Cartaria == true)
            {
                objrecord.saldoextra = (dtrow["saldodoc"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["saldodoc"].ToString()));
            }
            objrecord.ScontoFisso2 = 0;
            // ScontoFisso2 is read only when all four of these flags are false. Otherwise it stays
            // 0, unless the Briravan block reads it later.
            if (App.MyApplication.Prinorio == false && App.MyApplication.Diametro == false && App.MyApplication.Cartaria == false && App.MyApplication.Raltadex == false)
            {
                objrecord.ScontoFisso2 = (dtrow["ScontoFisso2"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFisso2"].ToString()));
            }
            objrecord.longitudine = (dtrow["longitudine"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["longitudine"].ToString()));
            objrecord.Canale = (dtrow["Canale"] == DBNull.Value ? "" : dtrow["Canale"].ToString());
            objrecord.FFIDO = (dtrow["FFIDO"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["FFIDO"].ToString()));
            objrecord.MARGINE_MEDIO = 0;

            objrecord.IBAN = "";
            objrecord.OrdiniBloccati = (dtrow["OrdiniBloccati"] == DBNull.Value ? "" : dtrow["OrdiniBloccati"].ToString().Trim());
            // A client with blocked orders is also marked with FlagStop "S".
            if (objrecord.OrdiniBloccati == "S")
            {
                objrecord.FlagStop = "S";
            }
            objrecord.NoteFattura = (dtrow["NoteFattura"] == DBNull.Value ? "" : dtrow["NoteFattura"].ToString().Trim());
            objrecord.NotaCodifica = (dtrow["NotaCodifica"] == DBNull.Value ? "" : dtrow["NotaCodifica"].ToString().Trim());
            objrecord.NoteFisseTestata1 = (dtrow["NoteFisseTestata1"] == DBNull.Value ? "" : dtrow["NoteFisseTestata1"].ToString().Trim());
            objrecord.NoteFisseTestata2 = (dtrow["NoteFisseTestata2"] == DBNull.Value ? "" : dtrow["NoteFisseTestata2"].ToString().Trim());
            objrecord.TipoVisita = (dtrow["TipoVisita"] == DBNull.Value ? "" : dtrow["TipoVisita"].ToString().Trim());
            objrecord.GiornoVisita = (dtrow["GiornoVisita"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["GiornoVisita"].ToString()));
            objrecord.OraVisita = (dtrow["OraVisita"] == DBNull.Value ? 0 : Convert.ToInt32(dtrow["OraVisita"].ToString().Trim()));
            objrecord.GGVisita = (dtrow["GGVisita"] == DBNull.Value ? "" : dtrow["GGVisita"].ToString().Trim());
            // CategoriaBorsellino is always "01", overriding the value read from the row.
            objrecord.CategoriaBorsellino = "01";
            // Names shorter than 10 characters leave InizDestinazione unset. Longer names
            // contribute their first 10 characters.
            if (objrecord.RagioneSociale1.Length >= 10)
            {
                objrecord.InizDestinazione = objrecord.RagioneSociale1.Substring(0, 10);
            }
            // TipoAnagrafica defaults to "D" and is not trimmed.
            objrecord.TipoAnagrafica = (dtrow["TipoAnagrafica"] == DBNull.Value ? "D" : dtrow["TipoAnagrafica"].ToString());


            // ScontoFisso1 comes from the Scontocassa column and ScontoCassa from
            // ScontoFinanziario. When Cartaria or Raltadex is set, ScontoCassa is also taken from
            // Scontocassa, so both fields hold the same value.
            objrecord.ScontoFisso1 = (dtrow["Scontocassa"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Scontocassa"].ToString()));
            objrecord.ScontoCassa = (dtrow["ScontoFinanziario"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFinanziario"].ToString().Trim()));
            if (App.MyApplication.Cartaria == true || App.MyApplication.Raltadex == true)
            {
                objrecord.ScontoCassa = (dtrow["Scontocassa"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Scontocassa"].ToString()));
            }
            objrecord.ListinoFisso = "";
            // HMS1 is cleared here. Outside the Boma_Lek and Cartaria cases it is refilled from
            // ISO, which defaults to "IT".
            objrecord.HMS1 = "";
            // With Boma_Lek set, the fixed price list is read, the visit days copy TipoVisita, and
            // EMAIL_PEC is taken from MAIP12. That last read is in a try, so a missing column
            // leaves EMAIL_PEC unset.
            if (App.MyApplication.Boma_Lek == true)
            {
                objrecord.ListinoFisso = (dtrow["ListinoFisso"] == DBNull.Value ? "" : dtrow["ListinoFisso"].ToString().Trim());
                objrecord.GGVisita = objrecord.TipoVisita;
                try
                {
                    objrecord.EMAIL_PEC = (dtrow["MAIP12"] == DBNull.Value ? "" : dtrow["MAIP12"].ToString().Trim());
                }
                catch
                {

                }
            }
            else
                if (!( App.MyApplication.Cartaria == true))
            {
                objrecord.HMS1 = (dtrow["ISO"] == DBNull.Value ? "IT" : dtrow["ISO"].ToString());
            }

            if (App.MyApplication.Cartaria == true)
            {
                try
                {
                    // When Cartaria is set, FlagGestisceFido is read from ESCLUSIONE_FIDO. A
                    // missing column is ignored.
                    objrecord.FlagGestisceFido = (dtrow["ESCLUSIONE_FIDO"] == DBNull.Value ? "" : dtrow["ESCLUSIONE_FIDO"].ToString().Trim());

                }
                catch
                {
                }

            }
            // The ten enabled price lists and EMAIL_PEC are read without a try, so a row lacking
            // any of these columns throws when Prinorio applies.
            if (App.MyApplication.Prinorio == true && App.MyApplication.Boma_Lek == false)
            {
                objrecord.ListinoAbilitato1 = (dtrow["LISTINOABILITATO1"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO1"].ToString().Trim());
                objrecord.ListinoAbilitato2 = (dtrow["LISTINOABILITATO2"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO2"].ToString().Trim());
                objrecord.ListinoAbilitato3 = (dtrow["LISTINOABILITATO3"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO3"].ToString().Trim());
                objrecord.ListinoAbilitato4 = (dtrow["LISTINOABILITATO4"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO4"].ToString().Trim());
                objrecord.ListinoAbilitato5 = (dtrow["LISTINOABILITATO5"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO5"].ToString().Trim());
                objrecord.ListinoAbilitato6 = (dtrow["LISTINOABILITATO6"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO6"].ToString().Trim());
                objrecord.ListinoAbilitato7 = (dtrow["LISTINOABILITATO7"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO7"].ToString().Trim());
                objrecord.ListinoAbilitato8 = (dtrow["LISTINOABILITATO8"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO8"].ToString().Trim());
                objrecord.ListinoAbilitato9 = (dtrow["LISTINOABILITATO9"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO9"].ToString().Trim());
                objrecord.ListinoAbilitato10 = (dtrow["LISTINOABILITATO10"] == DBNull.Value ? "" : dtrow["LISTINOABILITATO10"].ToString().Trim());
                objrecord.EMAIL_PEC = (dtrow["EMAIL_PEC"] == DBNull.Value ? "" : dtrow["EMAIL_PEC"].ToString().Trim());
            }
            if (App.MyApplication.Boma_Lek == true)
            {
                try
                {
                    // ExCodiceGestione comes from CIPA12 only under Boma_Lek, and a missing column
                    // is ignored.
                    objrecord.ExCodiceGestione = (dtrow["CIPA12"] == DBNull.Value ? "" : dtrow["CIPA12"].ToString().Trim());

                }
                catch
                {
                }
            }
            // Under Briravan, FidoGiorni is replaced by the application's tolerance in days. The
            // three discounts are re-read from ScontoFisso, ScontoFisso2 and ScontoCassa,
            // overriding the values set earlier.
            if (App.MyApplication.Briravan == true)
            {
                objrecord.FidoGiorni = App.MyApplication.Giorni_Tolleranza_Fido;
                objrecord.ScontoFisso1 = (dtrow["ScontoFisso"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFisso"].ToString()));
                objrecord.ScontoFisso2 = (dtrow["ScontoFisso2"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFisso2"].ToString()));
                objrecord.ScontoCassa = (dtrow["ScontoCassa"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoCassa"].ToString()));
            }
            if (App.MyApplication.Diametro == true)
            {
                objrecord.ScontoFisso1 = (dtrow["ScontoFisso"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoFisso"].ToString()));
                // Under Diametro, both fixed header notes are cut to their first 200 characters.
                objrecord.NoteFisseTestata1 = (objrecord.NoteFisseTestata1.Length > 200 ? objrecord.NoteFisseTestata1.Substring(0, 200) : objrecord.NoteFisseTestata1);
                objrecord.NoteFisseTestata2 = (objrecord.NoteFisseTestata2.Length > 200 ? objrecord.NoteFisseTestata2.Substring(0, 200) : objrecord.NoteFisseTestata2);
            }
            objrecord.BUSINESS_UNIT = "";
            objrecord.ABILITA_SCONTOMIX = "";
            // Under Raltadex, Tipologia is re-read untrimmed and the order limits are filled in.
            // NOSCONTI and NOSPTRASPORTO are stored in ListinoAbilitato10 and ListinoAbilitato9.
            if (App.MyApplication.Raltadex == true)
            {
                objrecord.Tipologia = (dtrow["Tipologia"] == DBNull.Value ? "" : dtrow["Tipologia"].ToString());

                objrecord.MinimoOrdine = (dtrow["MinimoOrdine"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["MinimoOrdine"].ToString()));
                objrecord.MassimoOrdine = (dtrow["MassimoOrdine"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["MassimoOrdine"].ToString()));
                objrecord.ListinoAbilitato10 = (dtrow["NOSCONTI"] == DBNull.Value ? "" : dtrow["NOSCONTI"].ToString().Trim());
                objrecord.ListinoAbilitato9 = (dtrow["NOSPTRASPORTO"] == DBNull.Value ? "" : dtrow["NOSPTRASPORTO"].ToString().Trim());
                objrecord.BUSINESS_UNIT = (dtrow["BUSINESS_UNIT"] == DBNull.Value ? "" : dtrow["BUSINESS_UNIT"].ToString().Trim());
                objrecord.ABILITA_SCONTOMIX = (dtrow["ABILITA_SCONTOMIX"] == DBNull.Value ? "" : dtrow["ABILITA_SCONTOMIX"].ToString().Trim());
            }

            // PagaCauzioni read earlier is replaced by "N". It changes again only in the Boma_Lek
            // block that follows.
            objrecord.PagaCauzioni = "N";
            if (App.MyApplication.Boma_Lek == true)
            {
                try
                {
                    // The five reads share one try, so a missing column keeps the values already
                    // assigned in the block and skips the ones after it.
                    objrecord.PagaCauzioni = (dtrow["SPTS12"] == DBNull.Value ? "" : dtrow["SPTS12"].ToString());
                    objrecord.TipoCliente = (dtrow["TPCL12"] == DBNull.Value ? "" : dtrow["TPCL12"].ToString());
                    objrecord.Sottocanale = (dtrow["GRAC12"] == DBNull.Value ? "" : dtrow["GRAC12"].ToString());
                    objrecord.Canale = (dtrow["TMEP12"] == DBNull.Value ? "" : dtrow["TMEP12"].ToString());
                    objrecord.Valore_Metratura = (dtrow["MQVE12"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["MQVE12"].ToString()));
                }


                catch
            {
                }


            }

            objrecord.Codice_Abbinato = "";
            // Under the Serra flag, price list "TT" is stored as "01", and Codice_Abbinato is
            // taken from stato2, with a missing column ignored.
            if (App.MyApplication.Serra == true)
            {
                if (objrecord.CodiceListino == "TT")
                {
                    objrecord.CodiceListino = "01";
                }
                try
                {
                    objrecord.Codice_Abbinato = (dtrow["stato2"] == DBNull.Value ? "" : dtrow["stato2"].ToString());
                }
                catch
                {

                }
            }
            return objrecord;
        }
        /// <summary>
        /// Reads by position: column 0 is the agent and column 1 is the price-list code, both
        /// trimmed, with DBNull giving "".
        /// </summary>
        private static LISTINIABILITATI F_record_Row_ListiniAbilitati(System.Data.DataRow dtrow)
        {
            LISTINIABILITATI objrecord = new LISTINIABILITATI();
            objrecord.Agente = (dtrow[0] == DBNull.Value ? "" : dtrow[0].ToString().Trim());
            objrecord.Codice = (dtrow[1] == DBNull.Value ? "" : dtrow[1].ToString().Trim());
            return objrecord;

        }
        private static TERMINALIAGENTI F_record_Row_Terminaliagenti(System.Data.DataRow dtrow)
        {
            TERMINALIAGENTI objrecord = new TERMINALIAGENTI();
            // A null code becomes "000". The value is not trimmed.
            objrecord.Codice_agente = (dtrow["Codice"] == DBNull.Value ? "000" : dtrow["Codice"].ToString());
            return objrecord;
        }
    }
}
