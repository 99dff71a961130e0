/*
 * Holds one order being entered on the device: the customer, a working "TEMP" header and row list
 * that the screens edit, and live and history ("_Sto") copies of header and rows. The constructor
 * loads the customer, fills the working header with defaults and a delivery date chosen from the
 * customer's routes, and then, depending on the type code, fills header and rows from history,
 * from the saved cart or from a live order. It then copies the row quantities onto the app-wide
 * product list, saves the working copy and loads the canvass and promo lists. The field-by-field
 * copy methods move header and rows between the working, live and history types. The
 * article-to-row builders create rows and get the line totals from App.MyApplication.f_tot_riga.
 * Calcola_Totali_Ordine_PerImp rebuilds up to five per-rate VAT slots on a working header from the
 * app-wide current order's rows.
 */
using FieldCustomer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;


namespace FieldCustomer.General
{
    /// <summary>
    /// Each instance is built for one order session by the constructor below; Dispose disposes the
    /// customer and clears the header and row references it holds.
    /// </summary>
    public class Cl_Order : IDisposable
    {
        #region Ordini
        /// <summary>
        /// Created and loaded by the constructor. Its MyCustomerDestination supplies the header
        /// defaults and the Cliente_Prenotazione of every row built by f_ReadFromART and
        /// f_ReadTEMPFromART, so those builders need it loaded first.
        /// </summary>
        public Cl_Customer MyCustomer { get; set; }
        public int Tipo_Ricerca_Prodotti { get; set; }
        public TableArticoli  Current_art { get; set; }

        /// <summary>
        /// Filled at the end of the constructor from MyCustomer and the working header as they
        /// stand then; a later change to the header does not refresh this list by itself.
        /// </summary>
        public List<QUERY_RICERCA_PRODOTTI> myList_Prodotti_Canvass { get; set; }
       
      
        /// <summary>
        /// Loaded by the constructor through Query_Ricerca_Articoli_PROMO_TELDAZA, from the same
        /// customer and working header as the canvass lists.
        /// </summary>
        public List<PROMO_LISTA_ARTICOLI> myList_Promo_Algida { get; set; }
      
        /// <summary>
        /// Loaded by the constructor through Query_Ricerca_Articoli_PROMO_QUANTITA, after the
        /// header and rows have been saved.
        /// </summary>
        public List<SIALISQUANTITA> myList_Promo_Quantita { get; set; }
        /// <summary>
        /// Canvass list counterpart of myList_Prodotti_Canvass, loaded by
        /// Query_Ricerca_Articoli_Canvass_Omaggio in the constructor.
        /// </summary>
        public List<QUERY_RICERCA_PRODOTTI> myList_Prodotti_OmaCanvass { get; set; }
       

        /// <summary>
        /// Live header; the constructor creates it empty. f_ReadFromTMP copies a working header
        /// into an instance of this type.
        /// </summary>
        public Testata_Ordine MyHeaderOrder { get; set; }
        /// <summary>
        /// History header; f_ReadFromTMP_ToSto copies a working header into this type and
        /// f_ReadFromStoTes copies it back.
        /// </summary>
        public Testata_Ordine_Sto MyHeaderOrderSto { get; set; }
        /// <summary>
        /// Live rows; f_ReadFromTEMPRig fills a live row from a working row, and Dispose clears
        /// this list before dropping it.
        /// </summary>
        public List<Righe_Ordini> MyDetailOrder { get; set; }
        /// <summary>
        /// History rows, the target of f_ReadFromTEMPRigSto; Dispose clears and drops this list.
        /// </summary>
        public List<Righe_Ordini_Sto> MyDetailOrderSto { get; set; }

        /// <summary>
        /// Working header that all setup in the constructor writes to and that is saved with
        /// Update_Testata_OrdineTemp; Refresh_Row_temp reads its NumeroOrdine, so it must be set
        /// before rows are refreshed.
        /// </summary>
        public TEMP_Testata_Ordine MyHeaderOrderTemp { get; set; }
        public bool Closing { get; set; }
        /// <summary>
        /// Working rows. Refresh_Row_temp adds and removes lines here, Azzera_Ordine empties them,
        /// and the constructor fills them from history, cart or live rows before saving them with
        /// UpdateAllRowTemp.
        /// </summary>
        public List<TEMP_Righe_Ordini> MyDetailOrderTemp { get; set; }
        /// <summary>
        /// Set by the constructor only when both Lorbedor_Lek and Serra are on; otherwise it stays
        /// false.
        /// </summary>
        public bool Fuori_Assortimento { get; set; }
        /// <summary>
        /// True only when the constructor loaded a live order with type code 32.
        /// </summary>
        public bool Revisione { get; set; }
        /// <summary>
        /// True only when the constructor loaded a history order with type code 30 and a positive
        /// order number.
        /// </summary>
        public bool Storico { get; set; }

        public List<SCONTIQUANTITA_ORDINE>   myList_Scontiqta_Ordine;

        /// <summary>
        /// Route rows for the destination customer. The constructor loads them before it calls
        /// F_Giro_Default, which reads Count at once and so needs this list to be assigned.
        /// </summary>
        public List<TableItem_Giri> myCollection_Giri;
        /// <summary>
        /// Loaded by the constructor with Recupera_Elenco_Tabelle for the "TPO" table code.
        /// </summary>
        public List<TABELLE> myCollection_Tipi_Ordine;

        public List<TableItem_Tabellevarie> myCollection_Causali_Visite;
        public List<TableItem_Tabellevarie> myCollection_Tipi_Clienti;

        /// <summary>
        /// Loaded by the constructor with Recupera_Elenco_Tabelle for the "PAG" table code.
        /// </summary>
        public List<TABELLE> myCollection_Pagamenti;
        /// <summary>
        /// Loaded by the constructor with Recupera_Elenco_Prenotazioni, which takes no customer
        /// argument.
        /// </summary>
        public List<SIAPRETES> myCollection_Prenotazioni;

        /// <summary>
        /// Adds one row amount into VAT slot i of the header and recomputes that slot's tax from
        /// the new running taxable total. The code, the description and the rate all come from the
        /// caller. Slot numbers outside 1 to 5 match no case, so the amount is not recorded
        /// anywhere.
        /// </summary>
        private static void f_insert_iva(TEMP_Testata_Ordine mytes, string siva, double val, int i, decimal perc_iva, string des_iva)
        {
           // The five cases are identical apart from which numbered set of CIVA, IVAIMPONIBILE,
           // IVAIMPOSTA and IVADESCRI fields they write.
           switch (i)
            {
                case 1:
                mytes.CIVA1 = siva;
                mytes.IVAIMPONIBILE1 = mytes.IVAIMPONIBILE1 + val;
                    // The tax is recomputed on the running taxable total, not added per row, so
                    // rounding happens once per slot. Example: rows of 100 and 50 at 22 give a
                    // taxable total of 150 and a tax of 22 * 150 / 100 = 33.000, rounded to 3
                    // decimals in decimal before converting back to double.
                    mytes.IVAIMPOSTA1 = (double)Decimal.Round((((perc_iva * (decimal)(mytes.IVAIMPONIBILE1)) / 100)), 3);
                  mytes.IVADESCRI1 = des_iva; 
                break;
            case 2:
                mytes.CIVA2 = siva;
                mytes.IVAIMPONIBILE2 = mytes.IVAIMPONIBILE2 + val;
                    mytes.IVAIMPOSTA2 = (double)Decimal.Round((((perc_iva * (decimal)(mytes.IVAIMPONIBILE2)) / 100)), 3);
                  mytes.IVADESCRI2 = des_iva; 
                break;
            case 3:
                mytes.CIVA3 = siva;
                mytes.IVAIMPONIBILE3 = mytes.IVAIMPONIBILE3 + val;
                    mytes.IVAIMPOSTA3 = (double)Decimal.Round((((perc_iva * (decimal)(mytes.IVAIMPONIBILE3)) / 100)), 3);
                    mytes.IVADESCRI3 = des_iva; 
                break;
            case 4:
                mytes.CIVA4 = siva;
                mytes.IVAIMPONIBILE4 = mytes.IVAIMPONIBILE4 + val;
                    mytes.IVAIMPOSTA4 = (double)Decimal.Round((((perc_iva * (decimal)(mytes.IVAIMPONIBILE4)) / 100)), 3);
                    mytes.IVADESCRI4 =   des_iva;
                break;
            case 5:
                mytes.CIVA5 = siva;
                mytes.IVAIMPONIBILE5 = mytes.IVAIMPONIBILE5 + val;
                    mytes.IVAIMPOSTA5 = (double)Decimal.Round((((perc_iva * (decimal)(mytes.IVAIMPONIBILE5)) / 100)), 3);
                    mytes.IVADESCRI5 = des_iva; 
                break;
                

            }

        }
        /// <summary>
        /// Rebuilds the five VAT slots of mytes from scratch by summing Totale_Riga per distinct
        /// IVA value. It reads the rows of App.MyApplication.MyOrder.MyDetailOrderTemp, not the
        /// rows of this instance, so it only matches mytes when that is the app's current order.
        /// </summary>
        public void Calcola_Totali_Ordine_PerImp(TEMP_Testata_Ordine mytes)
        {
            
           // All slots are cleared first. Without this, the running sums in f_insert_iva would add
           // on top of the totals from a previous call.
           mytes.IVAIMPONIBILE1 = 0;
            mytes.IVAIMPONIBILE2 = 0;
            mytes.IVAIMPONIBILE3 = 0;
            mytes.IVAIMPONIBILE4 = 0;
            mytes.IVAIMPONIBILE5 = 0;

            mytes.CIVA1 = "";
            mytes.CIVA2 = "";
            mytes.CIVA3 = "";
            mytes.CIVA4 = "";
            mytes.CIVA5 = "";

            mytes.IVAIMPOSTA1 = 0;
            mytes.IVADESCRI1 = "";
            mytes.IVAIMPOSTA2 = 0;
            mytes.IVADESCRI2 = "";
            mytes.IVAIMPOSTA3 = 0;
            mytes.IVADESCRI3 = "";
            mytes.IVAIMPOSTA4 = 0;
            mytes.IVADESCRI4 = "";
            mytes.IVAIMPOSTA5 = 0;
            mytes.IVADESCRI5 = "";

            // i is the next free slot. It only advances when a row brings a rate not yet placed in
            // a slot, so slots fill in the order the rates first appear.
            int i = 1;
            foreach(TEMP_Righe_Ordini r in App.MyApplication.MyOrder.MyDetailOrderTemp)
            {
                // The rate is turned into a string because slots are matched on the string stored
                // in CIVA1 to CIVA5.
                string siva = r.IVA.ToString();
                // Example with rows at rates 22, 10, 22: "22" matches no slot, takes slot 1 and i
                // becomes 2; "10" takes slot 2 and i becomes 3; the second "22" matches CIVA1 and
                // reuses slot 1. A sixth distinct rate would get slot 6, which f_insert_iva
                // ignores.
                int slot = siva == mytes.CIVA1 ? 1 : siva == mytes.CIVA2 ? 2 : siva == mytes.CIVA3 ? 3 : siva == mytes.CIVA4 ? 4 : siva == mytes.CIVA5 ? 5 : i++;
                // The rate string is passed both as the slot code and as its description, so
                // IVADESCRIn holds the same text as CIVAn.
                f_insert_iva(mytes, siva, r.Totale_Riga , slot, (decimal)r.IVA, siva );
            }
        }
        /// <summary>
        /// Copies a history header into a working header field by field. Fields not listed, such as
        /// zona and Trasporto, keep whatever the working header already held, which in the
        /// constructor is the values just computed there.
        /// </summary>
        private void f_ReadFromStoTes(TEMP_Testata_Ordine newtesord , Testata_Ordine_Sto mytesord)
        {
            newtesord.Abbuono = mytesord.Abbuono;
            newtesord.BankTransID = mytesord.BankTransID;
            newtesord.Cap = mytesord.Cap;
            newtesord.Cap_Destinazione = mytesord.Cap_Destinazione;
            newtesord.CIVA1 = mytesord.CIVA1;
            newtesord.CIVA2 = mytesord.CIVA2;
            newtesord.CIVA3 = mytesord.CIVA3;
            newtesord.CIVA4 = mytesord.CIVA4;
            newtesord.CIVA5 = mytesord.CIVA5;
            newtesord.CodicePrenotazione = mytesord.CodicePrenotazione;
            newtesord.Codice_Agente = mytesord.Codice_Agente;
            newtesord.Codice_Cliente = mytesord.Codice_Cliente;
            newtesord.Codice_Destinazione = mytesord.Codice_Destinazione;
            newtesord.Codice_Pagamento = mytesord.Codice_Pagamento;
            newtesord.Codice_Terminale = mytesord.Codice_Terminale;
            newtesord.coord_x = mytesord.coord_x;
            newtesord.coord_y = mytesord.coord_y;
            newtesord.Data_Ordine = mytesord.Data_Ordine;
            newtesord.Data_Consegna = mytesord.Data_Consegna;
            newtesord.Data_Registrazione = mytesord.Data_Registrazione;
            newtesord.Data_Ordine = mytesord.Data_Ordine;
            newtesord.DaTrasmettere = mytesord.DaTrasmettere;
            newtesord.DescrizionePrenotazione = mytesord.DescrizionePrenotazione;
            newtesord.Differito = mytesord.Differito;
            newtesord.Indirizzo = mytesord.Indirizzo;
            newtesord.Indirizzo_Destinazione = mytesord.Indirizzo_Destinazione;
            newtesord.Ispettore = mytesord.Ispettore;
            newtesord.IVA = mytesord.IVA;
            newtesord.IVADESCRI1 = mytesord.IVADESCRI1;
            newtesord.IVADESCRI2 = mytesord.IVADESCRI2;
            newtesord.IVADESCRI3 = mytesord.IVADESCRI3;
            newtesord.IVADESCRI4 = mytesord.IVADESCRI4;
            newtesord.IVADESCRI5 = mytesord.IVADESCRI5;
            newtesord.IVAIMPONIBILE1 = mytesord.IVAIMPONIBILE1;
            newtesord.IVAIMPONIBILE2 = mytesord.IVAIMPONIBILE2;
            newtesord.IVAIMPONIBILE3 = mytesord.IVAIMPONIBILE3;
            newtesord.IVAIMPONIBILE4 = mytesord.IVAIMPONIBILE4;
            newtesord.IVAIMPONIBILE5 = mytesord.IVAIMPONIBILE5;
            newtesord.IVAIMPOSTA1 = mytesord.IVAIMPOSTA1;
            newtesord.IVAIMPOSTA2 = mytesord.IVAIMPOSTA2;
            newtesord.IVAIMPOSTA3 = mytesord.IVAIMPOSTA3;
            newtesord.IVAIMPOSTA4 = mytesord.IVAIMPOSTA4;
            newtesord.IVAIMPOSTA5 = mytesord.IVAIMPOSTA5;
            newtesord.KIT_CAP = mytesord.KIT_CAP;
            newtesord.KIT_CELLULARE1 = mytesord.KIT_CELLULARE1;
            newtesord.KIT_CELLULARE2 = mytesord.KIT_CELLULARE2;
            newtesord.KIT_CHIUSURA = mytesord.KIT_CHIUSURA;
            newtesord.KIT_CITTA = mytesord.KIT_CITTA;
            newtesord.KIT_EMAIL = mytesord.KIT_EMAIL;
            newtesord.KIT_INDIRIZZO = mytesord.KIT_INDIRIZZO;
            newtesord.KIT_INSEGNA = mytesord.KIT_INSEGNA;
            newtesord.KIT_MARCHI = mytesord.KIT_MARCHI;
            newtesord.KIT_NCIVICO = mytesord.KIT_NCIVICO;
            newtesord.KIT_NOTA = mytesord.KIT_NOTA;
            newtesord.KIT_ORARI = mytesord.KIT_ORARI;
            newtesord.KIT_PROPRIETARIO = mytesord.KIT_PROPRIETARIO;
            newtesord.KIT_QTA = mytesord.KIT_QTA;
            newtesord.KIT_RAGIONESOCIALE = mytesord.KIT_RAGIONESOCIALE;
            newtesord.KIT_TELEFONO = mytesord.KIT_TELEFONO;
            newtesord.KIT_TOTALE = mytesord.KIT_TOTALE;
            newtesord.Localita = mytesord.Localita;
            newtesord.Localita_Destinazione = mytesord.Localita_Destinazione;
            newtesord.miazonacons = mytesord.miazonacons;
            newtesord.mionumcons = mytesord.mionumcons;
            newtesord.Nome_Cliente1 = mytesord.Nome_Cliente1;
            newtesord.Nome_Destinazione = mytesord.Nome_Destinazione;
            newtesord.Nota = mytesord.Nota;
            newtesord.NOTA_CONSEGNATARIO2 = mytesord.NOTA_CONSEGNATARIO2;
            newtesord.NOTA_CONTABILITA = mytesord.NOTA_CONTABILITA;
            newtesord.NOTA_FATTURA = mytesord.NOTA_FATTURA;
            newtesord.NOTA_MAGAZZINO = mytesord.NOTA_MAGAZZINO;
            newtesord.Nota_Ordine_Padre = mytesord.Nota_Ordine_Padre;
            newtesord.Nota_Ordine_Trasportatore = mytesord.Nota_Ordine_Trasportatore;
            newtesord.NOTA_RITIRO = mytesord.NOTA_RITIRO;
            newtesord.NUMERODOCUMENTO = mytesord.NUMERODOCUMENTO;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.Numero_Consegna = mytesord.Numero_Consegna;
            newtesord.Provincia = mytesord.Provincia;
            newtesord.Prov_Destinazione = mytesord.Prov_Destinazione;
            newtesord.scontobors = mytesord.scontobors;
            newtesord.scontocassa = mytesord.scontocassa;
            newtesord.Stato = mytesord.Stato;
            newtesord.Tiponota = mytesord.Tiponota;
            newtesord.tipoordine = mytesord.tipoordine;
            newtesord.Tipo_Documento = mytesord.Tipo_Documento;
            newtesord.Tipo_FuoriFido = mytesord.Tipo_FuoriFido;
            newtesord.Trasmetti = mytesord.Trasmetti;
            newtesord.Vettore = mytesord.Vettore;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Bloccato = mytesord.Bloccato;
        }

