/*
 * Turns rows of downloaded DataTables into the app's typed records: product ranges, suggested
 * suppliers, orders, delivery rounds, inspector–agent pairs, price lists, sets, client notes,
 * sales statistics, alternative and new items, and purchase history. Every converter is private
 * and static, takes one DataRow, reads columns by name, replaces DBNull with a fixed default, and
 * returns a new object. They share no state of their own. They read App.MyApplication flags and
 * parameters, which decide which extra columns are read and how some values are remapped. The
 * purchase-history converter does the most: it fills four purchase slots and then rewrites each
 * one that has a sold quantity.
 */
using System;
using System.Timers;
using System.Data;
using Xamarin.Forms;

namespace FieldCustomer.General
{
  public partial class Cl_TrasmissioneSQL : IDisposable
  {
    #region Converti da dataRow

    /// <summary>
    /// Builds a SIAGAMMA_INT. A missing DAL or AL both become DateTime.MaxValue. TIPO1 and TIPO2
    /// default to -1, so a missing value stays distinct from a stored 0. Convert.ToInt16 throws on
    /// trimmed text outside the 16-bit range, such as "40000".
    /// </summary>
    private static SIAGAMMA_INT F_record_Row_Gamma_int(DataRow dtrow)
    {
      SIAGAMMA_INT cliente = new SIAGAMMA_INT
      {
        Al = (dtrow["AL"] == DBNull.Value) ? DateTime.MaxValue : Convert.ToDateTime(dtrow["AL"].ToString()),
        CODICEGAMMA = (dtrow["CODICEGAMMA"] == DBNull.Value) ? "" : dtrow["CODICEGAMMA"].ToString().Trim(),
        DAL = (dtrow["DAL"] == DBNull.Value) ? DateTime.MaxValue : Convert.ToDateTime(dtrow["DAL"].ToString()),
        DESCRIZIONE_CONTRATTO = (dtrow["DESCRIZIONE_CONTRATTO"] == DBNull.Value) ? "" : App.myDB.SafeTrim(dtrow["DESCRIZIONE_CONTRATTO"].ToString().Trim()),
        TIPO = (dtrow["TIPO"] == DBNull.Value) ? "" : dtrow["TIPO"].ToString().Trim(),
        TIPO1 = (dtrow["TIPO1"] != DBNull.Value) ? Convert.ToInt16(dtrow["TIPO1"].ToString().Trim()) : -1,
        TIPO2 = (dtrow["TIPO2"] != DBNull.Value) ? Convert.ToInt16(dtrow["TIPO2"].ToString().Trim()) : -1,
        VALUE1 = (dtrow["VALUE1"] == DBNull.Value) ? "" : dtrow["VALUE1"].ToString().Trim(),
        VALUE2 = (dtrow["VALUE2"] == DBNull.Value) ? "" : dtrow["VALUE2"].ToString().Trim()
      };
      return cliente;
    }

    /// <summary>
    /// Builds a FORNITORI_CONSIGLIATI from six text columns. Every value is trimmed, and a null
    /// becomes an empty string, so no field of the result is null.
    /// </summary>
    private static FORNITORI_CONSIGLIATI F_record_Row_Fornitori_Consigliati(DataRow dtrow)
    {
      FORNITORI_CONSIGLIATI cliente = new FORNITORI_CONSIGLIATI
      {
        ARTICOLO = (dtrow["Articolo"] == DBNull.Value) ? "" : dtrow["Articolo"].ToString().Trim(),
        CANALE = (dtrow["CANALE"] == DBNull.Value) ? "" : dtrow["CANALE"].ToString().Trim(),
        CLIENTE = (dtrow["CLIENTE"] == DBNull.Value) ? "" : dtrow["CLIENTE"].ToString().Trim(),
        FORNITORE = (dtrow["FORNITORE"] == DBNull.Value) ? "" : dtrow["FORNITORE"].ToString().Trim(),
        INIZARTICOLO = (dtrow["INIZARTICOLO"] == DBNull.Value) ? "" : dtrow["INIZARTICOLO"].ToString().Trim(),
        INIZFORNITORE = (dtrow["INIZFORNITORE"] == DBNull.Value) ? "" : dtrow["INIZFORNITORE"].ToString().Trim()
        
      };
      return cliente;
    }

