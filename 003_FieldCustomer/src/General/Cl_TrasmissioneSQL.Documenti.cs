/*
 * Turns single DataRow objects into typed record objects, one static builder per record type, for
 * the transfer class this partial belongs to. Each builder reads named columns, maps DBNull to a
 * fixed default (empty string, zero, DateTime.MinValue or a date relative to today), trims most
 * text, and converts numbers and dates by parsing the column's string form. Many fields are not
 * read from the row at all but set to constants. Several builders branch on application-wide flags
 * in App.MyApplication, and those flags decide which extra columns the row must carry. Apart from
 * those flags the builders share no state, and two of them take the customer code or a progressive
 * number from the caller instead of the row.
 */
using System;
using System.Data;

namespace FieldCustomer.General
{
  public partial class Cl_TrasmissioneSQL : IDisposable
  {

    #region CONTROLLI

    /// <summary>
    /// Builds an open-item record from one row. Collection fields (dates, amounts, cheque numbers,
    /// ABI/CAB codes) always start empty or zero rather than being read, and the risk code is
    /// derived from the due date instead of a column.
    /// </summary>
    private static PARTITE F_record_Row_Partite(DataRow dtrow)
    {
      PARTITE Record = new PARTITE();

      Record.Agente = dtrow["Agente"] == System.DBNull.Value ? "" : dtrow["Agente"].ToString().Trim();
      Record.Cliente = dtrow["Cliente"] == System.DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
      Record.Tipo = dtrow["Tipo"] == System.DBNull.Value ? "" : dtrow["Tipo"].ToString().Trim();
      // Dates and numbers in every builder go through ToString and then Convert, so the text is
      // parsed with the current culture; a value that does not parse throws and the builder
      // returns nothing.
      Record.DataScadenza = dtrow["DataScadenza"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataScadenza"].ToString());
      Record.DataDoc = dtrow["DataDoc"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataDoc"].ToString());
      Record.NumeroDoc = dtrow["NumeroDoc"] == System.DBNull.Value ? "" : dtrow["NumeroDoc"].ToString().Trim();
      // A missing progressive defaults to 1, not 0.
      Record.Prog = dtrow["Prog"] == System.DBNull.Value ? 1 : Convert.ToInt32(dtrow["Prog"].ToString());
      Record.DataFattRiepilogo = dtrow["DataFattRiepilogo"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataFattRiepilogo"].ToString());
      Record.DataIncasso1 = DateTime.MinValue;
      Record.DataIncasso2 = DateTime.MinValue;
      Record.DataIncasso3 = DateTime.MinValue;
      Record.DataScadRed = dtrow["DataScadRed"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["DataScadRed"].ToString());
      Record.GiorniRitardo = dtrow["GiorniRitardo"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["GiorniRitardo"].ToString());
      Record.Importo = dtrow["Importo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Importo"].ToString());
      Record.TotaleDoc = dtrow["TotaleDoc"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["TotaleDoc"].ToString());

      Record.NumeroRata = 0;
      // Under the Briravan flag the row must also carry NumeroRata and RegIva, and GiorniRitardo
      // read above is replaced by the RegIva value, so the GiorniRitardo column has no effect on
      // the result.
      if (App.MyApplication.Briravan)
      {
        Record.NumeroRata = dtrow["NumeroRata"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["NumeroRata"].ToString());
        Record.GiorniRitardo = dtrow["RegIva"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["RegIva"].ToString());
      }
      Record.Incasso1 = 0;
      Record.Incasso2 = 0;
      Record.Incasso3 = 0;
      Record.Interessi = 0;
      Record.Nassegno1 = "";
      Record.Nassegno2 = "";
      Record.Nassegno3 = "";
      Record.NumeroFattRiepilogo = dtrow["NumeroFattRiepilogo"] == System.DBNull.Value ? "" : dtrow["NumeroFattRiepilogo"].ToString().Trim();
      Record.Pagamento = dtrow["Pagamento"] == System.DBNull.Value ? "" : dtrow["Pagamento"].ToString().Trim();
      Record.Tipoincasso1 = "";
      Record.Tipoincasso2 = "";
      Record.Tipoincasso3 = "";
      // DateTime.Today is midnight, so a due date earlier today or any earlier day gives "3",
      // while today at midnight or later gives "1"; a DBNull due date became DateTime.MinValue and
      // therefore always gives "3".
      if (Record.DataScadenza < DateTime.Today)
      {
        Record.Rischio = "3";
      }
      else
      {
        Record.Rischio = "1";
      }
      // NumeroEffetto is filled from the column named Rischio, while the Rischio property itself
      // was computed from the due date just above.
      Record.NumeroEffetto = dtrow["Rischio"] == System.DBNull.Value ? "" : dtrow["Rischio"].ToString().Trim();
      Record.Abi1 = "";
      Record.Abi2 = "";
      Record.Abi3 = "";
      Record.Cab1 = "";
      Record.Cab2 = "";
      Record.Cab3 = "";
      // Banca1 falls back to a fixed code when the column is DBNull; an empty string is kept as
      // is.
      Record.Banca1 = dtrow["banca1"] == System.DBNull.Value ? "C000000000" : dtrow["banca1"].ToString().Trim();
      // Banca2 falls back to the customer code in two cases: DBNull here, and a value that is
      // blank after trimming in the check below, e.g. "   " trims to "" and becomes the customer
      // code.
      Record.Banca2 = dtrow["banca2"] == System.DBNull.Value ? Record.Cliente : dtrow["banca2"].ToString().Trim();
      if (Record.Banca2 == "")
      {
        Record.Banca2 = Record.Cliente;
      }
      // codicefat always mirrors the customer code, never a column.
      Record.codicefat = Record.Cliente;

      return Record;
    }

    /// <summary>
    /// Builds a cost record from the CODICE and EuroKilo columns only, with "" and 0 as the DBNull
    /// defaults.
    /// </summary>
    private static COSTI_ESPRESSI F_record_Row_LanlenorCostiEspressi(DataRow dtrow)
    {
      COSTI_ESPRESSI Record = new COSTI_ESPRESSI();

      Record.CODICE = dtrow["CODICE"] == System.DBNull.Value ? "" : dtrow["CODICE"].ToString().Trim();
      Record.EuroKilo = dtrow["EuroKilo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["EuroKilo"].ToString());

      return Record;
    }

    /// <summary>
    /// Builds a date-calculation record: day numbers default to 0 and the two time columns default
    /// to DateTime.MinValue, and the time columns must parse as dates in the current culture.
    /// </summary>
    private static CALCOLO_DATE F_record_Row_LanlenorCalcoloDate(DataRow dtrow)
    {
      CALCOLO_DATE Record = new CALCOLO_DATE();

      Record.CODICE = dtrow["CODICE"] == System.DBNull.Value ? "" : dtrow["CODICE"].ToString().Trim();
      Record.GIORNODAL = dtrow["GIORNODAL"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["GIORNODAL"].ToString());
      Record.ORADAL = dtrow["ORADAL"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["ORADAL"].ToString());
      Record.GIORNOAL = dtrow["GIORNOAL"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["GIORNOAL"].ToString());
      Record.ORAAL = dtrow["ORAAL"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["ORAAL"].ToString());
      Record.GIORNOADD = dtrow["GIORNOADD"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["GIORNOADD"].ToString());
      Record.GIORNOTO = dtrow["GIORNOTO"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["GIORNOTO"].ToString());

      return Record;
    }

    /// <summary>
    /// Builds a customer-registry record from nine text columns, each trimmed and each defaulting
    /// to "" on DBNull.
    /// </summary>
    private static SIACLIF F_record_Row_Siaclif(DataRow dtrow)
    {
      SIACLIF Record = new SIACLIF();

      Record.AGENTE = dtrow["AGENTE"] == System.DBNull.Value ? "" : dtrow["AGENTE"].ToString().Trim();
      Record.CAP = dtrow["CAP"] == System.DBNull.Value ? "" : dtrow["CAP"].ToString().Trim();
      Record.CITTA = dtrow["CITTA"] == System.DBNull.Value ? "" : dtrow["CITTA"].ToString().Trim();
      Record.CODICE = dtrow["CODICE"] == System.DBNull.Value ? "" : dtrow["CODICE"].ToString().Trim();
      Record.INDIRIZZO = dtrow["INDIRIZZO"] == System.DBNull.Value ? "" : dtrow["INDIRIZZO"].ToString().Trim();
      Record.NOME = dtrow["NOME"] == System.DBNull.Value ? "" : dtrow["NOME"].ToString().Trim();
      Record.NOME2 = dtrow["NOME2"] == System.DBNull.Value ? "" : dtrow["NOME2"].ToString().Trim();
      Record.PIVA = dtrow["PIVA"] == System.DBNull.Value ? "" : dtrow["PIVA"].ToString().Trim();
      Record.PROVINCIA = dtrow["PROVINCIA"] == System.DBNull.Value ? "" : dtrow["PROVINCIA"].ToString().Trim();

      return Record;
    }

    /// <summary>
    /// Builds a delivery-destination record from seven trimmed text columns; Modificato always
    /// starts empty, whatever the row holds.
    /// </summary>
    private static SIADES F_record_Row_Siades(DataRow dtrow)
    {
      SIADES Record = new SIADES();

      Record.Cliente = dtrow["Cliente"] == System.DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
      Record.Destinazione = dtrow["Destinazione"] == System.DBNull.Value ? "" : dtrow["Destinazione"].ToString().Trim();
      Record.Descrizione1 = dtrow["Descrizione1"] == System.DBNull.Value ? "" : dtrow["Descrizione1"].ToString().Trim();
      Record.Descrizione2 = dtrow["Descrizione2"] == System.DBNull.Value ? "" : dtrow["Descrizione2"].ToString().Trim();
      Record.Descrizione3 = dtrow["Descrizione3"] == System.DBNull.Value ? "" : dtrow["Descrizione3"].ToString().Trim();
      Record.Descrizione4 = dtrow["Descrizione4"] == System.DBNull.Value ? "" : dtrow["Descrizione4"].ToString().Trim();
      Record.Descrizione5 = dtrow["Descrizione5"] == System.DBNull.Value ? "" : dtrow["Descrizione5"].ToString().Trim();
      Record.Modificato = "";

      return Record;
    }

    /// <summary>
    /// Builds a price-list detail record; price, four discounts and commission default to 0 on
    /// DBNull.
    /// </summary>
    private static SIAPREDET F_record_Row_LanlenorPredet(DataRow dtrow)
    {
      SIAPREDET Record = new SIAPREDET();

      Record.ARTICOLO = dtrow["ARTICOLO"] == System.DBNull.Value ? "" : dtrow["ARTICOLO"].ToString().Trim();
      Record.ID = dtrow["ID"] == System.DBNull.Value ? "" : dtrow["ID"].ToString().Trim();
      Record.Listino = dtrow["Listino"] == System.DBNull.Value ? "" : dtrow["Listino"].ToString().Trim();
      Record.Prezzo = dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
      Record.sconto = dtrow["sconto"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto"].ToString());
      Record.sconto2 = dtrow["sconto2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto2"].ToString());
      Record.sconto3 = dtrow["sconto3"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto3"].ToString());
      Record.sconto4 = dtrow["sconto4"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto4"].ToString());
      Record.Provvigione = dtrow["Provvigione"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Provvigione"].ToString());

      return Record;
    }

    /// <summary>
    /// Builds a record from one row plus a caller-supplied iprog, which becomes PROGRESSIVO, so
    /// numbering is up to the caller. A DBNull DATASTRALCIO becomes thirty days before today rather
    /// than DateTime.MinValue.
    /// </summary>
    private static SIASTRA F_record_Row_LanlenorStra(DataRow dtrow, int iprog)
    {
      SIASTRA Record = new SIASTRA();

      Record.Articolo = dtrow["Articolo"] == System.DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
      Record.CLIENTE = dtrow["CLIENTE"] == System.DBNull.Value ? "" : dtrow["CLIENTE"].ToString().Trim();
      Record.DATASTRALCIO = dtrow["DATASTRALCIO"] == System.DBNull.Value ? DateTime.Today.AddDays(-30) : Convert.ToDateTime(dtrow["DATASTRALCIO"].ToString());
      Record.Prezzo = dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
      Record.sconto = dtrow["sconto"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto"].ToString());
      Record.sconto2 = dtrow["sconto2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto2"].ToString());
      Record.sconto3 = dtrow["sconto3"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto3"].ToString());
      Record.sconto4 = dtrow["sconto4"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto4"].ToString());
      Record.Flagcanvass = dtrow["Flagcanvass"] == System.DBNull.Value ? "" : dtrow["Flagcanvass"].ToString().Trim();
      // ID keeps its surrounding spaces here, while the other text columns are trimmed.
      Record.ID = dtrow["ID"] == System.DBNull.Value ? "" : dtrow["ID"].ToString();
      Record.IDCANVASS = dtrow["IDCANVASS"] == System.DBNull.Value ? "" : dtrow["IDCANVASS"].ToString().Trim();
      Record.PROGCANVASS = dtrow["PROGCANVASS"] == System.DBNull.Value ? "" : dtrow["PROGCANVASS"].ToString().Trim();
      Record.PROGRESSIVO = iprog;
      Record.QuantitaInevasa = dtrow["QuantitaInevasa"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["QuantitaInevasa"].ToString());
      Record.QuantitaOrdinata = dtrow["QuantitaOrdinata"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["QuantitaOrdinata"].ToString());
      Record.sconto_cliente = dtrow["sconto_cliente"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["sconto_cliente"].ToString());

      return Record;
    }

    /// <summary>
    /// Builds a subdepartment record, but can return null, so callers must check the result. With
    /// Sposta_Livello set, each level is shifted up one place and rows without a department code
    /// are dropped.
    /// </summary>
    private static SOTTOREPARTI F_record_Row_Sottoreparti(DataRow dtrow)
    {
      SOTTOREPARTI Record = null;

      if (App.MyApplication.MyParametry.Sposta_Livello)
      {
        // This branch has no DBNull checks; DBNull.ToString() yields an empty string, so a DBNull
        // department code also counts as empty and the method returns null.
        if (dtrow["Codicereparto"].ToString().Trim() != "")
        {
          Record = new SOTTOREPARTI();
          // Worked example: Codicemacro "A", Codicereparto "01", Codicesottoreparto "003" give
          // Codicemacro "A01", Codicereparto "003" and an empty Codicesottoreparto.
          Record.Codicemacro = dtrow["Codicemacro"].ToString().Trim() + dtrow["Codicereparto"].ToString().Trim();
          Record.Codicereparto = dtrow["Codicesottoreparto"].ToString().Trim();
          Record.Codicesottoreparto = "";
          Record.Descrizione = dtrow["Descrizione"] == System.DBNull.Value ? "" : dtrow["Descrizione"].ToString();
        }
      }
      else
      {
        // Without the flag, every row produces a record, with the three codes copied one to one
        // and trimmed.
        Record = new SOTTOREPARTI();
        Record.Codicemacro = dtrow["Codicemacro"] == System.DBNull.Value ? "" : dtrow["Codicemacro"].ToString().Trim();
        Record.Codicereparto = dtrow["Codicereparto"] == System.DBNull.Value ? "" : dtrow["Codicereparto"].ToString().Trim();
        Record.Codicesottoreparto = dtrow["Codicesottoreparto"] == System.DBNull.Value ? "" : dtrow["Codicesottoreparto"].ToString().Trim();
        Record.Descrizione = dtrow["Descrizione"] == System.DBNull.Value ? "" : dtrow["Descrizione"].ToString();
      }

      return Record;
    }

    /// <summary>
    /// Builds a generic lookup-table record; the doubled Trim calls give the same result as one.
    /// </summary>
    private static TABELLE F_record_Row_Tabelle(DataRow dtrow)
    {
      TABELLE Record = new TABELLE();

      Record.TIPO = dtrow["TIPO"] == System.DBNull.Value ? "" : dtrow["TIPO"].ToString().Trim().Trim();
      Record.CODICE = dtrow["CODICE"] == System.DBNull.Value ? "" : dtrow["CODICE"].ToString().Trim().Trim();
      Record.DESCRIZIONE = dtrow["DESCRIZIONE"] == System.DBNull.Value ? "" : dtrow["DESCRIZIONE"].ToString().Trim().Trim();
      Record.VALORE = dtrow["VALORE"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["VALORE"].ToString());
      // FLAG is read only under Raltadex, and only then must the row have that column; otherwise
      // the field is not assigned here.
      if (App.MyApplication.Raltadex)
      {
        Record.FLAG = dtrow["FLAG"] == System.DBNull.Value ? "" : dtrow["FLAG"].ToString();
      }

      return Record;
    }

    /// <summary>
    /// Builds a document-header record. TOTALE is not read from the row but summed from the VAT and
    /// taxable amounts, e.g. IVA 22 and Imponibile 100 give 122, and a DBNull in either counts as
    /// 0.
    /// </summary>
    private static Testata_Documenti F_record_Row_TestataDocumenti(DataRow dtrow)
    {
      Testata_Documenti Record = new Testata_Documenti();

      Record.ANNO = dtrow["ANNO"] == System.DBNull.Value ? "" : dtrow["ANNO"].ToString().Trim();
      Record.Cliente = dtrow["Cliente"] == System.DBNull.Value ? "" : dtrow["Cliente"].ToString().Trim();
      Record.Codice_Agente = dtrow["Codice_Agente"] == System.DBNull.Value ? "" : dtrow["Codice_Agente"].ToString().Trim();
      Record.Data_Consegna = dtrow["Data_Consegna"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Consegna"].ToString());
      Record.Data_Documento = dtrow["Data_Documento"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Documento"].ToString());
      Record.Data_Fattura = dtrow["Data_Fattura"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Fattura"].ToString());
      Record.Nota = dtrow["Nota"] == System.DBNull.Value ? "" : dtrow["Nota"].ToString().Trim();
      Record.NumeroDocumento = dtrow["NumeroDocumento"] == System.DBNull.Value ? "" : dtrow["NumeroDocumento"].ToString().Trim();
      Record.NumeroFattura = dtrow["NumeroFattura"] == System.DBNull.Value ? "" : dtrow["NumeroFattura"].ToString().Trim();
      Record.TipoDocumento = dtrow["TipoDocumento"] == System.DBNull.Value ? "" : dtrow["TipoDocumento"].ToString();
      Record.IVA = dtrow["IVA"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["IVA"].ToString());
      Record.Imponibile = dtrow["Imponibile"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Imponibile"].ToString());
      Record.TOTALE = Record.IVA + Record.Imponibile;
      Record.IDPRENOTAZIONE = "";
      Record.STATO = "";
      // The booking id and status are read only under Lorbedor_Lek; otherwise both stay at the
      // empty strings set just above.
      if (App.MyApplication.Lorbedor_Lek)
      {
        Record.IDPRENOTAZIONE = dtrow["IDPRENOTAZIONE"] == System.DBNull.Value ? "" : dtrow["IDPRENOTAZIONE"].ToString();
        Record.STATO = dtrow["STATO"] == System.DBNull.Value ? "" : dtrow["STATO"].ToString();
      }
      // TotCauzioniE is read only under Briravan and is not assigned here otherwise.
      if (App.MyApplication.Briravan)
      {
        Record.TotCauzioniE = dtrow["TOTCAUZIONIE"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["TOTCAUZIONIE"].ToString());
      }
      return Record;
    }

    /// <summary>
    /// Builds a purchase-history record for the customer passed in scliente, not one read from the
    /// row. Only the first purchase slot is filled from the row; the second, third and fourth slots
    /// and the extra discounts are reset to zero or empty.
    /// </summary>
    private static STORICO F_record_Row_Storico(DataRow dtrow, string scliente)
    {
      STORICO Record = new STORICO();

      Record.Cliente = scliente;
      Record.Articolo = dtrow["Codice_Articolo"] == System.DBNull.Value ? "" : dtrow["Codice_Articolo"].ToString().Trim();
      Record.DataAcquisto = dtrow["Data_Documento"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Documento"].ToString());
      Record.QtaVenduta = 0;
      Record.UnitaVendita = "";
      Record.Omaggi = 0;
      Record.UvOma = "";
      Record.ScontoP6 = 0;
      Record.ScontoP7 = 0;
      Record.ScontoP62 = 0;
      Record.ScontoP72 = 0;
      Record.ScontoP63 = 0;
      Record.ScontoP73 = 0;
      Record.ScontoP64 = 0;
      Record.ScontoP74 = 0;
      Record.InPromo1 = "";
      Record.InPromo2 = "";
      Record.InPromo3 = "";
      Record.InPromo4 = "";
      Record.QtaVenduta = dtrow["Quantita"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita"].ToString());
      // A DBNull unit of sale defaults to "U", and the value is not trimmed.
      Record.UnitaVendita = dtrow["UV"] == System.DBNull.Value ? "U" : dtrow["UV"].ToString();
      Record.Prezzo = dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
      Record.ScontoP1 = dtrow["ScontoP1"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP1"].ToString());
      Record.ScontoP2 = dtrow["ScontoP2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["ScontoP2"].ToString());
      Record.Listino = dtrow["Listino"] == System.DBNull.Value ? "" : dtrow["Listino"].ToString();

      // A line counts as a gift by one of two rules: without Raltadex when the Omaggio column is
      // exactly "O", and with Raltadex when the first discount is 98 or more. Because &&
      // short-circuits, the Omaggio column is not read under Raltadex.
      if ((!App.MyApplication.Raltadex && dtrow["Omaggio"].ToString() == "O") || (App.MyApplication.Raltadex && Record.ScontoP1 >= 98))
      {
        // A gift moves the quantity and unit into the gift fields, e.g. Quantita 5 and UV "PZ"
        // with Omaggio "O" give Omaggi 5, UvOma "PZ", QtaVenduta 0 and UnitaVendita "".
        Record.Omaggi = Record.QtaVenduta;
        Record.QtaVenduta = 0;
        Record.UvOma = Record.UnitaVendita;
        Record.UnitaVendita = "";
      }
      else
      {
        Record.Omaggi = 0;
        Record.UvOma = "";
      }
      // When neither a sold nor a gift quantity remains, as with a DBNull or zero Quantita, the
      // sold quantity is forced to 1, so no record ends with both at zero.
      if (Record.QtaVenduta == 0 && Record.Omaggi == 0)
      {
        Record.QtaVenduta = 1;
      }
      // The later purchase slots never come from the row; the discount fields also cleared before
      // the row was read are set to zero once more, which leaves the result unchanged.
      Record.DataAcquisto2 = DateTime.MinValue;
      Record.QtaVenduta2 = 0;
      Record.UnitaVendita2 = "";
      Record.Costo1 = 0;
      Record.Prezzo2 = 0;
      Record.ScontoP12 = 0;
      Record.ScontoP22 = 0;
      Record.ScontoP32 = 0;
      Record.ScontoP42 = 0;
      Record.ScontoP52 = 0;
      Record.Omaggi2 = 0;
      Record.UvOma2 = "";
      Record.Costo2 = 0;
      Record.DataAcquisto3 = DateTime.MinValue;
      Record.Prezzo3 = 0;
      Record.ScontoP13 = 0;
      Record.ScontoP23 = 0;
      Record.ScontoP33 = 0;
      Record.ScontoP43 = 0;
      Record.ScontoP53 = 0;
      Record.Omaggi3 = 0;
      Record.UvOma3 = "";
      Record.Costo3 = 0;
      Record.DataAcquisto4 = DateTime.MinValue;
      Record.Prezzo4 = 0;
      Record.ScontoP14 = 0;
      Record.ScontoP24 = 0;
      Record.ScontoP34 = 0;
      Record.ScontoP44 = 0;
      Record.ScontoP54 = 0;
      Record.Omaggi4 = 0;
      Record.ScontoP6 = 0;
      Record.ScontoP7 = 0;
      Record.ScontoP62 = 0;
      Record.ScontoP72 = 0;
      Record.ScontoP63 = 0;
      Record.ScontoP73 = 0;
      Record.ScontoP64 = 0;
      Record.ScontoP74 = 0;
      Record.UvOma4 = "";
      Record.Costo4 = 0;
      Record.Costo1 = 0;
      Record.ScontoP6 = 0;
      Record.ScontoP7 = 0;
      Record.Maggiorazione = 0;
      Record.Maggiorazione2 = 0;
      Record.Maggiorazione3 = 0;
      Record.Maggiorazione4 = 0;
      // Maggiorazione is read only under Cartaria, and the other three surcharges stay 0.
      if (App.MyApplication.Cartaria)
      {
        Record.Maggiorazione = dtrow["Maggiorazione"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Maggiorazione"].ToString());
      }
      return Record;
    }

    /// <summary>
    /// Builds a document-line record for the customer passed in scliente. Which extra columns are
    /// read depends on the Prinorio, Lorbedor_Lek, Raltadex and Briravan flags.
    /// </summary>
    private static Righe_Documenti F_record_Row_RigheDocumenti(DataRow dtrow, string scliente)
    {
      Righe_Documenti Record = new Righe_Documenti();

      Record.ANNO = dtrow["ANNO"] == System.DBNull.Value ? "" : dtrow["ANNO"].ToString().Trim();
      Record.CLIENTE = scliente;
      Record.Codice_Articolo = dtrow["Codice_Articolo"] == System.DBNull.Value ? "" : dtrow["Codice_Articolo"].ToString().Trim();
      Record.Data_Documento = dtrow["Data_Documento"] == System.DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dtrow["Data_Documento"].ToString());
      Record.Descrizione_Articolo = dtrow["Descrizione_Articolo"] == System.DBNull.Value ? "" : dtrow["Descrizione_Articolo"].ToString().Trim();
      Record.NumeroDocumento = dtrow["NumeroDocumento"] == System.DBNull.Value ? "" : dtrow["NumeroDocumento"].ToString().Trim();
      // MESE is the document month padded to two digits, e.g. month 3 gives "03"; a DBNull date
      // became DateTime.MinValue, whose month is January, so it gives "01".
      Record.MESE = Record.Data_Documento.Month.ToString().PadLeft(2, '0');
      Record.IVA = dtrow["IVA"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["IVA"].ToString());
      Record.Imponibile = dtrow["Imponibile"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Imponibile"].ToString());
      Record.NumeroRiga = dtrow["NumeroRiga"] == System.DBNull.Value ? 0 : Convert.ToInt32(dtrow["NumeroRiga"].ToString());
      Record.Prezzo = dtrow["Prezzo"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Prezzo"].ToString());
      Record.QtaPeso = dtrow["QtaPeso"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["QtaPeso"].ToString());
      Record.Quantita = dtrow["Quantita"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Quantita"].ToString());
      // Quantity per carton defaults to 1 on DBNull, and its text must parse as an integer.
      Record.QxC = dtrow["QxC"] == System.DBNull.Value ? 1 : Convert.ToInt32(dtrow["QxC"].ToString());
      Record.scontoP1 = dtrow["scontoP1"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["scontoP1"].ToString());
      Record.scontoP2 = dtrow["scontoP2"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["scontoP2"].ToString());
      Record.Totale = dtrow["Totale"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Totale"].ToString());
      Record.UV = dtrow["UV"] == System.DBNull.Value ? "" : dtrow["UV"].ToString();
      Record.Listino = dtrow["Listino"] == System.DBNull.Value ? "" : dtrow["Listino"].ToString().Trim();
      Record.IDPRENOTAZIONE = "";
      Record.Qtaconsegnata = 0;
      Record.IDCANVASS = "";
      // The three branches are exclusive. Prinorio without Lorbedor_Lek reads the Omaggio column
      // as a numeric delivered quantity; Lorbedor_Lek reads booking, canvass and delivered
      // quantity; only the last branch keeps Omaggio as text. In the first two branches Omaggio is
      // not assigned here.
      if (App.MyApplication.Prinorio && !App.MyApplication.Lorbedor_Lek)
      {
        Record.Qtaconsegnata = dtrow["Omaggio"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Omaggio"].ToString());
      }
      else if (App.MyApplication.Lorbedor_Lek)
      {
        Record.IDPRENOTAZIONE = dtrow["IDPRENOTAZIONE"] == System.DBNull.Value ? "" : dtrow["IDPRENOTAZIONE"].ToString();
        Record.IDCANVASS = dtrow["IDCANVASS"] == System.DBNull.Value ? "" : dtrow["IDCANVASS"].ToString();
        Record.Qtaconsegnata = dtrow["Qtaconsegnata"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Qtaconsegnata"].ToString());
      }
      else
      {
        Record.Omaggio = dtrow["Omaggio"] == System.DBNull.Value ? "" : dtrow["Omaggio"].ToString();
      }
      // Under Raltadex a first discount of exactly 100 marks the line as a gift with "S",
      // overriding the value above; this threshold differs from the 98 used for purchase history.
      if (App.MyApplication.Raltadex)
      {
        if (Record.scontoP1 == 100)
        {
          Record.Omaggio = "S";
        }
      }
      // All seven discount-type flags start as "P" and keep that value unless Raltadex supplies
      // them from the row.
      Record.Flagsco1 = "P";
      Record.Flagsco2 = "P";
      Record.Flagsco3 = "P";
      Record.Flagsco4 = "P";
      Record.Flagsco5 = "P";
      Record.Flagsco6 = "P";
      Record.Flagsco7 = "P";
      if (App.MyApplication.Raltadex)
      {
        // Any exception, such as a missing column, is swallowed. Flags read before the failing one
        // keep their row values and the rest stay "P"; for example, a failure on FlagSco3 leaves
        // flags 1 and 2 from the row and flags 3 to 7 as "P".
        try
        {
          Record.Flagsco1 = dtrow["FlagSco1"] == System.DBNull.Value ? "P" : dtrow["FlagSco1"].ToString();
          Record.Flagsco2 = dtrow["FlagSco2"] == System.DBNull.Value ? "P" : dtrow["FlagSco2"].ToString();
          Record.Flagsco3 = dtrow["FlagSco3"] == System.DBNull.Value ? "P" : dtrow["FlagSco3"].ToString();
          Record.Flagsco4 = dtrow["FlagSco4"] == System.DBNull.Value ? "P" : dtrow["FlagSco4"].ToString();
          Record.Flagsco5 = dtrow["FlagSco5"] == System.DBNull.Value ? "P" : dtrow["FlagSco5"].ToString();
          Record.Flagsco6 = dtrow["FlagSco6"] == System.DBNull.Value ? "P" : dtrow["FlagSco6"].ToString();
          Record.Flagsco7 = dtrow["FlagSco7"] == System.DBNull.Value ? "P" : dtrow["FlagSco7"].ToString();
        }
        catch { }
      }
      // Under Briravan the piece weight defaults to 1 on DBNull, which leaves the quantity
      // untouched.
      if (App.MyApplication.Briravan)
      {
        Record.PesoPezzo = dtrow["PesoPezzo"] == System.DBNull.Value ? 1 : Convert.ToDouble(dtrow["PesoPezzo"].ToString());
        // Lines sold in "KG" with a piece weight above 1 are converted to whole pieces and
        // truncated, never rounded, with a floor of 1. For example, 7.5 kg at weight 2 gives 3,
        // and 0.8 kg at weight 2 gives 0.4, then 0, then 1.
        if (Record.UV == "KG" && Record.PesoPezzo > 1)
        {
          Record.Quantita = (double)decimal.Truncate((decimal)Record.Quantita / (decimal)Record.PesoPezzo);
          if (Record.Quantita < 1)
          {
            Record.Quantita = 1;
          }
        }
      }
      return Record;
    }

    /// <summary>
    /// Builds a price-list header record. A DBNull validity range becomes 100 days before and after
    /// today, so such a header counts as open around today.
    /// </summary>
    private static SIAPRETES F_record_Row_LanlenorPretes(DataRow dtrow)
    {
      SIAPRETES Record = new SIAPRETES();

      Record.Al = dtrow["AL"] == System.DBNull.Value ? DateTime.Today.AddDays(100) : Convert.ToDateTime(dtrow["AL"].ToString());
      Record.DAL = dtrow["Dal"] == System.DBNull.Value ? DateTime.Today.AddDays(-100) : Convert.ToDateTime(dtrow["Dal"].ToString());
      Record.ID = dtrow["ID"] == System.DBNull.Value ? "" : dtrow["ID"].ToString().Trim();
      Record.CLIENTE = dtrow["CLIENTE"] == System.DBNull.Value ? "" : dtrow["CLIENTE"].ToString().Trim();
      Record.DESCRIZIONE = dtrow["DESCRIZIONE"] == System.DBNull.Value ? "" : dtrow["DESCRIZIONE"].ToString().Trim();
      // Any failure reading or parsing Datamin_consegna, including a missing column, gives the
      // same default as DBNull: tomorrow.
      try
      {
        Record.Datamin_consegna = dtrow["Datamin_consegna"] == System.DBNull.Value ? DateTime.Today.AddDays(1) : Convert.ToDateTime(dtrow["Datamin_consegna"].ToString());
      }
      catch
      {
        Record.Datamin_consegna = DateTime.Today.AddDays(1);
      }
      return Record;
    }

    /// <summary>
    /// Builds a budget record from three columns. Everything else is fixed: gift enabling "N",
    /// discount enabling "S", both categories "01", and year and two-digit month taken from today
    /// rather than from the row.
    /// </summary>
    private static SIABORS F_record_Row_LanlenorBors(DataRow dtrow)
    {
      SIABORS Record = new SIABORS();

      Record.ABILITA_OMA = "N";
      Record.ABILITA_SC = "S";
      Record.ANNO = DateTime.Today.Year.ToString();
      Record.CATCLIENTE = "01";
      Record.CATPRODOTTO = "01";
      // The booked bank balance becomes CONSFATTURATO and the bank balance becomes FATTURATO; the
      // budget and gift amounts stay 0.
      Record.CONSFATTURATO = dtrow["Saldobancaprenot"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Saldobancaprenot"].ToString());
      Record.BUDGETFATTURATO = 0;
      Record.CONSOMAGGI = 0;
      Record.FATTURATO = dtrow["Saldobanca"] == System.DBNull.Value ? 0 : Convert.ToDouble(dtrow["Saldobanca"].ToString());
      Record.MESE = DateTime.Today.Month.ToString().PadLeft(2, '0');
      Record.OMAGGI = 0;
      // AGENTE is not trimmed here, unlike the agent code in the customer-registry builder.
      Record.AGENTE = dtrow["AGENTE"] == System.DBNull.Value ? "" : dtrow["AGENTE"].ToString();

      return Record;
    }

    #endregion

  }
}