        /// <summary>
        /// Copies a live header into a working header for type 32 in the constructor. Like the
        /// history version, it leaves zona and Trasporto of the working header untouched.
        /// </summary>
        private void f_ReadFromTes(TEMP_Testata_Ordine newtesord, Testata_Ordine mytesord)
        {
            newtesord.Abbuono = mytesord.Abbuono;
            newtesord.BankTransID = mytesord.BankTransID;
            newtesord.Cap = mytesord.Cap;
            newtesord.Cap_Destinazione = mytesord.Cap_Destinazione;
            newtesord.CIVA1 = mytesord.CIVA1;
            newtesord.CIVA2 = mytesord.CIVA2;
            newtesord.CIVA3 = mytesord.CIVA3;
            newtesord.CIVA4 = mytesord.CIVA4;
            newtesord.CIVA5 = mytesord.CIVA5;
            newtesord.CodicePrenotazione = mytesord.CodicePrenotazione;
            newtesord.Codice_Agente = mytesord.Codice_Agente;
            newtesord.Codice_Cliente = mytesord.Codice_Cliente;
            newtesord.Codice_Destinazione = mytesord.Codice_Destinazione;
            newtesord.Codice_Pagamento = mytesord.Codice_Pagamento;
            newtesord.Codice_Terminale = mytesord.Codice_Terminale;
            newtesord.coord_x = mytesord.coord_x;
            newtesord.coord_y = mytesord.coord_y;
           
            newtesord.Data_Consegna = mytesord.Data_Consegna;
                newtesord.Data_Registrazione = mytesord.Data_Registrazione;
            newtesord.Data_Ordine = mytesord.Data_Ordine;
            newtesord.DaTrasmettere = mytesord.DaTrasmettere;
            newtesord.DescrizionePrenotazione = mytesord.DescrizionePrenotazione;
            newtesord.Differito = mytesord.Differito;
            newtesord.Indirizzo = mytesord.Indirizzo;
            newtesord.Indirizzo_Destinazione = mytesord.Indirizzo_Destinazione;
            newtesord.Ispettore = mytesord.Ispettore;
            newtesord.IVA = mytesord.IVA;
            newtesord.IVADESCRI1 = mytesord.IVADESCRI1;
            newtesord.IVADESCRI2 = mytesord.IVADESCRI2;
            newtesord.IVADESCRI3 = mytesord.IVADESCRI3;
            newtesord.IVADESCRI4 = mytesord.IVADESCRI4;
            newtesord.IVADESCRI5 = mytesord.IVADESCRI5;
            newtesord.IVAIMPONIBILE1 = mytesord.IVAIMPONIBILE1;
            newtesord.IVAIMPONIBILE2 = mytesord.IVAIMPONIBILE2;
            newtesord.IVAIMPONIBILE3 = mytesord.IVAIMPONIBILE3;
            newtesord.IVAIMPONIBILE4 = mytesord.IVAIMPONIBILE4;
            newtesord.IVAIMPONIBILE5 = mytesord.IVAIMPONIBILE5;
            newtesord.IVAIMPOSTA1 = mytesord.IVAIMPOSTA1;
            newtesord.IVAIMPOSTA2 = mytesord.IVAIMPOSTA2;
            newtesord.IVAIMPOSTA3 = mytesord.IVAIMPOSTA3;
            newtesord.IVAIMPOSTA4 = mytesord.IVAIMPOSTA4;
            newtesord.IVAIMPOSTA5 = mytesord.IVAIMPOSTA5;
            newtesord.KIT_CAP = mytesord.KIT_CAP;
            newtesord.KIT_CELLULARE1 = mytesord.KIT_CELLULARE1;
            newtesord.KIT_CELLULARE2 = mytesord.KIT_CELLULARE2;
            newtesord.KIT_CHIUSURA = mytesord.KIT_CHIUSURA;
            newtesord.KIT_CITTA = mytesord.KIT_CITTA;
            newtesord.KIT_EMAIL = mytesord.KIT_EMAIL;
            newtesord.KIT_INDIRIZZO = mytesord.KIT_INDIRIZZO;
            newtesord.KIT_INSEGNA = mytesord.KIT_INSEGNA;
            newtesord.KIT_MARCHI = mytesord.KIT_MARCHI;
            newtesord.KIT_NCIVICO = mytesord.KIT_NCIVICO;
            newtesord.KIT_NOTA = mytesord.KIT_NOTA;
            newtesord.KIT_ORARI = mytesord.KIT_ORARI;
            newtesord.KIT_PROPRIETARIO = mytesord.KIT_PROPRIETARIO;
            newtesord.KIT_QTA = mytesord.KIT_QTA;
            newtesord.KIT_RAGIONESOCIALE = mytesord.KIT_RAGIONESOCIALE;
            newtesord.KIT_TELEFONO = mytesord.KIT_TELEFONO;
            newtesord.KIT_TOTALE = mytesord.KIT_TOTALE;
            newtesord.Localita = mytesord.Localita;
            newtesord.Localita_Destinazione = mytesord.Localita_Destinazione;
            newtesord.miazonacons = mytesord.miazonacons;
            newtesord.mionumcons = mytesord.mionumcons;
            newtesord.Nome_Cliente1 = mytesord.Nome_Cliente1;
            newtesord.Nome_Destinazione = mytesord.Nome_Destinazione;
            newtesord.Nota = mytesord.Nota;
            newtesord.NOTA_CONSEGNATARIO2 = mytesord.NOTA_CONSEGNATARIO2;
            newtesord.NOTA_CONTABILITA = mytesord.NOTA_CONTABILITA;
            newtesord.NOTA_FATTURA = mytesord.NOTA_FATTURA;
            newtesord.NOTA_MAGAZZINO = mytesord.NOTA_MAGAZZINO;
            newtesord.Nota_Ordine_Padre = mytesord.Nota_Ordine_Padre;
            newtesord.Nota_Ordine_Trasportatore = mytesord.Nota_Ordine_Trasportatore;
            newtesord.NOTA_RITIRO = mytesord.NOTA_RITIRO;
            newtesord.NUMERODOCUMENTO = mytesord.NUMERODOCUMENTO;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.Numero_Consegna = mytesord.Numero_Consegna;
            newtesord.Provincia = mytesord.Provincia;
            newtesord.Prov_Destinazione = mytesord.Prov_Destinazione;
            newtesord.scontobors = mytesord.scontobors;
            newtesord.scontocassa = mytesord.scontocassa;
            newtesord.Stato = mytesord.Stato;
            newtesord.Tiponota = mytesord.Tiponota;
            newtesord.tipoordine = mytesord.tipoordine;
            newtesord.Tipo_Documento = mytesord.Tipo_Documento;
            newtesord.Tipo_FuoriFido = mytesord.Tipo_FuoriFido;
            newtesord.Trasmetti = mytesord.Trasmetti;
            newtesord.Vettore = mytesord.Vettore;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Bloccato = mytesord.Bloccato;
        }
        /// <summary>
        /// Copies a working header into a live header, the reverse of f_ReadFromTes; the same
        /// fields are copied, so zona and Trasporto are not carried into the live header here.
        /// </summary>
        public void f_ReadFromTMP(Testata_Ordine newtesord, TEMP_Testata_Ordine mytesord)
        {

            newtesord.Abbuono = mytesord.Abbuono;
            newtesord.BankTransID = mytesord.BankTransID;
            newtesord.Cap = mytesord.Cap;
            newtesord.Cap_Destinazione = mytesord.Cap_Destinazione;
            newtesord.CIVA1 = mytesord.CIVA1;
            newtesord.CIVA2 = mytesord.CIVA2;
            newtesord.CIVA3 = mytesord.CIVA3;
            newtesord.CIVA4 = mytesord.CIVA4;
            newtesord.CIVA5 = mytesord.CIVA5;
            newtesord.CodicePrenotazione = mytesord.CodicePrenotazione;
            newtesord.Codice_Agente = mytesord.Codice_Agente;
            newtesord.Codice_Cliente = mytesord.Codice_Cliente;
            newtesord.Codice_Destinazione = mytesord.Codice_Destinazione;
            newtesord.Codice_Pagamento = mytesord.Codice_Pagamento;
            newtesord.Codice_Terminale = mytesord.Codice_Terminale;
            newtesord.coord_x = mytesord.coord_x;
            newtesord.coord_y = mytesord.coord_y;
            newtesord.Data_Ordine = mytesord.Data_Ordine;
            newtesord.Data_Consegna = mytesord.Data_Consegna;
            newtesord.Data_Registrazione = mytesord.Data_Registrazione;
            newtesord.DaTrasmettere = mytesord.DaTrasmettere;
            newtesord.DescrizionePrenotazione = mytesord.DescrizionePrenotazione;
            newtesord.Differito = mytesord.Differito;
            newtesord.Indirizzo = mytesord.Indirizzo;
            newtesord.Indirizzo_Destinazione = mytesord.Indirizzo_Destinazione;
            newtesord.Ispettore = mytesord.Ispettore;
            newtesord.IVA = mytesord.IVA;
            newtesord.IVADESCRI1 = mytesord.IVADESCRI1;
            newtesord.IVADESCRI2 = mytesord.IVADESCRI2;
            newtesord.IVADESCRI3 = mytesord.IVADESCRI3;
            newtesord.IVADESCRI4 = mytesord.IVADESCRI4;
            newtesord.IVADESCRI5 = mytesord.IVADESCRI5;
            newtesord.IVAIMPONIBILE1 = mytesord.IVAIMPONIBILE1;
            newtesord.IVAIMPONIBILE2 = mytesord.IVAIMPONIBILE2;
            newtesord.IVAIMPONIBILE3 = mytesord.IVAIMPONIBILE3;
            newtesord.IVAIMPONIBILE4 = mytesord.IVAIMPONIBILE4;
            newtesord.IVAIMPONIBILE5 = mytesord.IVAIMPONIBILE5;
            newtesord.IVAIMPOSTA1 = mytesord.IVAIMPOSTA1;
            newtesord.IVAIMPOSTA2 = mytesord.IVAIMPOSTA2;
            newtesord.IVAIMPOSTA3 = mytesord.IVAIMPOSTA3;
            newtesord.IVAIMPOSTA4 = mytesord.IVAIMPOSTA4;
            newtesord.IVAIMPOSTA5 = mytesord.IVAIMPOSTA5;
            newtesord.KIT_CAP = mytesord.KIT_CAP;
            newtesord.KIT_CELLULARE1 = mytesord.KIT_CELLULARE1;
            newtesord.KIT_CELLULARE2 = mytesord.KIT_CELLULARE2;
            newtesord.KIT_CHIUSURA = mytesord.KIT_CHIUSURA;
            newtesord.KIT_CITTA = mytesord.KIT_CITTA;
            newtesord.KIT_EMAIL = mytesord.KIT_EMAIL;
            newtesord.KIT_INDIRIZZO = mytesord.KIT_INDIRIZZO;
            newtesord.KIT_INSEGNA = mytesord.KIT_INSEGNA;
            newtesord.KIT_MARCHI = mytesord.KIT_MARCHI;
            newtesord.KIT_NCIVICO = mytesord.KIT_NCIVICO;
            newtesord.KIT_NOTA = mytesord.KIT_NOTA;
            newtesord.KIT_ORARI = mytesord.KIT_ORARI;
            newtesord.KIT_PROPRIETARIO = mytesord.KIT_PROPRIETARIO;
            newtesord.KIT_QTA = mytesord.KIT_QTA;
            newtesord.KIT_RAGIONESOCIALE = mytesord.KIT_RAGIONESOCIALE;
            newtesord.KIT_TELEFONO = mytesord.KIT_TELEFONO;
            newtesord.KIT_TOTALE = mytesord.KIT_TOTALE;
            newtesord.Localita = mytesord.Localita;
            newtesord.Localita_Destinazione = mytesord.Localita_Destinazione;
            newtesord.miazonacons = mytesord.miazonacons;
            newtesord.mionumcons = mytesord.mionumcons;
            newtesord.Nome_Cliente1 = mytesord.Nome_Cliente1;
            newtesord.Nome_Destinazione = mytesord.Nome_Destinazione;
            newtesord.Nota = mytesord.Nota;
            newtesord.NOTA_CONSEGNATARIO2 = mytesord.NOTA_CONSEGNATARIO2;
            newtesord.NOTA_CONTABILITA = mytesord.NOTA_CONTABILITA;
            newtesord.NOTA_FATTURA = mytesord.NOTA_FATTURA;
            newtesord.NOTA_MAGAZZINO = mytesord.NOTA_MAGAZZINO;
            newtesord.Nota_Ordine_Padre = mytesord.Nota_Ordine_Padre;
            newtesord.Nota_Ordine_Trasportatore = mytesord.Nota_Ordine_Trasportatore;
            newtesord.NOTA_RITIRO = mytesord.NOTA_RITIRO;
            newtesord.NUMERODOCUMENTO = mytesord.NUMERODOCUMENTO;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.Numero_Consegna = mytesord.Numero_Consegna;
            newtesord.Provincia = mytesord.Provincia;
            newtesord.Prov_Destinazione = mytesord.Prov_Destinazione;
            newtesord.scontobors = mytesord.scontobors;
            newtesord.scontocassa = mytesord.scontocassa;
            newtesord.Stato = mytesord.Stato;
            newtesord.Tiponota = mytesord.Tiponota;
            newtesord.tipoordine = mytesord.tipoordine;
            newtesord.Tipo_Documento = mytesord.Tipo_Documento;
            newtesord.Tipo_FuoriFido = mytesord.Tipo_FuoriFido;
            newtesord.Trasmetti = mytesord.Trasmetti;
            newtesord.Vettore = mytesord.Vettore;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Bloccato = mytesord.Bloccato;
        }
        /// <summary>
        /// Copies a working header into a history header, with the same field set as f_ReadFromTMP.
        /// </summary>
        public void f_ReadFromTMP_ToSto(Testata_Ordine_Sto newtesord, TEMP_Testata_Ordine mytesord)
        {

            newtesord.Abbuono = mytesord.Abbuono;
            newtesord.BankTransID = mytesord.BankTransID;
            newtesord.Cap = mytesord.Cap;
            newtesord.Cap_Destinazione = mytesord.Cap_Destinazione;
            newtesord.CIVA1 = mytesord.CIVA1;
            newtesord.CIVA2 = mytesord.CIVA2;
            newtesord.CIVA3 = mytesord.CIVA3;
            newtesord.CIVA4 = mytesord.CIVA4;
            newtesord.CIVA5 = mytesord.CIVA5;
            newtesord.CodicePrenotazione = mytesord.CodicePrenotazione;
            newtesord.Codice_Agente = mytesord.Codice_Agente;
            newtesord.Codice_Cliente = mytesord.Codice_Cliente;
            newtesord.Codice_Destinazione = mytesord.Codice_Destinazione;
            newtesord.Codice_Pagamento = mytesord.Codice_Pagamento;
            newtesord.Codice_Terminale = mytesord.Codice_Terminale;
            newtesord.coord_x = mytesord.coord_x;
            newtesord.coord_y = mytesord.coord_y;
            newtesord.Data_Ordine = mytesord.Data_Ordine;
            newtesord.Data_Consegna = mytesord.Data_Consegna;
            newtesord.Data_Registrazione = mytesord.Data_Registrazione;
            newtesord.DaTrasmettere = mytesord.DaTrasmettere;
            newtesord.DescrizionePrenotazione = mytesord.DescrizionePrenotazione;
            newtesord.Differito = mytesord.Differito;
            newtesord.Indirizzo = mytesord.Indirizzo;
            newtesord.Indirizzo_Destinazione = mytesord.Indirizzo_Destinazione;
            newtesord.Ispettore = mytesord.Ispettore;
            newtesord.IVA = mytesord.IVA;
            newtesord.IVADESCRI1 = mytesord.IVADESCRI1;
            newtesord.IVADESCRI2 = mytesord.IVADESCRI2;
            newtesord.IVADESCRI3 = mytesord.IVADESCRI3;
            newtesord.IVADESCRI4 = mytesord.IVADESCRI4;
            newtesord.IVADESCRI5 = mytesord.IVADESCRI5;
            newtesord.IVAIMPONIBILE1 = mytesord.IVAIMPONIBILE1;
            newtesord.IVAIMPONIBILE2 = mytesord.IVAIMPONIBILE2;
            newtesord.IVAIMPONIBILE3 = mytesord.IVAIMPONIBILE3;
            newtesord.IVAIMPONIBILE4 = mytesord.IVAIMPONIBILE4;
            newtesord.IVAIMPONIBILE5 = mytesord.IVAIMPONIBILE5;
            newtesord.IVAIMPOSTA1 = mytesord.IVAIMPOSTA1;
            newtesord.IVAIMPOSTA2 = mytesord.IVAIMPOSTA2;
            newtesord.IVAIMPOSTA3 = mytesord.IVAIMPOSTA3;
            newtesord.IVAIMPOSTA4 = mytesord.IVAIMPOSTA4;
            newtesord.IVAIMPOSTA5 = mytesord.IVAIMPOSTA5;
            newtesord.KIT_CAP = mytesord.KIT_CAP;
            newtesord.KIT_CELLULARE1 = mytesord.KIT_CELLULARE1;
            newtesord.KIT_CELLULARE2 = mytesord.KIT_CELLULARE2;
            newtesord.KIT_CHIUSURA = mytesord.KIT_CHIUSURA;
            newtesord.KIT_CITTA = mytesord.KIT_CITTA;
            newtesord.KIT_EMAIL = mytesord.KIT_EMAIL;
            newtesord.KIT_INDIRIZZO = mytesord.KIT_INDIRIZZO;
            newtesord.KIT_INSEGNA = mytesord.KIT_INSEGNA;
            newtesord.KIT_MARCHI = mytesord.KIT_MARCHI;
            newtesord.KIT_NCIVICO = mytesord.KIT_NCIVICO;
            newtesord.KIT_NOTA = mytesord.KIT_NOTA;
            newtesord.KIT_ORARI = mytesord.KIT_ORARI;
            newtesord.KIT_PROPRIETARIO = mytesord.KIT_PROPRIETARIO;
            newtesord.KIT_QTA = mytesord.KIT_QTA;
            newtesord.KIT_RAGIONESOCIALE = mytesord.KIT_RAGIONESOCIALE;
            newtesord.KIT_TELEFONO = mytesord.KIT_TELEFONO;
            newtesord.KIT_TOTALE = mytesord.KIT_TOTALE;
            newtesord.Localita = mytesord.Localita;
            newtesord.Localita_Destinazione = mytesord.Localita_Destinazione;
            newtesord.miazonacons = mytesord.miazonacons;
            newtesord.mionumcons = mytesord.mionumcons;
            newtesord.Nome_Cliente1 = mytesord.Nome_Cliente1;
            newtesord.Nome_Destinazione = mytesord.Nome_Destinazione;
            newtesord.Nota = mytesord.Nota;
            newtesord.NOTA_CONSEGNATARIO2 = mytesord.NOTA_CONSEGNATARIO2;
            newtesord.NOTA_CONTABILITA = mytesord.NOTA_CONTABILITA;
            newtesord.NOTA_FATTURA = mytesord.NOTA_FATTURA;
            newtesord.NOTA_MAGAZZINO = mytesord.NOTA_MAGAZZINO;
            newtesord.Nota_Ordine_Padre = mytesord.Nota_Ordine_Padre;
            newtesord.Nota_Ordine_Trasportatore = mytesord.Nota_Ordine_Trasportatore;
            newtesord.NOTA_RITIRO = mytesord.NOTA_RITIRO;
            newtesord.NUMERODOCUMENTO = mytesord.NUMERODOCUMENTO;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.Numero_Consegna = mytesord.Numero_Consegna;
            newtesord.Provincia = mytesord.Provincia;
            newtesord.Prov_Destinazione = mytesord.Prov_Destinazione;
            newtesord.scontobors = mytesord.scontobors;
            newtesord.scontocassa = mytesord.scontocassa;
            newtesord.Stato = mytesord.Stato;
            newtesord.Tiponota = mytesord.Tiponota;
            newtesord.tipoordine = mytesord.tipoordine;
            newtesord.Tipo_Documento = mytesord.Tipo_Documento;
            newtesord.Tipo_FuoriFido = mytesord.Tipo_FuoriFido;
            newtesord.Trasmetti = mytesord.Trasmetti;
            newtesord.Vettore = mytesord.Vettore;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Bloccato = mytesord.Bloccato;
        }
        /// <summary>
        /// Copies a history row into a working row for type 30 in the constructor; every field is
        /// copied as it is, except Visionata.
        /// </summary>
        private void f_ReadFromStoRig(TEMP_Righe_Ordini newtesord, Righe_Ordini_Sto mytesord)
        {
            newtesord.AlistinoSpeciale = mytesord.AlistinoSpeciale;
            newtesord.CatBors = mytesord.CatBors;
            newtesord.CausaleReso = mytesord.CausaleReso;
            newtesord.Cliente_Prenotazione = mytesord.Cliente_Prenotazione;
            newtesord.CodBors = mytesord.CodBors;
            newtesord.codicecauzione = mytesord.codicecauzione;
            newtesord.CodiceListino = mytesord.CodiceListino;
            newtesord.codicesconto = mytesord.codicesconto;
            newtesord.Codice_Articolo_ordine = mytesord.Codice_Articolo_ordine;
            newtesord.ConsFatturato = mytesord.ConsFatturato;
            newtesord.ConsFatturato_old = mytesord.ConsFatturato_old;
            newtesord.ConsOmaggi = mytesord.ConsOmaggi;
            newtesord.ConsOmaggi_old = mytesord.ConsOmaggi_old;
            newtesord.COSTOPZ = mytesord.COSTOPZ;
            newtesord.DaOma = mytesord.DaOma;
            newtesord.DataConsegna2 = mytesord.DataConsegna2;
            newtesord.DataDisponibile = mytesord.DataDisponibile;
            newtesord.DescrizioneReso = mytesord.DescrizioneReso;
            newtesord.Descrizione_Articolo_ordine = mytesord.Descrizione_Articolo_ordine;
            newtesord.Escludi_Sconto_Logistico = mytesord.Escludi_Sconto_Logistico;
            newtesord.Escludi_Sconto_Quantita = mytesord.Escludi_Sconto_Quantita;
            newtesord.FlagModifica = mytesord.FlagModifica;
            newtesord.flagprovvigione1_ordine = mytesord.flagprovvigione1_ordine;
            newtesord.FlagTiposco_Ordine = mytesord.FlagTiposco_Ordine;
            newtesord.Formato = mytesord.Formato;
            newtesord.IDCanvass = mytesord.IDCanvass;
            newtesord.Imponibile_Pallet = mytesord.Imponibile_Pallet;
            newtesord.inOfferta = mytesord.inOfferta;
            newtesord.IVA = mytesord.IVA;
            newtesord.Macroreparto = mytesord.Macroreparto;
            newtesord.Maggiorazione = mytesord.Maggiorazione;
            newtesord.NOTA = mytesord.NOTA;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.NumeroRiga = mytesord.NumeroRiga;
            newtesord.Omaggiborsellino = mytesord.Omaggiborsellino;
            newtesord.OmaggiQ1 = mytesord.OmaggiQ1;
            newtesord.OmaggiQ2 = mytesord.OmaggiQ2;
            newtesord.OmaggiQ3 = mytesord.OmaggiQ3;
            newtesord.OmaggiQ4 = mytesord.OmaggiQ4;
            newtesord.OmaggiQ5 = mytesord.OmaggiQ5;
            newtesord.PrezzoListino = mytesord.PrezzoListino;
            newtesord.Prezzo_consigliato = mytesord.Prezzo_consigliato;
            newtesord.Prezzo_Unitario_ordine = mytesord.Prezzo_Unitario_ordine;
            newtesord.PrMinimoOrdine = mytesord.PrMinimoOrdine;
            newtesord.ProgCanvass = mytesord.ProgCanvass;
            newtesord.Provvigione = mytesord.Provvigione;
            newtesord.Punteggio_Fiocco = mytesord.Punteggio_Fiocco;
            newtesord.QtaMinimaCanvass = mytesord.QtaMinimaCanvass;
            newtesord.QtaOma = mytesord.QtaOma;
            newtesord.QtaVen = mytesord.QtaVen;
            newtesord.Quantita_Omaggio_ordine = mytesord.Quantita_Omaggio_ordine;
            newtesord.Quantita_ordine = mytesord.Quantita_ordine;
            newtesord.QxC_ordine = mytesord.QxC_ordine;
            newtesord.Reparto = mytesord.Reparto;
            newtesord.Sconto9_Ordine = mytesord.Sconto9_Ordine;
            newtesord.Scontoborsellino = mytesord.Scontoborsellino;
            newtesord.ScontoListino1 = mytesord.ScontoListino1;
            newtesord.ScontoListino2 = mytesord.ScontoListino2;
            newtesord.ScontoListino3 = mytesord.ScontoListino3;
            newtesord.ScontoListino4 = mytesord.ScontoListino4;
            newtesord.scontoP1_ordine = mytesord.scontoP1_ordine;
            newtesord.scontoP2_ordine = mytesord.scontoP2_ordine;
            newtesord.scontoP3_ordine = mytesord.scontoP3_ordine;
            newtesord.scontoP4_ordine = mytesord.scontoP4_ordine;
            newtesord.scontoP5_ordine = mytesord.scontoP5_ordine;
            newtesord.scontoP6_ordine = mytesord.scontoP6_ordine;
            newtesord.scontoP7_ordine = mytesord.scontoP7_ordine;
            newtesord.scontoP8_ordine = mytesord.scontoP8_ordine;
            newtesord.ScontoQ1 = mytesord.ScontoQ1;
            newtesord.ScontoQ2 = mytesord.ScontoQ2;
            newtesord.ScontoQ3 = mytesord.ScontoQ3;
            newtesord.ScontoQ4 = mytesord.ScontoQ4;
            newtesord.ScontoQ5 = mytesord.ScontoQ5;
            newtesord.TipoOmaggioBors = mytesord.TipoOmaggioBors;
            newtesord.Tipo_Canvass = mytesord.Tipo_Canvass;
            newtesord.Tipo_Sconto1 = mytesord.Tipo_Sconto1;
            newtesord.Tipo_Sconto2 = mytesord.Tipo_Sconto2;
            newtesord.Tipo_Sconto3 = mytesord.Tipo_Sconto3;
            newtesord.Tipo_Sconto4 = mytesord.Tipo_Sconto4;
            newtesord.Tipo_Sconto6 = mytesord.Tipo_Sconto6;
            newtesord.Tipo_Sconto7 = mytesord.Tipo_Sconto7;
            newtesord.Tipo_Sconto8 = mytesord.Tipo_Sconto8;
            newtesord.Totale_Pallet = mytesord.Totale_Pallet;
            newtesord.Totale_Riga = mytesord.Totale_Riga;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Tot_Peso = mytesord.Tot_Peso;
            newtesord.UV_ordine = mytesord.UV_ordine;
            // Visionata is forced to "S" for rows loaded from history instead of being copied; the
            // live-row and working-row copies below copy it from the source instead.
            newtesord.Visionata = "S";
            newtesord.Giacenza = mytesord.Giacenza;
        }
        /// <summary>
        /// Copies a working row into a live row, with the same field list as the other row copies,
        /// Visionata included.
        /// </summary>
        public void f_ReadFromTEMPRig(Righe_Ordini newtesord, TEMP_Righe_Ordini mytesord)
        {
            newtesord.AlistinoSpeciale = mytesord.AlistinoSpeciale;
            newtesord.CatBors = mytesord.CatBors;
            newtesord.CausaleReso = mytesord.CausaleReso;
            newtesord.Cliente_Prenotazione = mytesord.Cliente_Prenotazione;
            newtesord.CodBors = mytesord.CodBors;
            newtesord.codicecauzione = mytesord.codicecauzione;
            newtesord.CodiceListino = mytesord.CodiceListino;
            newtesord.codicesconto = mytesord.codicesconto;
            newtesord.Codice_Articolo_ordine = mytesord.Codice_Articolo_ordine;
            newtesord.ConsFatturato = mytesord.ConsFatturato;
            newtesord.ConsFatturato_old = mytesord.ConsFatturato_old;
            newtesord.ConsOmaggi = mytesord.ConsOmaggi;
            newtesord.ConsOmaggi_old = mytesord.ConsOmaggi_old;
            newtesord.COSTOPZ = mytesord.COSTOPZ;
            newtesord.DaOma = mytesord.DaOma;
            newtesord.DataConsegna2 = mytesord.DataConsegna2;
            newtesord.DataDisponibile = mytesord.DataDisponibile;
            newtesord.DescrizioneReso = mytesord.DescrizioneReso;
            newtesord.Descrizione_Articolo_ordine = mytesord.Descrizione_Articolo_ordine;
            newtesord.Escludi_Sconto_Logistico = mytesord.Escludi_Sconto_Logistico;
            newtesord.Escludi_Sconto_Quantita = mytesord.Escludi_Sconto_Quantita;
            newtesord.FlagModifica = mytesord.FlagModifica;
            newtesord.flagprovvigione1_ordine = mytesord.flagprovvigione1_ordine;
            newtesord.FlagTiposco_Ordine = mytesord.FlagTiposco_Ordine;
            newtesord.Formato = mytesord.Formato;
            newtesord.IDCanvass = mytesord.IDCanvass;
            newtesord.Imponibile_Pallet = mytesord.Imponibile_Pallet;
            newtesord.inOfferta = mytesord.inOfferta;
            newtesord.IVA = mytesord.IVA;
            newtesord.Macroreparto = mytesord.Macroreparto;
            newtesord.Maggiorazione = mytesord.Maggiorazione;
            newtesord.NOTA = mytesord.NOTA;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.NumeroRiga = mytesord.NumeroRiga;
            newtesord.Omaggiborsellino = mytesord.Omaggiborsellino;
            newtesord.OmaggiQ1 = mytesord.OmaggiQ1;
            newtesord.OmaggiQ2 = mytesord.OmaggiQ2;
            newtesord.OmaggiQ3 = mytesord.OmaggiQ3;
            newtesord.OmaggiQ4 = mytesord.OmaggiQ4;
            newtesord.OmaggiQ5 = mytesord.OmaggiQ5;
            newtesord.PrezzoListino = mytesord.PrezzoListino;
            newtesord.Prezzo_consigliato = mytesord.Prezzo_consigliato;
            newtesord.Prezzo_Unitario_ordine = mytesord.Prezzo_Unitario_ordine;
            newtesord.PrMinimoOrdine = mytesord.PrMinimoOrdine;
            newtesord.ProgCanvass = mytesord.ProgCanvass;
            newtesord.Provvigione = mytesord.Provvigione;
            newtesord.Punteggio_Fiocco = mytesord.Punteggio_Fiocco;
            newtesord.QtaMinimaCanvass = mytesord.QtaMinimaCanvass;
            newtesord.QtaOma = mytesord.QtaOma;
            newtesord.QtaVen = mytesord.QtaVen;
            newtesord.Quantita_Omaggio_ordine = mytesord.Quantita_Omaggio_ordine;
            newtesord.Quantita_ordine = mytesord.Quantita_ordine;
            newtesord.QxC_ordine = mytesord.QxC_ordine;
            newtesord.Reparto = mytesord.Reparto;
            newtesord.Sconto9_Ordine = mytesord.Sconto9_Ordine;
            newtesord.Scontoborsellino = mytesord.Scontoborsellino;
            newtesord.ScontoListino1 = mytesord.ScontoListino1;
            newtesord.ScontoListino2 = mytesord.ScontoListino2;
            newtesord.ScontoListino3 = mytesord.ScontoListino3;
            newtesord.ScontoListino4 = mytesord.ScontoListino4;
            newtesord.scontoP1_ordine = mytesord.scontoP1_ordine;
            newtesord.scontoP2_ordine = mytesord.scontoP2_ordine;
            newtesord.scontoP3_ordine = mytesord.scontoP3_ordine;
            newtesord.scontoP4_ordine = mytesord.scontoP4_ordine;
            newtesord.scontoP5_ordine = mytesord.scontoP5_ordine;
            newtesord.scontoP6_ordine = mytesord.scontoP6_ordine;
            newtesord.scontoP7_ordine = mytesord.scontoP7_ordine;
            newtesord.scontoP8_ordine = mytesord.scontoP8_ordine;
            newtesord.ScontoQ1 = mytesord.ScontoQ1;
            newtesord.ScontoQ2 = mytesord.ScontoQ2;
            newtesord.ScontoQ3 = mytesord.ScontoQ3;
            newtesord.ScontoQ4 = mytesord.ScontoQ4;
            newtesord.ScontoQ5 = mytesord.ScontoQ5;
            newtesord.TipoOmaggioBors = mytesord.TipoOmaggioBors;
            newtesord.Tipo_Canvass = mytesord.Tipo_Canvass;
            newtesord.Tipo_Sconto1 = mytesord.Tipo_Sconto1;
            newtesord.Tipo_Sconto2 = mytesord.Tipo_Sconto2;
            newtesord.Tipo_Sconto3 = mytesord.Tipo_Sconto3;
            newtesord.Tipo_Sconto4 = mytesord.Tipo_Sconto4;
            newtesord.Tipo_Sconto6 = mytesord.Tipo_Sconto6;
            newtesord.Tipo_Sconto7 = mytesord.Tipo_Sconto7;
            newtesord.Tipo_Sconto8 = mytesord.Tipo_Sconto8;
            newtesord.Totale_Pallet = mytesord.Totale_Pallet;
            newtesord.Totale_Riga = mytesord.Totale_Riga;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Tot_Peso = mytesord.Tot_Peso;
            newtesord.UV_ordine = mytesord.UV_ordine;
            newtesord.Visionata = mytesord.Visionata;
            newtesord.Giacenza = mytesord.Giacenza;
        }
        /// <summary>
        /// Copies a working row into a history row, with the same field list as f_ReadFromTEMPRig.
        /// </summary>
        public void f_ReadFromTEMPRigSto(Righe_Ordini_Sto newtesord, TEMP_Righe_Ordini mytesord)
        {
            newtesord.AlistinoSpeciale = mytesord.AlistinoSpeciale;
            newtesord.CatBors = mytesord.CatBors;
            newtesord.CausaleReso = mytesord.CausaleReso;
            newtesord.Cliente_Prenotazione = mytesord.Cliente_Prenotazione;
            newtesord.CodBors = mytesord.CodBors;
            newtesord.codicecauzione = mytesord.codicecauzione;
            newtesord.CodiceListino = mytesord.CodiceListino;
            newtesord.codicesconto = mytesord.codicesconto;
            newtesord.Codice_Articolo_ordine = mytesord.Codice_Articolo_ordine;
            newtesord.ConsFatturato = mytesord.ConsFatturato;
            newtesord.ConsFatturato_old = mytesord.ConsFatturato_old;
            newtesord.ConsOmaggi = mytesord.ConsOmaggi;
            newtesord.ConsOmaggi_old = mytesord.ConsOmaggi_old;
            newtesord.COSTOPZ = mytesord.COSTOPZ;
            newtesord.DaOma = mytesord.DaOma;
            newtesord.DataConsegna2 = mytesord.DataConsegna2;
            newtesord.DataDisponibile = mytesord.DataDisponibile;
            newtesord.DescrizioneReso = mytesord.DescrizioneReso;
            newtesord.Descrizione_Articolo_ordine = mytesord.Descrizione_Articolo_ordine;
            newtesord.Escludi_Sconto_Logistico = mytesord.Escludi_Sconto_Logistico;
            newtesord.Escludi_Sconto_Quantita = mytesord.Escludi_Sconto_Quantita;
            newtesord.FlagModifica = mytesord.FlagModifica;
            newtesord.flagprovvigione1_ordine = mytesord.flagprovvigione1_ordine;
            newtesord.FlagTiposco_Ordine = mytesord.FlagTiposco_Ordine;
            newtesord.Formato = mytesord.Formato;
            newtesord.IDCanvass = mytesord.IDCanvass;
            newtesord.Imponibile_Pallet = mytesord.Imponibile_Pallet;
            newtesord.inOfferta = mytesord.inOfferta;
            newtesord.IVA = mytesord.IVA;
            newtesord.Macroreparto = mytesord.Macroreparto;
            newtesord.Maggiorazione = mytesord.Maggiorazione;
            newtesord.NOTA = mytesord.NOTA;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.NumeroRiga = mytesord.NumeroRiga;
            newtesord.Omaggiborsellino = mytesord.Omaggiborsellino;
            newtesord.OmaggiQ1 = mytesord.OmaggiQ1;
            newtesord.OmaggiQ2 = mytesord.OmaggiQ2;
            newtesord.OmaggiQ3 = mytesord.OmaggiQ3;
            newtesord.OmaggiQ4 = mytesord.OmaggiQ4;
            newtesord.OmaggiQ5 = mytesord.OmaggiQ5;
            newtesord.PrezzoListino = mytesord.PrezzoListino;
            newtesord.Prezzo_consigliato = mytesord.Prezzo_consigliato;
            newtesord.Prezzo_Unitario_ordine = mytesord.Prezzo_Unitario_ordine;
            newtesord.PrMinimoOrdine = mytesord.PrMinimoOrdine;
            newtesord.ProgCanvass = mytesord.ProgCanvass;
            newtesord.Provvigione = mytesord.Provvigione;
            newtesord.Punteggio_Fiocco = mytesord.Punteggio_Fiocco;
            newtesord.QtaMinimaCanvass = mytesord.QtaMinimaCanvass;
            newtesord.QtaOma = mytesord.QtaOma;
            newtesord.QtaVen = mytesord.QtaVen;
            newtesord.Quantita_Omaggio_ordine = mytesord.Quantita_Omaggio_ordine;
            newtesord.Quantita_ordine = mytesord.Quantita_ordine;
            newtesord.QxC_ordine = mytesord.QxC_ordine;
            newtesord.Reparto = mytesord.Reparto;
            newtesord.Sconto9_Ordine = mytesord.Sconto9_Ordine;
            newtesord.Scontoborsellino = mytesord.Scontoborsellino;
            newtesord.ScontoListino1 = mytesord.ScontoListino1;
            newtesord.ScontoListino2 = mytesord.ScontoListino2;
            newtesord.ScontoListino3 = mytesord.ScontoListino3;
            newtesord.ScontoListino4 = mytesord.ScontoListino4;
            newtesord.scontoP1_ordine = mytesord.scontoP1_ordine;
            newtesord.scontoP2_ordine = mytesord.scontoP2_ordine;
            newtesord.scontoP3_ordine = mytesord.scontoP3_ordine;
            newtesord.scontoP4_ordine = mytesord.scontoP4_ordine;
            newtesord.scontoP5_ordine = mytesord.scontoP5_ordine;
            newtesord.scontoP6_ordine = mytesord.scontoP6_ordine;
            newtesord.scontoP7_ordine = mytesord.scontoP7_ordine;
            newtesord.scontoP8_ordine = mytesord.scontoP8_ordine;
            newtesord.ScontoQ1 = mytesord.ScontoQ1;
            newtesord.ScontoQ2 = mytesord.ScontoQ2;
            newtesord.ScontoQ3 = mytesord.ScontoQ3;
            newtesord.ScontoQ4 = mytesord.ScontoQ4;
            newtesord.ScontoQ5 = mytesord.ScontoQ5;
            newtesord.TipoOmaggioBors = mytesord.TipoOmaggioBors;
            newtesord.Tipo_Canvass = mytesord.Tipo_Canvass;
            newtesord.Tipo_Sconto1 = mytesord.Tipo_Sconto1;
            newtesord.Tipo_Sconto2 = mytesord.Tipo_Sconto2;
            newtesord.Tipo_Sconto3 = mytesord.Tipo_Sconto3;
            newtesord.Tipo_Sconto4 = mytesord.Tipo_Sconto4;
            newtesord.Tipo_Sconto6 = mytesord.Tipo_Sconto6;
            newtesord.Tipo_Sconto7 = mytesord.Tipo_Sconto7;
            newtesord.Tipo_Sconto8 = mytesord.Tipo_Sconto8;
            newtesord.Totale_Pallet = mytesord.Totale_Pallet;
            newtesord.Totale_Riga = mytesord.Totale_Riga;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Tot_Peso = mytesord.Tot_Peso;
            newtesord.UV_ordine = mytesord.UV_ordine;
            newtesord.Visionata = mytesord.Visionata;
            newtesord.Giacenza = mytesord.Giacenza;
        }
        /// <summary>
        /// Copies a live row into a working row for type 32 in the constructor, keeping the
        /// source's Visionata.
        /// </summary>
        private void f_ReadFromRig(TEMP_Righe_Ordini newtesord, Righe_Ordini mytesord)
        {
            newtesord.AlistinoSpeciale = mytesord.AlistinoSpeciale;
            newtesord.CatBors = mytesord.CatBors;
            newtesord.CausaleReso = mytesord.CausaleReso;
            newtesord.Cliente_Prenotazione = mytesord.Cliente_Prenotazione;
            newtesord.CodBors = mytesord.CodBors;
            newtesord.codicecauzione = mytesord.codicecauzione;
            newtesord.CodiceListino = mytesord.CodiceListino;
            newtesord.codicesconto = mytesord.codicesconto;
            newtesord.Codice_Articolo_ordine = mytesord.Codice_Articolo_ordine;
            newtesord.ConsFatturato = mytesord.ConsFatturato;
            newtesord.ConsFatturato_old = mytesord.ConsFatturato_old;
            newtesord.ConsOmaggi = mytesord.ConsOmaggi;
            newtesord.ConsOmaggi_old = mytesord.ConsOmaggi_old;
            newtesord.COSTOPZ = mytesord.COSTOPZ;
            newtesord.DaOma = mytesord.DaOma;
            newtesord.DataConsegna2 = mytesord.DataConsegna2;
            newtesord.DataDisponibile = mytesord.DataDisponibile;
            newtesord.DescrizioneReso = mytesord.DescrizioneReso;
            newtesord.Descrizione_Articolo_ordine = mytesord.Descrizione_Articolo_ordine;
            newtesord.Escludi_Sconto_Logistico = mytesord.Escludi_Sconto_Logistico;
            newtesord.Escludi_Sconto_Quantita = mytesord.Escludi_Sconto_Quantita;
            newtesord.FlagModifica = mytesord.FlagModifica;
            newtesord.flagprovvigione1_ordine = mytesord.flagprovvigione1_ordine;
            newtesord.FlagTiposco_Ordine = mytesord.FlagTiposco_Ordine;
            newtesord.Formato = mytesord.Formato;
            newtesord.IDCanvass = mytesord.IDCanvass;
            newtesord.Imponibile_Pallet = mytesord.Imponibile_Pallet;
            newtesord.inOfferta = mytesord.inOfferta;
            newtesord.IVA = mytesord.IVA;
            newtesord.Macroreparto = mytesord.Macroreparto;
            newtesord.Maggiorazione = mytesord.Maggiorazione;
            newtesord.NOTA = mytesord.NOTA;
            newtesord.NumeroOrdine = mytesord.NumeroOrdine;
            newtesord.NumeroRiga = mytesord.NumeroRiga;
            newtesord.Omaggiborsellino = mytesord.Omaggiborsellino;
            newtesord.OmaggiQ1 = mytesord.OmaggiQ1;
            newtesord.OmaggiQ2 = mytesord.OmaggiQ2;
            newtesord.OmaggiQ3 = mytesord.OmaggiQ3;
            newtesord.OmaggiQ4 = mytesord.OmaggiQ4;
            newtesord.OmaggiQ5 = mytesord.OmaggiQ5;
            newtesord.PrezzoListino = mytesord.PrezzoListino;
            newtesord.Prezzo_consigliato = mytesord.Prezzo_consigliato;
            newtesord.Prezzo_Unitario_ordine = mytesord.Prezzo_Unitario_ordine;
            newtesord.PrMinimoOrdine = mytesord.PrMinimoOrdine;
            newtesord.ProgCanvass = mytesord.ProgCanvass;
            newtesord.Provvigione = mytesord.Provvigione;
            newtesord.Punteggio_Fiocco = mytesord.Punteggio_Fiocco;
            newtesord.QtaMinimaCanvass = mytesord.QtaMinimaCanvass;
            newtesord.QtaOma = mytesord.QtaOma;
            newtesord.QtaVen = mytesord.QtaVen;
            newtesord.Quantita_Omaggio_ordine = mytesord.Quantita_Omaggio_ordine;
            newtesord.Quantita_ordine = mytesord.Quantita_ordine;
            newtesord.QxC_ordine = mytesord.QxC_ordine;
            newtesord.Reparto = mytesord.Reparto;
            newtesord.Sconto9_Ordine = mytesord.Sconto9_Ordine;
            newtesord.Scontoborsellino = mytesord.Scontoborsellino;
            newtesord.ScontoListino1 = mytesord.ScontoListino1;
            newtesord.ScontoListino2 = mytesord.ScontoListino2;
            newtesord.ScontoListino3 = mytesord.ScontoListino3;
            newtesord.ScontoListino4 = mytesord.ScontoListino4;
            newtesord.scontoP1_ordine = mytesord.scontoP1_ordine;
            newtesord.scontoP2_ordine = mytesord.scontoP2_ordine;
            newtesord.scontoP3_ordine = mytesord.scontoP3_ordine;
            newtesord.scontoP4_ordine = mytesord.scontoP4_ordine;
            newtesord.scontoP5_ordine = mytesord.scontoP5_ordine;
            newtesord.scontoP6_ordine = mytesord.scontoP6_ordine;
            newtesord.scontoP7_ordine = mytesord.scontoP7_ordine;
            newtesord.scontoP8_ordine = mytesord.scontoP8_ordine;
            newtesord.ScontoQ1 = mytesord.ScontoQ1;
            newtesord.ScontoQ2 = mytesord.ScontoQ2;
            newtesord.ScontoQ3 = mytesord.ScontoQ3;
            newtesord.ScontoQ4 = mytesord.ScontoQ4;
            newtesord.ScontoQ5 = mytesord.ScontoQ5;
            newtesord.TipoOmaggioBors = mytesord.TipoOmaggioBors;
            newtesord.Tipo_Canvass = mytesord.Tipo_Canvass;
            newtesord.Tipo_Sconto1 = mytesord.Tipo_Sconto1;
            newtesord.Tipo_Sconto2 = mytesord.Tipo_Sconto2;
            newtesord.Tipo_Sconto3 = mytesord.Tipo_Sconto3;
            newtesord.Tipo_Sconto4 = mytesord.Tipo_Sconto4;
            newtesord.Tipo_Sconto6 = mytesord.Tipo_Sconto6;
            newtesord.Tipo_Sconto7 = mytesord.Tipo_Sconto7;
            newtesord.Tipo_Sconto8 = mytesord.Tipo_Sconto8;
            newtesord.Totale_Pallet = mytesord.Totale_Pallet;
            newtesord.Totale_Riga = mytesord.Totale_Riga;
            newtesord.TotCauzioni = mytesord.TotCauzioni;
            newtesord.Tot_Peso = mytesord.Tot_Peso;
            newtesord.UV_ordine = mytesord.UV_ordine;
            newtesord.Visionata = mytesord.Visionata;
            newtesord.Giacenza = mytesord.Giacenza;
        }
        /// <summary>
        /// Builds a new live row from an article record as the user set it up in search. Prices and
        /// list discounts come from either the special or the reference list, and the line total,
        /// deposit total and weight come from App.MyApplication.f_tot_riga. It reads
        /// MyCustomer.MyCustomerDestination, so the customer must be loaded.
        /// </summary>
        public Righe_Ordini f_ReadFromART(TableArticoli mytesord, int NumeroOrdine)
        {
            Righe_Ordini newtesord = new Righe_Ordini();
            // The article stores these flags as integers; only the value 1 counts as true, and any
            // other value becomes false.
            newtesord.AlistinoSpeciale = mytesord.AListinoSpeciale == 1 ? true : false;
            newtesord.CatBors = mytesord.CategoriaBorsellino;
            newtesord.CausaleReso = mytesord.CausaleReso;
            // The row records the destination customer's code, not a value from the article.
            newtesord.Cliente_Prenotazione = MyCustomer.MyCustomerDestination.Codice;
            newtesord.CodBors = mytesord.CodBors;
            newtesord.codicecauzione = mytesord.codicecauzione;
            newtesord.CodiceListino = mytesord.CodiceListino;
            newtesord.codicesconto = mytesord.codice_sconto;
            newtesord.Codice_Articolo_ordine = mytesord.Codice;
            newtesord.ConsFatturato = mytesord.ConsFatturato;
            newtesord.ConsFatturato_old = mytesord.ConsFatturato_old;
            newtesord.ConsOmaggi = mytesord.ConsOmaggi;
            newtesord.ConsOmaggi_old = mytesord.ConsOmaggi_old;
            newtesord.COSTOPZ = mytesord.Costo;
            newtesord.DaOma = mytesord.DaOma;
            newtesord.DataDisponibile = mytesord.dataconsegna;
            newtesord.DescrizioneReso = mytesord.DescrizioneReso;
            newtesord.Descrizione_Articolo_ordine = mytesord.Descrizione;
            newtesord.Escludi_Sconto_Logistico = mytesord.Escludi_Sconto_Logistico;
            newtesord.Escludi_Sconto_Quantita = mytesord.Escludi_Sconto_Quantita;
            newtesord.FlagModifica = mytesord.FlagModifica;
            newtesord.FlagTiposco_Ordine = mytesord.FlagTiposco_Ordine;
            newtesord.Formato = mytesord.FORMATO;
            newtesord.IDCanvass = mytesord.IDCanvass;
            newtesord.Imponibile_Pallet = mytesord.Totale_Pallet;
            newtesord.inOfferta = mytesord.InOfferta == 1 ? true : false;
            newtesord.IVA = mytesord.IVA;
            newtesord.Macroreparto = mytesord.Macroreparto;
            newtesord.Maggiorazione = mytesord.Maggiorazione;
            newtesord.NOTA = mytesord.Nota;
            newtesord.NumeroOrdine = NumeroOrdine;
            newtesord.Omaggiborsellino = mytesord.Omaggiborsellino;
            newtesord.Prezzo_consigliato = mytesord.Prezzo_Consigliato;
            newtesord.PrMinimoOrdine = mytesord.Prminimo;
            newtesord.ProgCanvass = mytesord.ProgCanvassArticolo;
            newtesord.Provvigione = mytesord.Provvigione;
            newtesord.Punteggio_Fiocco = mytesord.PUNTEGGIOFIOCCO;
            // Convert.ToInt32 throws when the value is out of int range; the same applies to the
            // QtaOma and QtaVen conversions below.
            newtesord.QtaMinimaCanvass = Convert.ToInt32(mytesord.qtaminima_canvass);
            // With a special list the list price is the applied price itself, so PrezzoListino and
            // Prezzo_Unitario_ordine end up equal; otherwise PrezzoListino is the reference price
            // and can differ from the applied one.
            if (mytesord.AListinoSpeciale == 1)
            {
                newtesord.QtaOma = Convert.ToInt32(mytesord.QtaOmaSpeciale);
                newtesord.QtaVen = Convert.ToInt32(mytesord.QtaVenSpeciale);
                newtesord.PrezzoListino = mytesord.PrezzoApplicato;
                newtesord.ScontoListino1 = mytesord.ScontoP1Speciale;
                newtesord.ScontoListino2 = mytesord.ScontoP2Speciale;
                newtesord.ScontoListino3 = mytesord.ScontoP3Speciale;
                newtesord.ScontoListino4 = mytesord.ScontoP4Speciale;
            }
            else
            {
                newtesord.PrezzoListino = mytesord.PrezzoRiferimento;
                newtesord.QtaOma = Convert.ToInt32(mytesord.QtaOmaRiferimento);
                newtesord.QtaVen = Convert.ToInt32(mytesord.QtaVenRiferimento);
                newtesord.ScontoListino1 = mytesord.ScontoP1Riferimento;
                newtesord.ScontoListino2 = mytesord.ScontoP2Riferimento;
                newtesord.ScontoListino3 = mytesord.ScontoP3Riferimento;
                newtesord.ScontoListino4 = mytesord.ScontoP4Riferimento;
            }

            // Ordered and free quantities are copied in the article's ordered unit, which is kept
            // in UV_ordine below.
            newtesord.Quantita_Omaggio_ordine = mytesord.QtaOmaggio;
            newtesord.Quantita_ordine = mytesord.QtaOrdinata;
            // The pieces-per-unit factor follows the ordered unit: "C" takes QxcC, "U" takes QxcM,
            // and any other value, empty or unknown included, takes QxcK.
            if (mytesord.UVOrdinata == "C")
            {
                newtesord.QxC_ordine = mytesord.QxcC;
            }
            else if (mytesord.UVOrdinata == "U")
            {
                newtesord.QxC_ordine = mytesord.QxcM;
            }
            else
            {
                newtesord.QxC_ordine = mytesord.QxcK;
            }
            newtesord.Reparto = mytesord.Reparto;
            newtesord.Sconto9_Ordine = mytesord.Sconto9_Ordine;
            newtesord.Scontoborsellino = mytesord.Scontoborsellino;
           
            // The unit price is always the applied price from the article, whichever list branch
            // was taken above.
            newtesord.Prezzo_Unitario_ordine = mytesord.PrezzoApplicato;
           
            newtesord.scontoP1_ordine = mytesord.ScontoP1Applicato;
            newtesord.scontoP2_ordine = mytesord.ScontoP2Applicato;
            newtesord.scontoP3_ordine = mytesord.ScontoP3Applicato;
            newtesord.scontoP4_ordine = mytesord.ScontoP4Applicato;
            newtesord.scontoP5_ordine = mytesord.ScontoP5Applicato;
            newtesord.scontoP6_ordine = mytesord.ScontoP6Applicato;
            newtesord.scontoP7_ordine = mytesord.ScontoP7Applicato;
            // The eighth discount comes from the article's Sconto8_Ordine rather than a
            // ScontoP8Applicato field, and its type is fixed to "P" below, whatever the article
            // holds.
            newtesord.scontoP8_ordine = mytesord.Sconto8_Ordine;
            newtesord.TipoOmaggioBors = mytesord.TipoOmaggioBors;
            newtesord.Tipo_Canvass = mytesord.Tipologia_tes;
            newtesord.Tipo_Sconto1 = mytesord.Tipo_Sconto1;
            newtesord.Tipo_Sconto2 = mytesord.Tipo_Sconto2;
            newtesord.Tipo_Sconto3 = mytesord.Tipo_Sconto3;
            newtesord.Tipo_Sconto4 = mytesord.Tipo_Sconto4;
            newtesord.Tipo_Sconto6 = mytesord.Tipo_Sconto6;
            newtesord.Tipo_Sconto7 = mytesord.Tipo_Sconto7;
            newtesord.Tipo_Sconto8 = "P";
            newtesord.Totale_Pallet = mytesord.Totale_Pallet;
            // Accumulators for f_tot_riga, which takes them by reference. They start at zero so
            // the values read back are for this one article only; cond is filled but not used
            // afterwards.
            double TOT_CAUZ, TOT_PESO, cond;
            TOT_CAUZ = 0;
            TOT_PESO = 0;
            cond = 0;
            // The line total is computed from the article record and its FlagTiposco_Ordine, not
            // from the row fields just set, so the row's total follows the article even if the two
            // differ.
            newtesord.Totale_Riga = App.MyApplication.f_tot_riga(mytesord, ref TOT_CAUZ, ref TOT_PESO, ref cond,  mytesord.FlagTiposco_Ordine);
            newtesord.TotCauzioni = TOT_CAUZ;
            newtesord.Tot_Peso = TOT_PESO;
            newtesord.UV_ordine = mytesord.UVOrdinata;
            newtesord.Visionata = mytesord.Visionata;
            newtesord.Giacenza = mytesord.Giacenza_Ord;
            return newtesord;

        }
        /// <summary>
        /// Same construction as f_ReadFromART but produces a working row. It differs in two ways:
        /// IDCanvass and ProgCanvass are finally taken from the article's _ordine fields, and
        /// Visionata starts empty.
        /// </summary>
        public TEMP_Righe_Ordini f_ReadTEMPFromART(TableArticoli mytesord, int NumeroOrdine)
        {
            TEMP_Righe_Ordini newtesord = new TEMP_Righe_Ordini();
            newtesord.AlistinoSpeciale = mytesord.AListinoSpeciale == 1 ? true : false;
            newtesord.CatBors = mytesord.CategoriaBorsellino;
            newtesord.CausaleReso = mytesord.CausaleReso;
            newtesord.Cliente_Prenotazione = MyCustomer.MyCustomerDestination.Codice;
            newtesord.CodBors = mytesord.CodBors;
            newtesord.codicecauzione = mytesord.codicecauzione;
            newtesord.CodiceListino = mytesord.CodiceListino;
            newtesord.codicesconto = mytesord.codice_sconto;
            newtesord.Codice_Articolo_ordine = mytesord.Codice;
            newtesord.ConsFatturato = mytesord.ConsFatturato;
            newtesord.ConsFatturato_old = mytesord.ConsFatturato_old;
            newtesord.ConsOmaggi = mytesord.ConsOmaggi;
            newtesord.ConsOmaggi_old = mytesord.ConsOmaggi_old;
            newtesord.COSTOPZ = mytesord.Costo;
            newtesord.DaOma = mytesord.DaOma;
            newtesord.DataDisponibile = mytesord.dataconsegna;
            newtesord.DescrizioneReso = mytesord.DescrizioneReso;
            newtesord.Descrizione_Articolo_ordine = mytesord.Descrizione;
            newtesord.Escludi_Sconto_Logistico = mytesord.Escludi_Sconto_Logistico;
            newtesord.Escludi_Sconto_Quantita = mytesord.Escludi_Sconto_Quantita;
            newtesord.FlagModifica = mytesord.FlagModifica;
            newtesord.FlagTiposco_Ordine = mytesord.FlagTiposco_Ordine;
            newtesord.Formato = mytesord.FORMATO;
            newtesord.IDCanvass = mytesord.IDCanvass;
            newtesord.Imponibile_Pallet = mytesord.Totale_Pallet;
            newtesord.inOfferta = mytesord.InOfferta == 1 ? true : false;
            newtesord.IVA = mytesord.IVA;
            newtesord.Macroreparto = mytesord.Macroreparto;
            newtesord.Maggiorazione = mytesord.Maggiorazione;
            newtesord.NOTA = mytesord.Nota;
            newtesord.NumeroOrdine = NumeroOrdine;
            newtesord.Omaggiborsellino = mytesord.Omaggiborsellino;
            // ProgCanvass and IDCanvass are each assigned twice in this method; the later
            // assignments from IDCanvass_ordine and ProgCanvass_ordine are the ones that remain.
            newtesord.ProgCanvass = mytesord.ProgCanvassArticolo;
            newtesord.IDCanvass = mytesord.IDCanvass_ordine;
            newtesord.ProgCanvass = mytesord.ProgCanvass_ordine;
            newtesord.Prezzo_consigliato = mytesord.Prezzo_Consigliato;
            newtesord.PrMinimoOrdine = mytesord.Prminimo;
            newtesord.Provvigione = mytesord.Provvigione;
            newtesord.Punteggio_Fiocco = mytesord.PUNTEGGIOFIOCCO;
            newtesord.QtaMinimaCanvass = Convert.ToInt32(mytesord.qtaminima_canvass);
            if (mytesord.AListinoSpeciale == 1)
            {
                newtesord.QtaOma = Convert.ToInt32(mytesord.QtaOmaSpeciale);
                newtesord.QtaVen = Convert.ToInt32(mytesord.QtaVenSpeciale);
                newtesord.PrezzoListino = mytesord.PrezzoApplicato;
                newtesord.ScontoListino1 = mytesord.ScontoP1Speciale;
                newtesord.ScontoListino2 = mytesord.ScontoP2Speciale;
                newtesord.ScontoListino3 = mytesord.ScontoP3Speciale;
                newtesord.ScontoListino4 = mytesord.ScontoP4Speciale;
            }
            else
            {
                newtesord.PrezzoListino = mytesord.PrezzoRiferimento;
                newtesord.QtaOma = Convert.ToInt32(mytesord.QtaOmaRiferimento);
                newtesord.QtaVen = Convert.ToInt32(mytesord.QtaVenRiferimento);
                newtesord.ScontoListino1 = mytesord.ScontoP1Riferimento;
                newtesord.ScontoListino2 = mytesord.ScontoP2Riferimento;
                newtesord.ScontoListino3 = mytesord.ScontoP3Riferimento;
                newtesord.ScontoListino4 = mytesord.ScontoP4Riferimento;
            }

            newtesord.Quantita_Omaggio_ordine = mytesord.QtaOmaggio;
            newtesord.Quantita_ordine = mytesord.QtaOrdinata;
            if (mytesord.UVOrdinata == "C")
            {
                newtesord.QxC_ordine = mytesord.QxcC;
            }
            else if (mytesord.UVOrdinata == "U")
            {
                newtesord.QxC_ordine = mytesord.QxcM;
            }
            else
            {
                newtesord.QxC_ordine = mytesord.QxcK;
            }
            newtesord.Reparto = mytesord.Reparto;
            newtesord.Sconto9_Ordine = mytesord.Sconto9_Ordine;
            newtesord.Scontoborsellino = mytesord.Scontoborsellino;

            newtesord.Prezzo_Unitario_ordine = mytesord.PrezzoApplicato;

            newtesord.scontoP1_ordine = mytesord.ScontoP1Applicato;
            newtesord.scontoP2_ordine = mytesord.ScontoP2Applicato;
            newtesord.scontoP3_ordine = mytesord.ScontoP3Applicato;
            newtesord.scontoP4_ordine = mytesord.ScontoP4Applicato;
            newtesord.scontoP5_ordine = mytesord.ScontoP5Applicato;
            newtesord.scontoP6_ordine = mytesord.ScontoP6Applicato;
            newtesord.scontoP7_ordine = mytesord.ScontoP7Applicato;
            newtesord.scontoP8_ordine = mytesord.Sconto8_Ordine;
            newtesord.TipoOmaggioBors = mytesord.TipoOmaggioBors;
            newtesord.Tipo_Canvass = mytesord.Tipologia_tes;
            newtesord.Tipo_Sconto1 = mytesord.Tipo_Sconto1;
            newtesord.Tipo_Sconto2 = mytesord.Tipo_Sconto2;
            newtesord.Tipo_Sconto3 = mytesord.Tipo_Sconto3;
            newtesord.Tipo_Sconto4 = mytesord.Tipo_Sconto4;
            newtesord.Tipo_Sconto6 = mytesord.Tipo_Sconto6;
            newtesord.Tipo_Sconto7 = mytesord.Tipo_Sconto7;
            newtesord.Tipo_Sconto8 = "P";
            newtesord.Totale_Pallet = mytesord.Totale_Pallet;
            double TOT_CAUZ, TOT_PESO, cond;
            TOT_CAUZ = 0;
            TOT_PESO = 0;
            cond = 0;
            newtesord.Totale_Riga = App.MyApplication.f_tot_riga(mytesord, ref TOT_CAUZ, ref TOT_PESO, ref cond,  mytesord.FlagTiposco_Ordine);
            newtesord.TotCauzioni = TOT_CAUZ;
            newtesord.Tot_Peso = TOT_PESO;
            newtesord.UV_ordine = mytesord.UVOrdinata;
            // A new working row starts with an empty Visionata, while rows loaded from history get
            // "S" in f_ReadFromStoRig.
            newtesord.Visionata = "";
            newtesord.Giacenza = mytesord.Giacenza_Ord;
            return newtesord;

        }
        /// <summary>
        /// Disposes the customer and drops the header and row references. Lists are cleared before
        /// being set to null, so any other holder of the same list instance sees it empty.
        /// </summary>
        public void Dispose()
        {
            if(MyCustomer != null)
                        MyCustomer.Dispose();

            MyHeaderOrderTemp = null;
            MyHeaderOrderTemp = null;
            MyHeaderOrderSto = null;
            // Clear empties the list object itself, not just this reference.
            if (MyDetailOrder != null)
            {
                MyDetailOrder.Clear();
            }
            MyDetailOrder = null;
            if (MyDetailOrderSto != null)
            {
                MyDetailOrderSto.Clear();
            }

            MyDetailOrderSto = null;
            if (MyDetailOrderTemp != null)
            {
                MyDetailOrderTemp.Clear();
            }

            MyDetailOrderTemp = null;
        }
        /// <summary>
        /// Replaces the working row for one article with a freshly built one. The article's current
        /// quantities decide whether the line stays: with all of ordered, free and Omaggiborsellino
        /// at zero, the line is removed from memory and from storage and not added back.
        /// </summary>
        public void Refresh_Row_temp(TableArticoli art)
        {

            // The new row is built first, from the working header's order number, so
            // MyHeaderOrderTemp must be set; the constructor ensures this.
            TEMP_Righe_Ordini values = f_ReadTEMPFromART(art, MyHeaderOrderTemp.NumeroOrdine);
            // Only the first row with the same article code is removed, since the loop stops
            // there. A re-added row goes to the end of the list, so line order changes after an
            // edit.
            for (int i = 0; i <= MyDetailOrderTemp.Count - 1; i++)
            {
                if (MyDetailOrderTemp[i].Codice_Articolo_ordine == art.Codice)
                {
                    MyDetailOrderTemp.RemoveAt(i);
                    break;
                }
            }
            // The stored row is deleted before any re-insert, so the storage never keeps the old
            // and the new version together.
            App.myDB.Delete_Row_Temp(values);
            // Example: an article with Quantita_ordine 0, Quantita_Omaggio_ordine 0 and
            // Omaggiborsellino 2 is still kept, because any one of the three being positive is
            // enough.
            if (values.Quantita_ordine > 0 || values.Quantita_Omaggio_ordine > 0 || values.Omaggiborsellino > 0)
            {
                MyDetailOrderTemp.Add(values);

                App.myDB.Refresh_Row_Temp(values);

            }
        }
        /// <summary>
        /// Resets the ordered state of the app-wide product list so a new order starts with no
        /// quantities shown; it does nothing if the list is not loaded.
        /// </summary>
        public void Free_ListOrder()
        {
            

            if (App.MyApplication.List_Tuttiprodotti != null)
            {
                // Only products with an ordered or free quantity above zero are touched; others
                // keep their current UVOrdinata.
                foreach (QUERY_RICERCA_PRODOTTI pp in App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Quantita_ordine > 0 || ee.Quantita_Omaggio_ordine > 0))
                {
                    pp.Quantita_ordine = 0;
                    pp.Quantita_Omaggio_ordine = 0;
                    // The ordered unit goes back to the product's standard unit together with the
                    // quantity reset.
                    pp.UVOrdinata = pp.UMStandard;
                }
            }
        }