    /// <summary>
    /// Terminale is not read from the row; it comes from the device's configured TERMINALE
    /// parameter. Stato always starts empty. A missing DataOrdine falls back to today's date, and a
    /// missing QuantitaV falls back to 0.
    /// </summary>
    private static ORDSBLO F_record_Row_OrdSblo(DataRow dtrow)
    {
      ORDSBLO cliente = new ORDSBLO
      {
        Terminale = App.MyApplication.MyParametry.TERMINALE,
        NumeroOrdine =  (dtrow["NumeroOrdine"] == DBNull.Value) ? 0 : Convert.ToInt32(dtrow["NumeroOrdine"].ToString()),
        Cliente = (dtrow["CodiceCliente"] == DBNull.Value) ? "" : dtrow["CodiceCliente"].ToString().Trim(),
        Data = (dtrow["DataOrdine"] == DBNull.Value) ? DateTime.Today : Convert.ToDateTime(dtrow["DataOrdine"].ToString()),
        Articolo = (dtrow["CodiceArticolo"] == DBNull.Value) ? "" : dtrow["CodiceArticolo"].ToString().Trim(),
        Quantita_Venduta = (dtrow["QuantitaV"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["QuantitaV"].ToString()),
        Stato = ""
      };
      return cliente;
    }
    /// <summary>
    /// Fills a LANLENOR_CLIORDINI by plain assignment. Every row comes out with STATO "N", whatever
    /// the source holds.
    /// </summary>
    private static LANLENOR_CLIORDINI F_record_Row_CliOrdini(DataRow dtrow)
    {
      LANLENOR_CLIORDINI cliente = new LANLENOR_CLIORDINI();
      cliente.Agente = (dtrow["Agente"] == DBNull.Value) ? "" : dtrow["Agente"].ToString().Trim();
      cliente.Numeroordine = (dtrow["NumeroOrdine"] == DBNull.Value) ? 0 : Convert.ToInt32(dtrow["NumeroOrdine"].ToString());
      cliente.CodiceCliente = (dtrow["CodiceCliente"] == DBNull.Value) ? "" : dtrow["CodiceCliente"].ToString().Trim();
      cliente.CodiceDestinazione = (dtrow["CodiceDestinazione"] == DBNull.Value) ? "" : dtrow["CodiceDestinazione"].ToString().Trim();
      cliente.DataOrdine = (dtrow["DataOrdine"] == DBNull.Value) ? DateTime.Today : Convert.ToDateTime(dtrow["DataOrdine"].ToString());
      cliente.CodiceCliente = (dtrow["CodiceCliente"] == DBNull.Value) ? "" : dtrow["CodiceCliente"].ToString().Trim();
      cliente.CodiceDestinazione = (dtrow["CodiceDestinazione"] == DBNull.Value) ? "" : dtrow["CodiceDestinazione"].ToString().Trim();
      // Example: CodiceCliente null and CodiceDestinazione "D12" give CodiceCliente "D12". If both
      // are missing, the key stays "".
      if (cliente.CodiceCliente == "") { cliente.CodiceCliente = cliente.CodiceDestinazione; }  // serve in caso di Ordini senza CLIENTE FACTURATO

      cliente.STATO = "N";

      return cliente;
    }
    /// <summary>
    /// A missing Giorno defaults to 1 rather than 0. NumSeq is kept as untrimmed text.
    /// </summary>
    private static GIRICONSEGNA F_record_Row_GiriConsegna(DataRow dtrow)
    {
      GIRICONSEGNA cliente = new GIRICONSEGNA
      {
        Cliente = (dtrow["Cliente"] == DBNull.Value) ? "" : dtrow["Cliente"].ToString().Trim(),
        Consegnatario = (dtrow["Consegnatario"] == DBNull.Value) ? "" : dtrow["Consegnatario"].ToString().Trim(),
        Giorno = (dtrow["Giorno"] != DBNull.Value) ? Convert.ToInt16(dtrow["Giorno"].ToString().Trim()) : 1,
        NumeroGiro = (dtrow["NumeroGiro"] == DBNull.Value) ? "" : dtrow["NumeroGiro"].ToString().Trim(),
        NumSeq = (dtrow["NumSeq"] == DBNull.Value) ? "" : dtrow["NumSeq"].ToString(),
      };

      return cliente;
    }
    /// <summary>
    /// Maps one agent-to-inspector pair. Both codes are trimmed, and a null becomes "".
    /// </summary>
    private static ISPETTORI_AGENTI F_record_Row_Ispettori_Agenti(DataRow dtrow)
    {
      ISPETTORI_AGENTI cliente = new ISPETTORI_AGENTI
      {
        AGENTE = (dtrow["AGENTE"] == DBNull.Value) ? "" : dtrow["AGENTE"].ToString().Trim(),
        ISPETTORE = (dtrow["ISPETTORE"] == DBNull.Value) ? "" : dtrow["ISPETTORE"].ToString().Trim()
      };
      return cliente;
    }
    private static LISTINI_PRENOTAZIONI F_record_Row_Listini_Prenotazioni(DataRow dtrow)
    {
      LISTINI_PRENOTAZIONI cliente = new LISTINI_PRENOTAZIONI();

      cliente.CODICEARTICOLO           = (dtrow["CODICEARTICOLO"] == DBNull.Value) ? "" : dtrow["CODICEARTICOLO"].ToString().Trim();
      cliente.CODICELISTINO            = (dtrow["CODICELISTINO"] == DBNull.Value) ? "" : dtrow["CODICELISTINO"].ToString().Trim();
      cliente.CODICEPRENOTAZIONE       = (dtrow["CODICEPRENOTAZIONE"] == DBNull.Value) ? "" : dtrow["CODICEPRENOTAZIONE"].ToString().Trim();
      cliente.Flagnetto                = (dtrow["Flagnetto"] == DBNull.Value) ? "" : dtrow["Flagnetto"].ToString().Trim();
      cliente.OmaggiQ                  = (dtrow["OmaggiQ"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["OmaggiQ"].ToString());
      cliente.OmaggiV                  = (dtrow["OmaggiV"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["OmaggiV"].ToString());
      cliente.Prezzo                   = (dtrow["Prezzo"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
      cliente.PREZZOCONSIGLIATO        = (dtrow["PREZZOCONSIGLIATO"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PREZZOCONSIGLIATO"].ToString());
      cliente.PrezzoMinimo             = (dtrow["PrezzoMinimo"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PrezzoMinimo"].ToString());
      cliente.Prezzonetto              = (dtrow["Prezzonetto"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzonetto"].ToString());
      cliente.PROVVIGIONE              = (dtrow["PROVVIGIONE"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PROVVIGIONE"].ToString());
      cliente.ScontoP1                 = (dtrow["ScontoP1"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString());
      cliente.ScontoP2                 = (dtrow["ScontoP2"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP2"].ToString());
      cliente.ScontoP3                 = (dtrow["ScontoP3"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP3"].ToString());
      cliente.ScontoP4                 = (dtrow["ScontoP4"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP4"].ToString());


      // The DataRow indexer throws for a column name the table lacks. FLAG_INCRE and ScontoPallet
      // are therefore read only under this flag combination. Otherwise they keep the type's own
      // defaults.
      if (App.MyApplication.Prinorio && ! App.MyApplication.Lorbedor_Lek)
      {
        cliente.FLAG_INCRE               = (dtrow["FLAG_INCRE"] == DBNull.Value) ? "" : dtrow["FLAG_INCRE"].ToString();
        cliente.ScontoPallet             = (dtrow["ScontoPallet"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoPallet"].ToString());
      }

      return cliente;
    }
    /// <summary>
    /// Standard price-list row keyed by Tipo, Codice and Codicearticolo, with the same
    /// null-to-default rules. Unlike the booking converter, Flagnetto is not trimmed here.
    /// </summary>
    private static LISTINO F_record_Row_Listini(DataRow dtrow)
    {

      LISTINO cliente = new LISTINO();

      cliente.Tipo               = (dtrow["Tipo"] == DBNull.Value) ? "" : dtrow["Tipo"].ToString().Trim();
      cliente.Codice             = (dtrow["Codice"] == DBNull.Value) ? "" : dtrow["Codice"].ToString().Trim();
      cliente.Codicearticolo     = (dtrow["Codicearticolo"] == DBNull.Value) ? "" : dtrow["Codicearticolo"].ToString().Trim();
      cliente.Prezzo             = (dtrow["Prezzo"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
      cliente.ScontoP1           = (dtrow["ScontoP1"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString());
      cliente.ScontoP2           = (dtrow["ScontoP2"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP2"].ToString());
      cliente.ScontoP3           = (dtrow["ScontoP3"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP3"].ToString());
      cliente.ScontoP4           = (dtrow["ScontoP4"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP4"].ToString());
      cliente.Flagnetto          = (dtrow["Flagnetto"] == DBNull.Value) ? "" : dtrow["Flagnetto"].ToString();
      cliente.OmaggiQ            = (dtrow["OmaggiQ"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["OmaggiQ"].ToString());
      cliente.OmaggiV            = (dtrow["OmaggiV"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["OmaggiV"].ToString());
      cliente.Prezzoconsigliato  = (dtrow["Prezzoconsigliato"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzoconsigliato"].ToString());
      cliente.PrezzoMinimo       = (dtrow["PrezzoMinimo"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PrezzoMinimo"].ToString());
      cliente.Prezzonetto        = (dtrow["Prezzonetto"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzonetto"].ToString());
      cliente.Provvigione        = (dtrow["Provvigione"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Provvigione"].ToString());

      // Maggiorazione is read only when Cartaria is set. Otherwise the column is never touched and
      // the field keeps its default.
      if (App.MyApplication.Cartaria)
      {
        cliente.Maggiorazione    = (dtrow["Maggiorazione"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Maggiorazione"].ToString());
      }

      // Same flag guard and extra columns as in the booking converter above.
      if (App.MyApplication.Prinorio && !App.MyApplication.Lorbedor_Lek)
      {
        cliente.FLAG_INCRE = (dtrow["FLAG_INCRE"] == DBNull.Value) ? "" : dtrow["FLAG_INCRE"].ToString();
        cliente.ScontoPallet = (dtrow["ScontoPallet"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoPallet"].ToString());
      }


      return cliente;
    }

    /// <summary>
    /// Builds a SIASET. Quantita is always 1 and is not taken from the row. Codice_Articolo2 is
    /// kept untrimmed, while the other two columns are trimmed.
    /// </summary>
    private static SIASET F_record_Row_LanlenorSet(DataRow dtrow)
    {

      SIASET cliente = new SIASET
      {
        Codice_Articolo    = (dtrow["Codice_Articolo"] == DBNull.Value) ? "" : dtrow["Codice_Articolo"].ToString().Trim(),
        Codice_Articolo2   = (dtrow["Codice_Articolo2"] == DBNull.Value) ? "" : dtrow["Codice_Articolo2"].ToString(),
        Descrizione        = (dtrow["Descrizione"] == DBNull.Value) ? "" : dtrow["Descrizione"].ToString().Trim(),
        Quantita           = 1
      };
      return cliente;
    }
    private static NOTCLI F_record_Row_NoteCliente(DataRow dtrow)
    {
      NOTCLI cliente = new NOTCLI
      {
        Cliente = (dtrow["Cliente"] == DBNull.Value) ? "" : dtrow["Cliente"].ToString().Trim(),
        riga = (dtrow["riga"] == DBNull.Value) ? 1 : Convert.ToInt32(dtrow["riga"].ToString()),
        Testo = (dtrow["Testo"] == DBNull.Value) ? "" : dtrow["Testo"].ToString().Trim()
      };
      return cliente;
    }
    /// <summary>
    /// Sales statistics row. Scontomedio and Margine are fixed at 0, not read.
    /// </summary>
    private static STATISTICHE F_record_Row_Articoli_Siasta(DataRow dtrow)
    {

      STATISTICHE cliente = new STATISTICHE();

      cliente.Tiporecord  = (dtrow["TipoRecord"] == DBNull.Value) ? "" : dtrow["TipoRecord"].ToString().Trim();
      cliente.Agente      = (dtrow["Agente"] == DBNull.Value) ? "" : dtrow["Agente"].ToString().Trim();
      // Cliente is first taken from the Destinazione column. That column must exist in every
      // configuration, because it is read before the Cartaria check.
      cliente.Cliente     = (dtrow["Destinazione"] == DBNull.Value) ? "" : dtrow["Destinazione"].ToString().Trim();
      // Under Cartaria, the Cliente column overwrites the destination code read just above.
      if (App.MyApplication.Cartaria)
      {
        cliente.Cliente   = (dtrow["Cliente"] == DBNull.Value) ? "" : dtrow["Cliente"].ToString().Trim();
      }
      cliente.Anno        = (dtrow["Anno"] == DBNull.Value) ? "" : dtrow["Anno"].ToString().Trim();
      // The month is left-padded to two digits: "3" becomes "03" and "12" stays "12". A null gives
      // "" without padding.
      cliente.Mese        = (dtrow["Mese"] == DBNull.Value) ? "" : dtrow["Mese"].ToString().Trim().PadLeft(2, '0');
      cliente.Gruppo      = (dtrow["Gruppo"] == DBNull.Value) ? "" : dtrow["Gruppo"].ToString().Trim();
      cliente.Articolo    = (dtrow["Codice_Articolo"] == DBNull.Value) ? "" : dtrow["Codice_Articolo"].ToString().Trim();
      cliente.Valore      = (dtrow["Fatturato"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Fatturato"].ToString());
      cliente.Omaggi      = (dtrow["Omaggiato"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Omaggiato"].ToString());
      cliente.Scontomedio = 0;
      cliente.Ettolitri   = (dtrow["Ettolitri"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Ettolitri"].ToString());
      cliente.Margine     = 0;
      cliente.Nome_Cliente = "";
      // Nome_cliente is read only when neither Lorbedor_Lek nor Cartaria is set. Otherwise the
      // name stays "".
      if (!App.MyApplication.Lorbedor_Lek && !App.MyApplication.Cartaria)
      {
        cliente.Nome_Cliente = (dtrow["Nome_cliente"] == DBNull.Value) ? "" : dtrow["Nome_cliente"].ToString();
      }


      return cliente;

    }
    /// <summary>
    /// Pairs an item with one alternative item. Both codes are trimmed, and a null becomes "".
    /// </summary>
    private static SIAALTERNATIVI F_record_Row_Articoli_Alternativi(DataRow dtrow)
    {
      SIAALTERNATIVI cliente = new SIAALTERNATIVI
      {
        ARTICOLO = (dtrow["ARTICOLO"] == DBNull.Value) ? "" : dtrow["ARTICOLO"].ToString().Trim(),
        ARTICOLO_ALT = (dtrow["ARTICOLO_ALT"] == DBNull.Value) ? "" : dtrow["ARTICOLO_ALT"].ToString().Trim()
      };
      return cliente;

    }

    /// <summary>
    /// New-item row. A missing DAL becomes DateTime.MinValue. A missing AL becomes today plus 100
    /// days, so the validity window ends 100 days after the row is converted.
    /// </summary>
    private static SIANOVITA F_record_Row_Articoli_Novita(DataRow dtrow)
    {

      SIANOVITA cliente = new SIANOVITA();

      cliente.Tipo         = (dtrow["Tipo"] == DBNull.Value) ? "" : dtrow["Tipo"].ToString().Trim();
      cliente.ARTICOLO     = (dtrow["ARTICOLO"] == DBNull.Value) ? "" : dtrow["ARTICOLO"].ToString().Trim();
      cliente.ARTICOLO_ALT = (dtrow["ARTICOLO_ALT"] == DBNull.Value) ? "" : dtrow["ARTICOLO_ALT"].ToString().Trim();
      cliente.DAL          = (dtrow["DAL"] == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime(dtrow["DAL"].ToString());
      cliente.AL           = (dtrow["AL"] == DBNull.Value) ? DateTime.Today.AddDays(100) : Convert.ToDateTime(dtrow["AL"].ToString());
      cliente.QTA_MIN      = (dtrow["QTA_MIN"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["QTA_MIN"].ToString());
      cliente.QTA_MAX      = (dtrow["QTA_MAX"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["QTA_MAX"].ToString());
      cliente.NOTA         = (dtrow["NOTA"] == DBNull.Value) ? ""  : dtrow["NOTA"].ToString();
      // Under Lorbedor_Lek, QTA_MIN is replaced by PUNTEGGIO. QTA_MIN has already been read, so
      // both columns must exist in that case. PUNTEGGIOFIOCCO is always reset to 0.
      if (App.MyApplication.Lorbedor_Lek)
      {
        cliente.QTA_MIN =  (dtrow["PUNTEGGIO"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PUNTEGGIO"].ToString());
      }
      cliente.PUNTEGGIOFIOCCO = 0;

      return cliente;

    }
    /// <summary>
    /// Purchase history with four slots (1–4), each holding a price, quantity and date. Raw columns
    /// are read first, then defaults are set, then each slot with a non-zero quantity is reworked.
    /// Later steps override earlier ones, so the order matters.
    /// </summary>
    private static STORICO F_record_Row_Storico(DataRow dtrow)
    {
      STORICO cliente = new STORICO();
      cliente.Articolo         = (dtrow["Articolo"] == DBNull.Value) ? "" : dtrow["Articolo"].ToString().Trim();
      cliente.Cliente          = (dtrow["Codice"] == DBNull.Value) ? "" : dtrow["Codice"].ToString().Trim();
      cliente.Prezzo = (dtrow["Prezzo"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString().Trim());
      cliente.Prezzo2          = (dtrow["Prezzo2"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzo2"].ToString().Trim());
      cliente.Prezzo3          = (dtrow["Prezzo3"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzo3"].ToString().Trim());
      cliente.Prezzo4          = (dtrow["Prezzo4"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Prezzo4"].ToString().Trim());
      cliente.ScontoP1         = (dtrow["ScontoP1"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString());
      cliente.QtaVenduta       = (dtrow["Quantita1"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Quantita1"].ToString());
      cliente.QtaVenduta2      = (dtrow["Quantita2"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Quantita2"].ToString());
      cliente.QtaVenduta3      = (dtrow["Quantita3"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Quantita3"].ToString());
      cliente.QtaVenduta4      = (dtrow["Quantita4"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["Quantita4"].ToString());
      cliente.Listino          = (dtrow["Listino"] == DBNull.Value) ? "" : dtrow["Listino"].ToString();
      // Slots 2–4 start with no price list and every slot starts with no promo code. A slot block
      // below fills these only when that slot's quantity is non-zero.
      cliente.Listino2 = "";
      cliente.Listino3 = "";
      cliente.Listino4 = "";

      cliente.InPromo1 = "";
      cliente.InPromo2 = "";
      cliente.InPromo3 = "";
      cliente.InPromo4 = "";
      // Dates are first reset to MinValue and then recomputed. "00/00/0000" is treated like null,
      // because Convert.ToDateTime cannot parse it.
      cliente.DataAcquisto = DateTime.MinValue;
      cliente.DataAcquisto2 = DateTime.MinValue;
      cliente.DataAcquisto3 = DateTime.MinValue;
      cliente.DataAcquisto4 = DateTime.MinValue;
      cliente.DataAcquisto     = (dtrow["Data01"] == DBNull.Value) ? DateTime.MinValue :
      ((dtrow["Data01"].ToString() == "00/00/0000" ) ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data01"].ToString())); 
      cliente.DataAcquisto2    = (dtrow["Data02"] == DBNull.Value) ? DateTime.MinValue : 
      (  (dtrow["Data02"].ToString() == "00/00/0000") ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data02"].ToString()));
      cliente.DataAcquisto3    = (dtrow["Data03"] == DBNull.Value) ? DateTime.MinValue : 
      ((dtrow["Data03"].ToString() == "00/00/0000") ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data03"].ToString()));
      cliente.DataAcquisto4    = (dtrow["Data04"] == DBNull.Value) ? DateTime.MinValue :
       ((dtrow["Data04"].ToString() == "00/00/0000") ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data04"].ToString()));
      // Costs, free quantities and surcharges start at 0. Sale units start as "C". The slot blocks
      // below can change the free quantities.
      cliente.Costo1 = 0;
      cliente.Costo2 = 0;
      cliente.Costo3 = 0;
      cliente.Costo4 = 0;
      cliente.Omaggi           = 0;
      cliente.Omaggi2          = 0;
      cliente.Omaggi3          = 0;
      cliente.Omaggi4          = 0;
      cliente.UnitaVendita     = "C";
      cliente.UvOma            = "C";
      cliente.Maggiorazione    = 0;
      cliente.Maggiorazione2   = 0;
      cliente.Maggiorazione3   = 0;
      cliente.Maggiorazione4   = 0;


      // Runs only when slot 1 sold something. Re-reading Data01 gives the same date already set
      // above.
      if (cliente.QtaVenduta != 0)
      {
        if (dtrow["Data01"] != DBNull.Value)
        {
          if (dtrow["Data01"].ToString() != "00/00/0000")
          {
            cliente.DataAcquisto = Convert.ToDateTime(dtrow["Data01"].ToString());
          }
        }
        // Taken when the Societa parameter contains a given text, compared case-insensitively
        // through ToUpper. A zero-priced quantity moves to free goods: Prezzo 0 and QtaVenduta 5
        // give Omaggi 5 and QtaVenduta 0.
        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
        {

          if (cliente.Prezzo == 0)
          {
            cliente.Omaggi = cliente.QtaVenduta;
            cliente.QtaVenduta = 0;

          }
          // In this company branch, the slot's discounts, price list and promo code come from
          // dedicated columns, replacing the ScontoP1 and Listino values read earlier.
          cliente.ScontoP1 = (dtrow["PE1129"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PE1129"].ToString().Trim());
          cliente.ScontoP12 = (dtrow["PE1229"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PE1229"].ToString().Trim());
          cliente.Listino = (dtrow["CDL129"] == DBNull.Value) ? "" : dtrow["CDL129"].ToString().Trim();
          cliente.InPromo1 = (dtrow["CDO129"] == DBNull.Value) ? "" : dtrow["CDO129"].ToString().Trim();
        }


      }
      // Slot 2 resets its discount and copies Listino. This runs after slot 1, so Listino2 may
      // receive CDL129 instead of the raw Listino.
      if (cliente.QtaVenduta2 != 0)
      {
        cliente.Prezzo2 = cliente.Prezzo2;
        cliente.ScontoP2 = 0;
        cliente.Listino2 = cliente.Listino;
        cliente.UnitaVendita2 = "C";
        cliente.UvOma2 = "C";

        if (dtrow["Data02"] != DBNull.Value)
        {
          if (dtrow["Data02"].ToString() != "00/00/0000")
          {
            cliente.DataAcquisto2 = Convert.ToDateTime(dtrow["Data02"].ToString());
          }
        }
        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
        {

          if (cliente.Prezzo2 == 0)
          {
            cliente.Omaggi2 = cliente.QtaVenduta2;
            cliente.QtaVenduta2 = 0;
          }
          // Slot 2's company-specific columns follow the same pattern as slot 1, with the digit 2
          // in place of 1.
          cliente.ScontoP2 = (dtrow["PE2129"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PE2129"].ToString().Trim());
          cliente.ScontoP22 = (dtrow["PE2229"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["PE2229"].ToString().Trim());
          cliente.Listino2 = (dtrow["CDL229"] == DBNull.Value) ? "" : dtrow["CDL229"].ToString().Trim();
          cliente.InPromo2 = (dtrow["CDO229"] == DBNull.Value) ? "" : dtrow["CDO229"].ToString().Trim();
        }


      }
      // Slot 3 mirrors slot 2. In the company branch, its discounts come from VS3129 and VS3229
      // rather than from PE-prefixed columns.
      if (cliente.QtaVenduta3 != 0)
      {
        cliente.Prezzo3 = cliente.Prezzo3;
        cliente.ScontoP3 = 0;
        cliente.Listino3 = cliente.Listino;
        cliente.UnitaVendita3 = "C";
        cliente.UvOma3 = "C";
        if (dtrow["Data03"] != DBNull.Value)
        {
          if (dtrow["Data03"].ToString() != "00/00/0000")
          {
            cliente.DataAcquisto3 = Convert.ToDateTime(dtrow["Data03"].ToString());
          }
        }
        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
        {

          if (cliente.Prezzo3 == 0)
          {
            cliente.Omaggi3 = cliente.QtaVenduta3;
            cliente.QtaVenduta3 = 0;
          }
          cliente.Listino3 = (dtrow["CDL329"] == DBNull.Value) ? "" : dtrow["CDL329"].ToString().Trim();
          cliente.ScontoP3 = (dtrow["VS3129"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["VS3129"].ToString().Trim());
          cliente.ScontoP32 = (dtrow["VS3229"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["VS3229"].ToString().Trim());

          cliente.InPromo3 = (dtrow["CDO329"] == DBNull.Value) ? "" : dtrow["CDO329"].ToString().Trim();
        }
      }
      // Slot 4 mirrors slot 3. In the company branch, Listino4 is replaced from CDL429 only when
      // Prezzo4 is zero; otherwise it keeps the copy of Listino.
      if (cliente.QtaVenduta4 != 0)
      {
        cliente.Prezzo4 = cliente.Prezzo4;
        cliente.ScontoP4 = 0;
        cliente.Listino4 = cliente.Listino;
        cliente.UnitaVendita4 = "C";
        cliente.UvOma4 = "C";
        if (dtrow["Data04"] != DBNull.Value)
        {
          if (dtrow["Data04"].ToString() != "00/00/0000")
          {
            cliente.DataAcquisto4 = Convert.ToDateTime(dtrow["Data04"].ToString());
          }
        }
        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
        {

          if (cliente.Prezzo4 == 0)
          {
            cliente.Omaggi4 = cliente.QtaVenduta4;
            cliente.QtaVenduta4 = 0;
            cliente.Listino4 = (dtrow["CDL429"] == DBNull.Value) ? "" : dtrow["CDL429"].ToString().Trim();

          }
          // Slot 4 discounts and promo code come from VS4129, VS4229 and CDO429 whether the price
          // is zero or not.
          cliente.ScontoP4 = (dtrow["VS4129"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["VS4129"].ToString().Trim());
          cliente.ScontoP42 = (dtrow["VS4229"] == DBNull.Value) ? 0 : Convert.ToDouble(dtrow["VS4229"].ToString().Trim());

          cliente.InPromo4 = (dtrow["CDO429"] == DBNull.Value) ? "" : dtrow["CDO429"].ToString().Trim();
        }
      }
      // The record is returned with slot quantities already split into sold and free parts
      // wherever the company branch applied.
      return cliente;
    }

    #endregion


  }
}