        /// <summary>
        /// Copies the cart row's quantities, deposit total and line total onto the matching
        /// product-list item, so the product list shows what is in the cart; the constructor and
        /// Azzera_Ordine both use this.
        /// </summary>
        public void f_UpdateItemOrd(QUERY_RICERCA_PRODOTTI  itt , TEMP_Righe_Ordini ittemp)
        {
         
            itt.Quantita_Omaggio_ordine = ittemp.Quantita_Omaggio_ordine;
            itt.Quantita_ordine = ittemp.Quantita_ordine;
            itt.TotCauzioni = ittemp.TotCauzioni;
            itt.Totale_Riga = ittemp.Totale_Riga;
        }

        /// <summary>
        /// Type selects the source: 30 with NumOrd above 0 loads history, 31 loads the saved cart,
        /// 32 loads live order NumOrd, and any other value starts a blank order. scodicecliente
        /// must identify a customer. Every path saves the working header and rows before the promo
        /// and canvass lists are loaded.
        /// </summary>
        public Cl_Order(int Type, int NumOrd, string scodicecliente)
        {
            // While App.InTransaction is set, construction returns at once and leaves every field
            // unset. This constructor sets the flag and does not clear it, so clearing it falls to
            // other code.
            if (App.InTransaction)
                return;
            App.InTransaction = true;

            // Product-list quantities from any earlier order are zeroed before this order's rows
            // are copied onto the list further down.
            Free_ListOrder();

            if (MyCustomer != null)
            {
                if (MyCustomer.MyCustomerDestination != null)
                    MyCustomer.MyCustomerDestination = null;
                if (MyCustomer.MyCustomerInvoice != null)
                    MyCustomer.MyCustomerInvoice = null;
                MyCustomer.Dispose();
            }
            MyCustomer = null;
            if (MyHeaderOrder != null)
                MyHeaderOrder = null;
            if (MyDetailOrder != null)
                MyDetailOrder.Clear();
            MyDetailOrder = null;
            if (MyHeaderOrderTemp != null)
                MyHeaderOrderTemp = null;
            if (MyDetailOrderSto != null)
                MyDetailOrderSto = null;

            // Fresh containers for every header and row set, so the loaders below always write
            // into new objects.
            MyCustomer = new Cl_Customer();
            MyHeaderOrder = new Testata_Ordine();
            MyDetailOrder = new List<Righe_Ordini>();
            MyHeaderOrderTemp = new TEMP_Testata_Ordine();
            MyDetailOrderTemp = new List<TEMP_Righe_Ordini>();
            MyHeaderOrderSto = new Testata_Ordine_Sto();
            MyDetailOrderSto = new List<Righe_Ordini_Sto>();

            // The destination customer is read first and the invoice customer is read through its
            // CodiceFatt, so the code must resolve to a customer record for the second call to
            // work.
            MyCustomer.MyCustomerDestination = App.myDB.Leggi_Cliente(scodicecliente);
            MyCustomer.MyCustomerInvoice = App.myDB.Leggi_Cliente(MyCustomer.MyCustomerDestination.CodiceFatt);

            Fuori_Assortimento = false;
            Revisione = false;
            Storico = false;
            // Only when both flags are on is the customer out of assortment, and then only if
            // ClienteAbbinato is the empty string.
            if (App.MyApplication.Lorbedor_Lek && App.MyApplication.Serra)
            {
                Fuori_Assortimento = MyCustomer.AltriDati.ClienteAbbinato == "";
            }

            // The agent, terminal, name, payment and cash-discount defaults come from the
            // destination customer; the terminal and delivery-day offset come from the global
            // parameters.
            MyHeaderOrderTemp.Data_Ordine = DateTime.Today;
            MyHeaderOrderTemp.Data_Consegna = DateTime.Today.AddDays((double)App.MyApplication.MyParametry.GiorniConsegna);
            MyHeaderOrderTemp.Codice_Agente = MyCustomer.MyCustomerDestination.Agente;
            MyHeaderOrderTemp.Codice_Terminale = App.MyApplication.MyParametry.TERMINALE;
            // The header's Codice_Cliente takes the parameter Cliente_Codice_Fittizio, not the
            // destination customer's code.
            MyHeaderOrderTemp.Codice_Cliente = App.MyApplication.MyParametry.Cliente_Codice_Fittizio;
            MyHeaderOrderTemp.Nome_Cliente1 = MyCustomer.MyCustomerDestination.RagioneSociale1;
            // Prossimo_Ordine supplies the number used for the working header and for every row
            // built later by Refresh_Row_temp.
            MyHeaderOrderTemp.NumeroOrdine = App.myDB.Prossimo_Ordine();
            MyHeaderOrderTemp.tipoordine = App.MyApplication.MyParametryCustomer.CausaleOrdineDefault;

            // Every VAT slot and text field starts empty, which is what the slot matching in
            // Calcola_Totali_Ordine_PerImp expects.
            MyHeaderOrderTemp.CIVA1 = "";
            MyHeaderOrderTemp.CIVA2 = "";
            MyHeaderOrderTemp.CIVA3 = "";
            MyHeaderOrderTemp.CIVA4 = "";
            MyHeaderOrderTemp.CIVA5 = "";
            MyHeaderOrderTemp.IVAIMPONIBILE1 = 0;
            MyHeaderOrderTemp.IVAIMPONIBILE2 = 0;
            MyHeaderOrderTemp.IVAIMPONIBILE3 = 0;
            MyHeaderOrderTemp.IVAIMPONIBILE4 = 0;
            MyHeaderOrderTemp.IVAIMPONIBILE5 = 0;
            MyHeaderOrderTemp.IVAIMPOSTA1 = 0;
            MyHeaderOrderTemp.IVADESCRI1 = "";
            MyHeaderOrderTemp.IVAIMPOSTA2 = 0;
            MyHeaderOrderTemp.IVADESCRI2 = "";
            MyHeaderOrderTemp.IVAIMPOSTA3 = 0;
            MyHeaderOrderTemp.IVADESCRI3 = "";
            MyHeaderOrderTemp.IVAIMPOSTA4 = 0;
            MyHeaderOrderTemp.IVADESCRI4 = "";
            MyHeaderOrderTemp.IVAIMPOSTA5 = 0;
            MyHeaderOrderTemp.IVADESCRI5 = "";
            MyHeaderOrderTemp.Prov_Destinazione = "";
            MyHeaderOrderTemp.NOTA_RITIRO = "";
            MyHeaderOrderTemp.NOTA_FATTURA = "";
            MyHeaderOrderTemp.NOTA_MAGAZZINO = "";
            MyHeaderOrderTemp.NOTA_CONTABILITA = "";
            MyHeaderOrderTemp.NOTA_CONSEGNATARIO2 = "";
            MyHeaderOrderTemp.KIT_QTA = 0;
            MyHeaderOrderTemp.KIT_RAGIONESOCIALE = "";
            MyHeaderOrderTemp.KIT_PROPRIETARIO = "";
            MyHeaderOrderTemp.KIT_INDIRIZZO = "";
            MyHeaderOrderTemp.KIT_NCIVICO = "";
            MyHeaderOrderTemp.KIT_CITTA = "";
            MyHeaderOrderTemp.KIT_CAP = "";
            MyHeaderOrderTemp.KIT_TELEFONO = "";
            MyHeaderOrderTemp.KIT_CELLULARE1 = "";
            MyHeaderOrderTemp.KIT_CELLULARE2 = "";
            MyHeaderOrderTemp.KIT_EMAIL = "";
            MyHeaderOrderTemp.KIT_CHIUSURA = "";
            MyHeaderOrderTemp.KIT_ORARI = "";
            MyHeaderOrderTemp.KIT_TOTALE = 0;
            MyHeaderOrderTemp.KIT_MARCHI = "";
            MyHeaderOrderTemp.KIT_NOTA = "";
            MyHeaderOrderTemp.KIT_INSEGNA = "";
            MyHeaderOrderTemp.Tipo_FuoriFido = "";
            MyHeaderOrderTemp.Nota = "";
            MyHeaderOrderTemp.Nota_Ordine_Trasportatore = "";
            MyHeaderOrderTemp.coord_x = 0;
            MyHeaderOrderTemp.coord_y = 0;
            MyHeaderOrderTemp.Data_Registrazione = DateTime.Today;
            MyHeaderOrderTemp.Vettore = MyCustomer.MyCustomerDestination.Vettore;
            MyHeaderOrderTemp.Numero_Consegna = MyCustomer.MyCustomerDestination.NumeroCons;
            // The delivery zone code CODICEZONACONS is used when present; when it is the empty
            // string, the customer's ordinary Zona is used.
            MyHeaderOrderTemp.zona = MyCustomer.MyCustomerDestination.CODICEZONACONS == "" ? MyCustomer.MyCustomerDestination.Zona : MyCustomer.MyCustomerDestination.CODICEZONACONS;
            MyHeaderOrderTemp.Codice_Pagamento = MyCustomer.MyCustomerDestination.Pagamento;
            MyHeaderOrderTemp.Data_Consegna = DateTime.Today.AddDays((double)App.MyApplication.MyParametry.GiorniConsegna);
            MyHeaderOrderTemp.Tiponota = App.MyApplication.MyParametry.Tipo_Nota.ToString();
            MyHeaderOrderTemp.scontocassa = MyCustomer.MyCustomerDestination.ScontoCassa;

            // The route list has to be loaded before F_Giro_Default runs below, which reads it at
            // once.
            myCollection_Giri = App.myDB.Recupera_ElencoGiri(MyCustomer.MyCustomerDestination.Codice);
            myCollection_Prenotazioni = App.myDB.Recupera_Elenco_Prenotazioni();
            myCollection_Pagamenti = App.myDB.Recupera_Elenco_Tabelle("PAG");
            myCollection_Tipi_Ordine = App.myDB.Recupera_Elenco_Tabelle("TPO");

            // F_Giro_Default takes these values by reference and may replace them with the chosen
            // route's carrier, route number and sequence.
            string sconsegnatario = MyCustomer.MyCustomerDestination.Vettore;
            string snumero = MyHeaderOrderTemp.Numero_Consegna;
            string snumseq = MyHeaderOrderTemp.zona;
            DateTime dataconsegna = MyHeaderOrderTemp.Data_Consegna;

            // Past 14:30 the date moves one day later. Example with GiorniConsegna 1 on a Friday
            // at 15:00: Saturday, then Sunday, then Monday after the Sunday rule below.
            if (DateTime.Now.Hour > 14 || (DateTime.Now.Hour == 14 && DateTime.Now.Minute > 30))
                dataconsegna = dataconsegna.AddDays(1);
            // Only Sunday is skipped here; F_Giro_Default can still move the date afterwards.
            if (dataconsegna.DayOfWeek == DayOfWeek.Sunday)
                dataconsegna = dataconsegna.AddDays(1);

            // May move the date up to six days ahead, onto a weekday that has a route for this
            // customer, and update carrier, route number and sequence.
            F_Giro_Default(ref dataconsegna, ref snumero, ref sconsegnatario, ref snumseq);

            MyHeaderOrderTemp.Data_Consegna = dataconsegna;
            MyHeaderOrderTemp.Vettore = sconsegnatario;
            MyHeaderOrderTemp.Numero_Consegna = snumero;
            MyHeaderOrderTemp.zona = snumseq;
            // miazonacons receives the route number and mionumcons the sequence, the values just
            // written to Numero_Consegna and zona.
            MyHeaderOrderTemp.miazonacons = snumero;
            MyHeaderOrderTemp.mionumcons = snumseq;
            Revisione = false;

            // When the computed date is before today, only the date falls back to today plus
            // GiorniConsegna; the carrier and route chosen above stay.
            if (dataconsegna < DateTime.Today)
                MyHeaderOrderTemp.Data_Consegna = DateTime.Today.AddDays((double)App.MyApplication.MyParametry.GiorniConsegna);

            // Under Cartaria, carrier and zone go back to the customer's own values after route
            // selection, and Trasporto is set; miazonacons and mionumcons keep the route values.
            if (App.MyApplication.Cartaria)
            {
                MyHeaderOrderTemp.Vettore = MyCustomer.MyCustomerDestination.Vettore;
                MyHeaderOrderTemp.zona = MyCustomer.MyCustomerDestination.Zona;
                MyHeaderOrderTemp.Trasporto = MyCustomer.MyCustomerDestination.Trasporto;
            }
            // Under Serra, only the zone is reset to the customer's Zona.
            if (App.MyApplication.Serra)
            {
                MyHeaderOrderTemp.zona = MyCustomer.MyCustomerDestination.Zona;
            }

            // History load: the header fields are copied over the defaults just computed, so
            // fields outside the copy list, such as zona, keep the defaults.
            if (Type == 30 && NumOrd > 0)
            {
                Storico = true;
                f_ReadFromStoTes(MyHeaderOrderTemp, App.myDB.Leggi_Testata_Ordine_STORICO(NumOrd));
                foreach (Righe_Ordini_Sto rigasto in App.myDB.Leggi_Righe_Ordini_STORICO(NumOrd))
                {
                    TEMP_Righe_Ordini rigatemp = new TEMP_Righe_Ordini();
                    f_ReadFromStoRig(rigatemp, rigasto);
                    MyDetailOrderTemp.Add(rigatemp);
                }
            }
            else if (Type == 31)
            {
                // Saved-cart load: a stored header replaces the default one as a whole, discarding
                // the number, date and route computed above. With no stored header the defaults
                // stay but the stored rows are still loaded.
                TEMP_Testata_Ordine testatatemp = App.myDB.Leggi_Testata_Ordine_TEMP();
                if (testatatemp != null)
                    MyHeaderOrderTemp = testatatemp;
                MyDetailOrderTemp = App.myDB.Leggi_Righe_Ordini_TEMP();
            }
            else if (Type == 32)
            {
                // Live-order load, for revision. Unlike type 30, it does not check that NumOrd is
                // positive.
                Revisione = true;
                f_ReadFromTes(MyHeaderOrderTemp, App.myDB.Leggi_Testata_Ordine(NumOrd));
                foreach (Righe_Ordini riga in App.myDB.Leggi_Righe_Ordini(NumOrd))
                {
                    TEMP_Righe_Ordini rigatemp = new TEMP_Righe_Ordini();
                    f_ReadFromRig(rigatemp, riga);
                    MyDetailOrderTemp.Add(rigatemp);
                }
            }

            // Every loaded row pushes its quantities and totals onto the matching product by
            // article code. Rows whose article is not in the product list are skipped; for a blank
            // order the list is empty and nothing happens.
            foreach (TEMP_Righe_Ordini ittemp in MyDetailOrderTemp)
            {
                QUERY_RICERCA_PRODOTTI itt = App.MyApplication.List_Tuttiprodotti.FirstOrDefault(ee => ee.Codice == ittemp.Codice_Articolo_ordine);
                if (itt != null)
                    f_UpdateItemOrd(itt, ittemp);
            }

            // Both writes are waited on, so the working header and rows are stored before the
            // constructor goes on.
            App.myDB.Update_Testata_OrdineTemp(MyHeaderOrderTemp).Wait();
            App.myDB.UpdateAllRowTemp(MyDetailOrderTemp).Wait();

            // .Result blocks until each query ends. All four use the finished customer and working
            // header, so they reflect the date, zone and type settled above.
            myList_Prodotti_Canvass = App.myDB.Query_Ricerca_Articoli_Canvass_Vendita(MyCustomer, MyHeaderOrderTemp).Result;
            myList_Prodotti_OmaCanvass = App.myDB.Query_Ricerca_Articoli_Canvass_Omaggio(MyCustomer, MyHeaderOrderTemp).Result;
            myList_Promo_Algida = App.myDB.Query_Ricerca_Articoli_PROMO_TELDAZA(MyCustomer, MyHeaderOrderTemp).Result;
            myList_Promo_Quantita = App.myDB.Query_Ricerca_Articoli_PROMO_QUANTITA(MyCustomer, MyHeaderOrderTemp).Result;
        }

        /// <summary>
        /// Empties the cart: zeroes the rows whose article is in the product list and pushes the
        /// zeros onto the list, then clears the app-wide current order's rows and the stored cart.
        /// </summary>
        public void Azzera_Ordine()
        {
            foreach (TEMP_Righe_Ordini ittemp in MyDetailOrderTemp)
            {
                QUERY_RICERCA_PRODOTTI itt = App.MyApplication.List_Tuttiprodotti.FirstOrDefault(ee => ee.Codice == ittemp.Codice_Articolo_ordine);
                // Rows whose article is not in the product list are not zeroed one by one, but the
                // Clear below still removes them from the list.
                if (itt != null)
                {
                    ittemp.Quantita_Omaggio_ordine = 0;
                    ittemp.Quantita_ordine = 0;
                    ittemp.TotCauzioni = 0;
                    ittemp.Totale_Riga = 0;
                    f_UpdateItemOrd(itt, ittemp);
                }
            }
            // This clears App.MyApplication.MyOrder's row list, which is the same list as this
            // instance's only when this is the app's current order.
            App.MyApplication.MyOrder.MyDetailOrderTemp.Clear();
            // The stored cart is emptied synchronously, so a following read finds no rows.
            App.myDB.SvuotaCarrello().Wait();
        }

        /// <summary>
        /// Rechecks how a sold quantity splits into normal stock, alternative stock and next
        /// delivery against current availability, and returns true when the split or a relevant
        /// date would change. totven is the total; qtaalternativa and qtaprossima are the current
        /// alternative and next-delivery parts. Normal is whatever remains.
        /// </summary>
        public static bool f_Verifica_Modifiche_Disponibilita(string scodice, int totven, int qtaalternativa, int qtaprossima, DateTime scadenza_alternativa, DateTime scadenza_prossima, string zona)
        {
            bool modificato;
            int totale = totven;
            DateTime data_alternativa = scadenza_alternativa;
            DateTime data_prossima = scadenza_prossima;
            int qta_normale;
            int qta_alt;
            int qta_prossima;
            int qta_alternativa_nuova = qtaalternativa;
            int qtaprossima_orig = qtaprossima;
            // Example: totven 10, qtaalternativa 4, qtaprossima 0 gives an original normal part of
            // 10 - 4 - 0 = 6.
            int qta_normale_nuova = totven - qtaalternativa - qtaprossima;
            int qta_normale_orig = qta_normale_nuova;

            // data_prossima goes by reference, so whatever Find_Giac leaves in it is used in the
            // date check at the end even when no availability record is returned. With a null
            // record, the quantities all stay at their original values.
            DISPONIBILITA_INT disp = App.myDB.Find_Giac(scodice, ref data_prossima, zona);
            if (disp != null)
            {
                // qta_normale and qta_alt start as the available quantities and are then turned
                // into the parts actually assigned.
                qta_normale = (int)disp.QUANTITA;
                data_alternativa = disp.SCADENZA_ALTERNATIVA;
                qta_alt = (int)disp.QUANTITA_ALTERNATIVA;
                data_prossima = disp.PROSSIMA_CONSEGNA_DATA;

                // With an alternative part requested, that part is capped to the alternative
                // stock; normal takes the rest, and next delivery only takes what normal stock
                // cannot cover.
                if (qta_alternativa_nuova > 0)
                {
                    if (qta_alternativa_nuova > qta_alt)
                        qta_alternativa_nuova = qta_alt;
                    // When more alternative stock exists than was requested, the surplus is added
                    // to totale before normal and next-delivery parts are derived from it.
                    if (qta_alt > qta_alternativa_nuova)
                    {
                        totale += qta_alt - qta_alternativa_nuova;
                        qta_alt = qta_alternativa_nuova;
                    }
                    // Here qta_prossima is always 0, because qta_alt equals qta_alternativa_nuova;
                    // it only becomes positive after the cap to disp.QUANTITA below.
                    qta_normale = totale - qta_alternativa_nuova;
                    qta_prossima = totale - qta_alt - qta_normale;
                    // Example: totven 10, alternative 4, QUANTITA 5, QUANTITA_ALTERNATIVA 4:
                    // normal 6 is capped to 5 and next delivery becomes 10 - 4 - 5 = 1.
                    if (qta_normale > disp.QUANTITA)
                    {
                        qta_normale = (int)disp.QUANTITA;
                        qta_prossima = totale - qta_alt - qta_normale;
                    }
                }
                else
                {
                    // With no alternative part requested, normal stock is used first, then
                    // alternative stock up to its available amount, and the rest goes to next
                    // delivery. Example: total 10, QUANTITA 7, QUANTITA_ALTERNATIVA 2 gives 7, 2
                    // and 1.
                    if (totale > disp.QUANTITA)
                    {
                        qta_normale = (int)disp.QUANTITA;
                        qta_alt = totale - (int)disp.QUANTITA;
                        if (disp.QUANTITA_ALTERNATIVA < qta_alt)
                            qta_alt = (int)disp.QUANTITA_ALTERNATIVA;
                    }
                    else
                    {
                        qta_normale = totale;
                        qta_alt = 0;
                    }
                    qta_prossima = totale - qta_alt - qta_normale;
                }

                // Negative results are clamped to zero. qtaprossima is overwritten here, so the
                // date check below uses the new next-delivery quantity.
                qta_normale_nuova = qta_normale < 0 ? 0 : qta_normale;
                qta_alternativa_nuova = qta_alt < 0 ? 0 : qta_alt;
                qtaprossima = qta_prossima < 0 ? 0 : qta_prossima;
            }

            // Any change in any of the three parts counts as a change.
            modificato = qta_normale_nuova != qta_normale_orig || qta_alternativa_nuova != qtaalternativa || qtaprossima_orig != qtaprossima;
            if (!modificato)
            {
                // Dates are compared as yyyy-MM-dd strings, so a change in time of day alone does
                // not count, and only a later date counts. The alternative test uses the caller's
                // original qtaalternativa, and the next-delivery test uses the recomputed
                // qtaprossima.
                modificato = (qtaalternativa > 0 && data_alternativa.ToString("yyyy-MM-dd") != scadenza_alternativa.ToString("yyyy-MM-dd") && data_alternativa > scadenza_alternativa)
                    || (qtaprossima > 0 && data_prossima.ToString("yyyy-MM-dd") != scadenza_prossima.ToString("yyyy-MM-dd") && data_prossima > scadenza_prossima);
            }
            return modificato;
        }

        /// <summary>
        /// Chooses the route for a delivery date from myCollection_Giri. Route days run 1 to 7 with
        /// Sunday as 7. An empty list leaves every argument unchanged, and so does a list where no
        /// route has a day set. Otherwise the first route on the date's weekday sets carrier, route
        /// number and sequence; with no such route, the next day with one, up to six days ahead,
        /// sets them and moves the date.
        /// </summary>
        public void F_Giro_Default(ref DateTime DataConsegna, ref string snumero, ref string sconsegnatario, ref string snumseq)
        {
            bool trovato = false;
            bool giorni_definiti = false;

            // Returns before the weekday is computed, so customers without routes keep the date
            // and carrier they came in with.
            if (myCollection_Giri.Count == 0)
                return;

            // DayOfWeek numbers Sunday as 0; it is remapped to 7 so it matches the route days.
            int giorno = DataConsegna.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DataConsegna.DayOfWeek;

            // A single route with a nonzero day means the list defines weekdays, and routes with
            // day 0 are then skipped in the matching below.
            for (int i = 0; i <= myCollection_Giri.Count - 1; i++)
            {
                if (myCollection_Giri[i].Giorno != 0)
                {
                    giorni_definiti = true;
                    break;
                }
            }

            for (int i = 0; i <= myCollection_Giri.Count - 1; i++)
            {
                // When no route has a day, the first row ends the search as found without copying
                // its carrier or numbers, so the incoming values stay.
                if (myCollection_Giri[i].Giorno == 0 && !giorni_definiti)
                {
                    trovato = true;
                    break;
                }
                if (myCollection_Giri[i].Giorno == giorno)
                {
                    sconsegnatario = myCollection_Giri[i].Consegnatario;
                    snumero = myCollection_Giri[i].NumeroGiro;
                    snumseq = myCollection_Giri[i].NumSeq;
                    // Under Briravan a same-day match copies the route but leaves trovato false,
                    // so the loop below runs; since Briravan does not advance the date there, it
                    // matches the same route again on its first pass and keeps the date.
                    if (App.MyApplication.Briravan)
                        break;
                    trovato = true;
                    break;
                }
            }

            // The search starts from the incoming date, and DataConsegna only changes when a later
            // match is found.
            DateTime data = DataConsegna;
            if (!trovato)
            {
                // Six steps cover every other weekday once. Example: date on Wednesday (3), routes
                // on days 2 and 5: Thursday (4) fails, Friday (5) matches, and the date moves two
                // days. The result can be a Sunday when a route has day 7.
                for (int n = 1; n < 7; n++)
                {
                    // Under Briravan the date is not advanced, so all six passes test the same
                    // weekday, and without a match the date stays unchanged.
                    if (!App.MyApplication.Briravan)
                        data = data.AddDays(1);

                    giorno = data.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)data.DayOfWeek;

                    for (int i = 0; i <= myCollection_Giri.Count - 1; i++)
                    {
                        if (myCollection_Giri[i].Giorno == giorno)
                        {
                            sconsegnatario = myCollection_Giri[i].Consegnatario;
                            snumero = myCollection_Giri[i].NumeroGiro;
                            snumseq = myCollection_Giri[i].NumSeq;
                            trovato = true;
                            break;
                        }
                    }
                    if (trovato)
                    {
                        // The moved date is written back only on a match; after six misses the
                        // method ends with DataConsegna and the route values as they came in.
                        DataConsegna = data;
                        return;
                    }
                }
            }
        }

        #endregion

    }
}
